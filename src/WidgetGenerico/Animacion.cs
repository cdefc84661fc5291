using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WidgetGenerico
{
	/// <summary>
	/// Gear animation that cycles six frames over its cropped background.
	/// </summary>
	class Animacion:PictureBox
	{
		// Cronómetro para efecto
		private Timer cronoAnimar;

		// Index de la animación
		int index;

		// Imágenes de la aniamción
		static bool inicializado = false;
		static Bitmap[] arrImages;

		public Animacion()
		{
			// Abrir los recursos
			Util u = new Util();
			arrImages = new Bitmap[6];
			
			if (! inicializado)
				for (int i = 0; i < 6; i++)
					arrImages[i] = u.ImagenDeRecursos("Complementos.engranajes.engra_ani_f0" + (i + 1).ToString() + ".png");

			// Configurar
			BackgroundImageLayout = ImageLayout.None; // Si no el fondo no se muestra
			BackColor = System.Drawing.Color.Transparent;
			Width = arrImages[0].Width;
			Height = arrImages[0].Height;
			
			// Cronómetro a 50
			cronoAnimar = new Timer();
			cronoAnimar.Interval = 50;
			cronoAnimar.Tick += new EventHandler(cronoAnimar_Tick);
			
			// Freezado
			Disposed += new System.EventHandler(this.Animacion_Disposed);
		}
		/// <summary>
		/// The timer is stopped so no tick sets Image on a disposed control.
		/// </summary>
		void Animacion_Disposed(object sender, System.EventArgs e)
		{
			if (cronoAnimar != null) cronoAnimar.Stop();
		}
		public void Iniciar()
		{
			// Restarting shows frame 2 on the first tick, after index goes from 0 to 1.
			index = 0;
			cronoAnimar.Start();
		}
		public void Detener ()
		{
			cronoAnimar.Stop();
			Image = null;
		}

		void cronoAnimar_Tick(object sender, EventArgs e)
		{
			// Incrementar un index
			index++;
			// Frames cycle 0 to 5, so one full turn takes 6 × 50 ms = 300 ms.
			if (index > 5)
				index = 0;

			Image = arrImages[index];
		}
	}
}
