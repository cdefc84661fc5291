using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using beonLib;

namespace WidgetGenerico
{
	/// <summary>
	/// Main widget form. It starts collapsed, grows in 20-pixel steps to show a definition, and
	/// shrinks back to the collapsed background.
	/// </summary>
	public class Lanzador : beonWidget
	{
		public string NombreAplicacion = "Wikiebox";
		public string Version = "3.0";

		public string nombreExe;
		public int instancia;
		public string idioma;
		private int botIdiomaX1 = 208;
		private int botIdiomaY1 = 34;
		private int botIdiomaX2 = 311;
		private int botIdiomaY2 = 51;

		// Imagen de los widget abierto sin resultados
		private Bitmap btmGrande;

		// Imagen del pie del widget abierto sin resultados
		private Bitmap btmPie;

		// Imagen del botón minimizar
		private Bitmap btmBotMinimizar;

		// Imagen del widget normal
		private Bitmap btmWidget;
		
		// Imagen del fondo actual
		private Bitmap btmFondoActual;
		
		// Imagen del fondo cambio de país
		private Bitmap btmBackPais;
		
		// Constructor
		public Lanzador(string nombreExe, int instancia, string idioma) : base()
		{
			beonWidget.LICENCIA = "00000000-0000-0000-0000-000000000000";
			this.nombreExe = nombreExe;
			this.instancia = instancia;
			this.idioma = idioma;
		
			CerrarX1 = 355;
			CerrarY1 = 20;
			CerrarX2 = 368;
			CerrarY2 = 30;
			
			InitializeComponent();
			InicializarIdiomas();
			
			// The designer background is copied because the form's background is replaced on every
			// resize frame. This copy stays the collapsed-size reference for width, minimum height
			// and the footer coordinate scaling.
			btmWidget = (Bitmap)this.BackgroundImage.Clone();

			Util m = new Util();
			btmGrande = m.ImagenDeRecursos("Complementos.imagenes.caja_azul.png");
			btmBackPais = m.ImagenDeRecursos("Complementos.imagenes.fnd_idioma.png");
			btmBotMinimizar = m.ImagenDeRecursos("Complementos.imagenes.boton_minimizar.png");
			if (Start.idioma == "es")
				btmPie = m.ImagenDeRecursos("Complementos.imagenes.pie.png");
			else
				btmPie = m.ImagenDeRecursos("Complementos.imagenes.pie-en.png");
	
			// Realiza el efecto del cambio de tamaño
			cronoEfecto = new Timer();
			// Every 50 ms tick moves the height by incY (20 px), so a 200-pixel change takes 10
			// ticks, about half a second.
			cronoEfecto.Interval = 50;
			cronoEfecto.Tick += new EventHandler(cronoEfecto_Tick);

			// Se obtiene el estilo apropiado
			ObtenerCss();

			// Busca la defición
			objBuscar = new BuscarDefinicion();
			// The result can arrive off the UI thread. HayDefinicion marshals itself back with
			// Invoke.
			objBuscar.HayDefinicion += new DelegateHayDefinicion(HayDefinicion);
	
			// Áreas del clic
			beonWidget_AddAreaClick ("botCreditos", 353, 87, 364, 99);
			beonWidget_AddAreaClick ("botBuscar", 338, 33, 356, 54);
			beonWidget_AddAreaClick ("botLogo", 42, 85, 58, 100);
			
			// Inicializa los eventos freezados
			txtBuscar.KeyDown += new KeyEventHandler(txtBuscar_KeyDown);
			this.Disposed += new System.EventHandler(this.Lanzador_Disposed);
			this.Load += new System.EventHandler(this.Lanzador_Load);
			base.beonWidget_AreaClick += new Delegates.WidgetAreaClick(Lanzador_beonWidget_AreaClick);
			// This rectangle spans the language label (x 227 to 311, from 34) plus a margin to its
			// left.
			beonWidget_AddAreaClick("botIdioma",botIdiomaX1,botIdiomaY1,botIdiomaX2,botIdiomaY2);
		}
		
	
		#region Event Handlers
		void Lanzador_Disposed(object sender, System.EventArgs e)
		{
			objBuscar.Cerrar();
		}
		void Lanzador_Load(object sender, System.EventArgs e)
		{
			// Freezados
			labIdioma.MouseEnter += new System.EventHandler(this.labIdioma_MouseEnter);
			webBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
			
			// Focus
			txtBuscar.Focus();
		}

		void labIdioma_MouseEnter(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.Hand;
		}

		private void Lanzador_beonWidget_AreaClick(string nombre)
		{
			switch (nombre)
			{
				
				// Idioma
				case "botIdioma":
				{
					// The menu stays closed while a search or a resize is running, because
					// choosing a language redraws part of the background.
					if (buscando || dibujando)
						break;
					
					menuIdioma.Show (labIdioma, new System.Drawing.Point (0, 0));
					break;
				}

				// Créditos
				case "botCreditos":
				{
					MostrarCreditos();
					break;
				}

				// Lanzar búsqueda
				case "botBuscar":
				{
					// Blank or whitespace-only text never starts a search from this button.
					if (txtBuscar.Text.Trim() != "")
						if (! buscando && ! dibujando)
						{
							// Any earlier gear animation is removed before a new one is created
							// and added to Controls.
							if (aniEngra != null) 
							{
								aniEngra.Dispose();
								aniEngra = null;
							}
							
							// Se definica el tipo de búsqueda
							buscarClicked = true;
							
							// Se lanza el proceso de búsqueda
							IniciarBusqueda(txtBuscar.Text);
						}
					break;
				}
				
				// Minimizar el widget
				case "botMinimizar":
				{
					if (widgetEstirado)
						IniciarDecrecer();
					break;
				}

				// Visitar la Wiki
				case "botLogo":
				{
					System.Diagnostics.Process.Start("xdg-open", Global.logoURL);
					break;
				}
			}
		}

		void txtBuscar_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter searches as the button does, with its checks.
			if (e.KeyCode == Keys.Return)
				Lanzador_beonWidget_AreaClick("botBuscar");
		}
		void MostrarCreditos()
		{
			string cad = "Wikiebox es una pequeña herramienta que sirve para consultar cualquier término de la Wikipedia.";
			if (idioma == "en")
				cad = "Wikiebox is a little tool to search terms in Wikipedia.";
			
			Start.VerCreditos(NombreAplicacion,Version,cad);
		}

		void InicializarIdiomas()
		{
			ListaIdiomas = new ArrayIdiomas();
			if (Start.idioma == "es")
			{
				codIdioma = "es";
				labIdioma.Text = "Español";
				
				ListaIdiomas.Add("Español", "es");
				ListaIdiomas.Add("Inglés", "en");
				ListaIdiomas.Add("Francés", "fr");
				ListaIdiomas.Add("Alemán", "de");
				ListaIdiomas.Add("Polaco", "pl");
				ListaIdiomas.Add("Holandés", "nl");
				ListaIdiomas.Add("Sueco", "sv");
				ListaIdiomas.Add("Italiano", "it");
				ListaIdiomas.Add("Portugués", "pt");
				ListaIdiomas.Add("Catalán", "ca");
				ListaIdiomas.Add("Gallego", "gl");
				ListaIdiomas.Add("Euskera", "eu");
				ListaIdiomas.Add("Suomi", "fi");
				ListaIdiomas.Add("Danés", "da");
				ListaIdiomas.Add("Islandés", "is");
				ListaIdiomas.Add("Rumano", "ro");
				ListaIdiomas.Add("Búlgaro", "bg");
				ListaIdiomas.Add("Húngaro", "hu");
				ListaIdiomas.Add("Esperanto", "eo");
				ListaIdiomas.Add("Ido" , "io");
			}
			else
			{
				codIdioma = "en";
				labIdioma.Text = "English";
				
				ListaIdiomas.Add("English", "en");
				ListaIdiomas.Add("Español", "es");
				ListaIdiomas.Add("Français", "fr");
				ListaIdiomas.Add("Deutsch", "de");
				ListaIdiomas.Add("Polski", "pl");
				ListaIdiomas.Add("Nederlands", "nl");
				ListaIdiomas.Add("Svenska", "sv");
				ListaIdiomas.Add("Italiano", "it");
				ListaIdiomas.Add("Português", "pt");
				ListaIdiomas.Add("Catalá", "ca");
				ListaIdiomas.Add("Galego", "gl");
				ListaIdiomas.Add("Euskera", "eu");
				ListaIdiomas.Add("Suomi", "fi");
				ListaIdiomas.Add("Dansk", "da");
				ListaIdiomas.Add("Esperanto", "eo");
				ListaIdiomas.Add("Ido" , "io");
			}
			
			// Crear el menú de este combobox
			menuIdioma = new ContextMenu();
			MenuItem[] listaMenu = new MenuItem[ListaIdiomas.Count()];
			for (int i = 0; i < ListaIdiomas.Count(); i++)
			{
				listaMenu[i] = new MenuItem(ListaIdiomas[i], new EventHandler (OpcionDes_Click));
			}
			menuIdioma.MenuItems.AddRange(listaMenu);
		}

		private void OpcionDes_Click (Object sender, System.EventArgs e)
		{
			MenuItem clicked = (MenuItem) sender;

			// The lookup uses the displayed text, and the first entry with that text wins. Menu
			// items are built from this same list, so the text is always found.
			codIdioma = ListaIdiomas.Value(clicked.Text);
			
			// The language-area background is repainted first so the previous label text does not
			// show through the transparent label.
			beonWidget_DrawImage(btmBackPais,223,30);

			labIdioma.Text = clicked.Text;
		}

		void labIdioma_Click(object sender, System.EventArgs e)
		{
			Lanzador_beonWidget_AreaClick("botIdioma");
		}
		#endregion
		
		
		#region Crecer y Guardar

		/// <summary>
		/// Inicio del proceso de crecimiento
		/// </summary>
		void IniciarCrecer()
		{
			if (aniEngra != null) 
			{
				aniEngra.Dispose();
				aniEngra = null;
			}
			
			// Cambia los parámetros del tamaño
			lienzoW = btmWidget.Width;
			lienzoH = btmWidget.Height;
			// The fully grown height is the box image plus the footer image.
			maxHeight = btmGrande.Height + btmPie.Height;
			
			// Efecto crecer o decrecer
			creciendo = true;
			dibujando = true;
			
			// Disparar alarma
			cronoEfecto.Start();
		}
		
		/// <summary>
		/// Inicio del proceso de reducción
		/// </summary>
		void IniciarDecrecer()
		{
			// Capturar todo el fondo
			Bitmap btmFB = beonWidget_Capture();
			// Guardar en fondo del control
			beonWidget_CambiarFondo(btmFB);
			// Ocultar definición
			webBrowser.Visible = false;

			// Cambia los parámetros del tamaño
			lienzoW = btmFB.Width;
			lienzoH = btmFB.Height;
			
			// Efecto crecer o decrecer
			creciendo = false;
			dibujando = true;
			
			// Disparar alarma
			cronoEfecto.Start();
		}

		// Efecto de crecimiento o disminución
		int incY = 20;
		bool creciendo = true;
		void cronoEfecto_Tick(object sender, EventArgs e)
		{
			CambiarTamano();
		}
		void CambiarTamano()
		{
			// Ver el final
			if (creciendo && lienzoH >= maxHeight)
			{
				widgetEstirado = true;
				cronoEfecto.Stop();
				dibujando = false;
				beonWidget_DrawImage(btmBotMinimizar,180,260);
				beonWidget_AddAreaClick("botMinimizar",180,260,180+btmBotMinimizar.Width,260+btmBotMinimizar.Height);
				
				
				// Coordenadas del footer
				int cokY1 = (lienzoH * 95) / btmWidget.Height + 16;
				int cokY2 = (lienzoH * 105) / btmWidget.Height + 6;
				int botY1 = (lienzoH * 82) / btmWidget.Height + 16;
				int botY2 = (lienzoH * 105) / btmWidget.Height + 6;
				
				// Quitar y poner de nuevo las áreas del clic
				beonWidget_RemoveAreaClick("botCreditos");
				beonWidget_AddAreaClick ("botCreditos", 353, cokY1, 364, cokY2);
				beonWidget_RemoveAreaClick("botLogo");
				beonWidget_AddAreaClick ("botLogo", 42, botY1, 58, botY2);
				
				// Mostrar de la definición
				webBrowser.Visible = true;
				MostrarDefinicion();
				return;
			}
			// Shrinking ends here and the original footer hit areas are restored. There is no
			// return, so the frame at this height is still drawn below.
			if (!creciendo && lienzoH <= btmWidget.Height)
			{
				widgetEstirado = false;
				cronoEfecto.Stop();
				dibujando = false;
				beonWidget_DrawImage(btmBackPais,223,30);
				
				// Quitar y poner de nuevo las áreas del clic
				beonWidget_RemoveAreaClick("botCreditos");
				beonWidget_RemoveAreaClick("botLogo");
				beonWidget_AddAreaClick ("botCreditos", 353, 87, 364, 99);
				beonWidget_AddAreaClick ("botLogo", 42, 85, 58, 100);
			}
			
			
			// Crear un lienzo
			Bitmap btmBitmap = new Bitmap(lienzoW, lienzoH);
			Graphics g = Graphics.FromImage(btmBitmap);
			
			// Tener el fondo transparente
			SolidBrush sld = new SolidBrush (System.Drawing.Color.Transparent);
			g.FillRectangle(sld,0,0,lienzoW,lienzoH);
			sld.Dispose();
			
			// Mostrar el fondo del widget
			Bitmap currentBitmap = null;
			if (creciendo)
				currentBitmap = CropImage(btmGrande, lienzoW, lienzoH - btmPie.Height, 0,0);
			else
			{
				// When shrinking, the body is cropped from the captured expanded image, so the
				// definition shrinks with it.
				Bitmap tmp = beonWidget_Fondo();
				currentBitmap = CropImage(tmp, lienzoW, lienzoH - btmPie.Height, 0,0);
			}
			g.DrawImage(currentBitmap, 0, 0, currentBitmap.Width, currentBitmap.Height);
			
			// Colocar el pie
			pieY = currentBitmap.Height;
			g.DrawImage(btmPie, 0, currentBitmap.Height, btmPie.Width, btmPie.Height);
			currentBitmap.Dispose();
			
			// Cambiar el fondo del widget
			beonWidget_CambiarFondo(btmBitmap);
			
			// The clone survives the Dispose below. IniciarBusqueda uses it to reset the
			// background before capturing under the gears.
			btmFondoActual = (Bitmap) btmBitmap.Clone();
			
			// Incremenar o decrementar cada vez
			if (creciendo)
				lienzoH += incY;
			else
				lienzoH -= incY;
			
			// Liberar recursos; the resize goes on while the timer runs
			dibujando = cronoEfecto.Enabled;
			btmBitmap.Dispose();
			g.Dispose();
			GC.Collect();
		}

		/// <summary>
		/// Crear una imagen usando el método de cortar
		/// </summary>
		/// <param name="bitBase">Imagen completa</param>
		/// <param name="targetW">Ancho de la imagen que se cortará</param>
		/// <param name="targetH">Alto de la imagen que se cortará</param>
		/// <param name="targetX">Punto X donde comenzará el corte</param>
		/// <param name="targetY">Punto Y donde comenzará el corte</param>
		Bitmap CropImage(Bitmap bitBase, int targetW, int targetH, int targetX, int targetY)
		{
			// Any part of the requested area outside bitBase stays transparent.
			Bitmap tmp = new Bitmap(targetW, targetH);
			Graphics g = Graphics.FromImage(tmp);

			// Hacer el fondo transparente
			SolidBrush sld = new System.Drawing.SolidBrush(System.Drawing.Color.Transparent);
			g.FillRectangle(sld, 0, 0, tmp.Width, tmp.Height);
			sld.Dispose();

			// Hacer el corte
			g.DrawImage(bitBase, 
				new Rectangle(0, 0, targetW, targetH), 
				targetX, targetY, targetW, targetH, GraphicsUnit.Pixel);
			g.Dispose();
			
			return tmp;
		}

		#endregion

		#region Variables globales del programa

		string codIdioma;
		ArrayIdiomas ListaIdiomas;	// Lista de idiomas
		ContextMenu menuIdioma; // Menú de opciones del combobox de idiomas
		
		Timer cronoEfecto;
		int lienzoW, lienzoH, maxHeight;
		bool widgetEstirado = false;
		int pieY;
		bool dibujando = false;
		
		string CssStyle;
		
		void ObtenerCss()
		{
			try
			{
				string CurrentAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				// Keeps the directory including its trailing separator.
				CurrentAssemblyPath = CurrentAssemblyPath.Substring(0, CurrentAssemblyPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
				Assembly ExecutingAssembly = Assembly.LoadFile(CurrentAssemblyPath + "Complementos.dll");
				Stream s = ExecutingAssembly.GetManifestResourceStream("Complementos.estilos.estilo.css");
				StreamReader reader = new StreamReader(s);
				CssStyle = reader.ReadToEnd();
				reader.Close();
				s.Close();
			}
			catch {}
		}
		
		BuscarDefinicion objBuscar;
		string htmlDefinicion = "";
		bool buscarClicked = false;
		Animacion aniEngra; // Animación de los engranajes
		Bitmap btmFondoEngra; // imagen de los engranajes
		bool buscando = false;
		#endregion

		#region 3 eventos que disparan el proceso de búsqueda

		// Comienzo del proceso de búsqueda
		void IniciarBusqueda(string strBuscar)
		{
			buscando = true;
			
			// The term is always sent in lower case.
			string str = strBuscar.ToLower();
			
			// Crear el objeto de la animación
			aniEngra = new Animacion();
			
			// Cambiar el fondo del widget antes de dibujar la animación
			beonWidget_CambiarFondo(btmFondoActual);
			
			// Estirado o no el widget
			// Capturar la imagen de la posición de los engranajes
			// Colocar el recorte como fondo de la animación
			if (! widgetEstirado)
			{
				// The gears sit at y 72 collapsed and y 252 stretched. The crop uses the same
				// point so the animation blends with what lies beneath it.
				aniEngra.Location = new Point(148,72);
				Controls.Add(aniEngra);
				btmFondoEngra = CropImage(beonWidget_Capture(), aniEngra.Width, aniEngra.Height, 148, 72);
				aniEngra.BackgroundImage = btmFondoEngra;
			}
			else
			{
				aniEngra.Location =new Point(148,252);
				Controls.Add(aniEngra);
				btmFondoEngra = CropImage(beonWidget_Capture(), aniEngra.Width, aniEngra.Height, 148, 252);
				aniEngra.BackgroundImage = btmFondoEngra;
			}

			// Iniciar la animación
			aniEngra.Iniciar();

			// Realizar la búsqueda
			objBuscar.Iniciar(str, codIdioma);
		}

		// Una vez que tenemos la definición...
		delegate void VoidHayDefinicion(string def);
		void HayDefinicion(string Definicion)
		{
			try
			{
				// Si estamos en el thread no invocamos
				if (this.InvokeRequired)
					this.Invoke (new VoidHayDefinicion(HayDefinicion), new object[]{Definicion});
				else
				{
					// No se está buscando nada
					buscando = false;
					
					// Guardar el webControl
					htmlDefinicion = Definicion;

					// Eliminar la animación
					aniEngra.Dispose();
					aniEngra = null;

					// Estirado o no el widget
					if (! widgetEstirado)
						IniciarCrecer();
					else
					{
						// Pintar el botón de cerrar y los contenidos
						beonWidget_DrawImage(btmBotMinimizar,180,260);
						MostrarDefinicion();
					}
				}
			}
			catch{}
		}

		void MostrarDefinicion()
		{
			// Mostrar la definición
			string cad = "";
			string CargaHtml = "<style type=\"text/css\">" + CssStyle + "</style>" + Environment.NewLine;

			cad += "<html><head>";
			cad += CargaHtml;
			cad += "</head><body>";
			cad += htmlDefinicion;
			cad += "</body></html>";

			webBrowser.DocumentText = cad;
		}

		void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			// Setting DocumentText navigates to about:blank, so that navigation has to go through.
			if (e.Url.AbsoluteUri != "about:blank")
			{
				// Si es un link de la propia wiki, realizar la búsqueda
				if (e.Url.AbsoluteUri.IndexOf("http") == -1)
				{
					string url = System.Web.HttpUtility.UrlDecode(e.Url.PathAndQuery);
					
					try
					{
						string[] arr = url.Split('/');
						string termino = arr[arr.Length - 1];
						txtBuscar.Text = termino;
						Lanzador_beonWidget_AreaClick("botBuscar");
					}
					catch{}
				}
				else
				{
					// Si no es un link de la wiki, abrir el link en un navegador externo
					try
					{
						// Only http and https links go to the external browser. Other schemes are
						// dropped.
						if (e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps)
							System.Diagnostics.Process.Start("xdg-open", e.Url.AbsoluteUri);
					}
					catch{}
				}
				
				// Si el link no está asociado a la aplicación cancelar, para que no navegue por los links
				e.Cancel = true;
			}
		}

		#endregion
		
		
		#region Funciones heredadas del Form
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Lanzador));
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.labIdioma = new System.Windows.Forms.Label();
			this.txtBuscar = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// webBrowser
			// 
			this.webBrowser.AllowWebBrowserDrop = false;
			this.webBrowser.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser.Location = new System.Drawing.Point(18, 76);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(352, 172);
			this.webBrowser.TabIndex = 0;
			this.webBrowser.Visible = false;
			// 
			// labIdioma
			// 
			this.labIdioma.BackColor = System.Drawing.Color.Transparent;
			this.labIdioma.Font = new System.Drawing.Font("Trebuchet MS", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.labIdioma.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(142)))), ((int)(((byte)(176)))));
			this.labIdioma.Location = new System.Drawing.Point(227, 34);
			this.labIdioma.Name = "labIdioma";
			this.labIdioma.Size = new System.Drawing.Size(84, 14);
			this.labIdioma.TabIndex = 2;
			this.labIdioma.Click += new System.EventHandler(this.labIdioma_Click);
			// 
			// txtBuscar
			// 
			this.txtBuscar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(225)))), ((int)(((byte)(239)))));
			this.txtBuscar.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtBuscar.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.txtBuscar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(142)))), ((int)(((byte)(176)))));
			this.txtBuscar.Location = new System.Drawing.Point(35, 35);
			this.txtBuscar.MaxLength = 25;
			this.txtBuscar.Name = "txtBuscar";
			this.txtBuscar.Size = new System.Drawing.Size(144, 13);
			this.txtBuscar.TabIndex = 3;
			// 
			// Lanzador
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(382, 259);
			this.Controls.Add(this.txtBuscar);
			this.Controls.Add(this.labIdioma);
			this.Controls.Add(this.webBrowser);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Lanzador";
			this.Text = "wikiebox";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		
		WebBrowser webBrowser;
		Label labIdioma;
		TextBox txtBuscar;
		System.ComponentModel.IContainer components;
		#endregion
	}
}
