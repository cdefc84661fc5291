using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValreBex
{
	/// <summary>
	/// Ayuda que aparece sobre el botón Traducir, en el idioma del widget. El Lanzador la coloca,
	/// la muestra y la cierra con el siguiente clic.
	/// </summary>
	public class ToolTip : System.Windows.Forms.Form
	{
		private Label labTexto;

		public ToolTip(Form Padre)
		{
			labTexto = new Label();
			labTexto.AutoSize = true;
			labTexto.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
			labTexto.ForeColor = Color.FromArgb(8, 76, 158);
			labTexto.Location = new Point(4, 4);
			if (Start.idioma == "es")
				labTexto.Text = "Escribe un texto o una dirección http:// y pulsa Traducir.";
			else
				labTexto.Text = "Type a text or an http:// address and press Translate.";

			this.Owner = Padre;
			this.Name = "ToolTip";
			this.BackColor = Color.LightYellow;
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.Controls.Add(labTexto);
			this.ClientSize = new Size(labTexto.PreferredWidth + 8, labTexto.PreferredHeight + 8);
		}
	}
}
