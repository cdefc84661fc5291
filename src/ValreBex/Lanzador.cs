/*
 * A borderless desktop widget that sends the text typed in its upper box to a server for
 * translation and shows the result in a lower box that slides into view. Mouse messages from the
 * base widget are hit-tested against fixed rectangles measured from the window's top-left corner:
 * translate, collapse, logo, credits and close. Clicking translate calls Traducir, which starts a
 * worker thread running TraducirTexto or TraducirURL; the worker hands the end of loading back to
 * the window's thread through Invoke. The gear timer redraws each frame and, once loading ends
 * while collapsed, starts CronoAnimacion, which grows Lienzo step by step and then writes the
 * result. DibujaBase composes the background, the tab and the gear into one bitmap that replaces
 * the window background, so each visual change goes through it.
 */
namespace ValreBex
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Security;
    using System.Threading;
    using System.Windows.Forms;
    using beonLib;
    using MetaClient;
    using Common;
    using WidgetRSS;
    using UtilStart = WidgetGenerico.Util;

    /// <summary>
    /// Fields here are shared between the window's thread and the translation worker: the worker
    /// reads textoATraducir, writes ResultadoTraduccion directly, and changes Cargando and Lienzo
    /// only inside Invoke.
    /// </summary>
    public class Lanzador : beonWidget
    {
        /// <summary>
        /// nombreExe and instancia select this widget's registry entry in the constructor.
        /// </summary>
        public string nombreExe;
        public int instancia;
        /// <summary>
        /// idioma chooses the "_en" image folder and the English alert text; the combo labels and
        /// the credits text follow Start.idioma instead.
        /// </summary>
        public string idioma;
        // posición de los botones con overlay
        private RichTextBox txtOrigen;
        private RichTextBox txtDestino;
        private ComboBox comboIdiomas;
        private ContextMenu contextMenu;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        /// <summary>
        /// Maps each visible combo label to a "from|to" code pair. The keys must match the combo
        /// items exactly, because TraducirTexto looks the pair up by comboIdiomas.Text.
        /// </summary>
        private Hashtable ListaParIdiomas;
        /// <summary>
        /// The translate box spans X 168 to 252 and Y 91 to 115 once the constructor adds 84 and
        /// 24. All hit tests are strict, so a point must be greater than X1 and less than X2.
        /// </summary>
        private int TraducirX1 = 168;
        private int TraducirY1 = 91;
        private int TraducirX2;
        private int TraducirY2;
        /// <summary>
        /// The collapse box spans X 154 to 179 and Y 185 to 210.
        /// </summary>
        private int RecogerX1 = 154;
        private int RecogerY1 = 185;
        private int RecogerX2;
        private int RecogerY2;
        /// <summary>
        /// The credits box spans X 312 to 331 and Y 46 to 65, using PestanaX as its left edge. It
        /// is tested only while MostrarPestanas is true.
        /// </summary>
        private int CreditosY1 = 46;
        private int CreditosX1;
        private int CreditosX2;
        private int CreditosY2;
        /// <summary>
        /// The logo box spans X 257 to 295 and Y 98 to 117 while collapsed. Its Y values change
        /// with the window's height.
        /// </summary>
        private int LogoX1 = 257;
        private int LogoY1 = 98;
        private int LogoX2;
        private int LogoY2;
        /// <summary>
        /// The top-left corner where the current gear frame is drawn. Its Y changes to 207 when the
        /// window is extended.
        /// </summary>
        private int EngranajeX1 = 124;
        private int EngranajeY1 = 126;
        /// <summary>
        /// A one-second poll that hides the tabs once the cursor has left the window.
        /// </summary>
        private System.Windows.Forms.Timer CronoExtender;
        private bool MostrarPestanas;                               // flag de muestra de pestañas
        private Bitmap botPestana;                                  // imagen de pestañas
        /// <summary>
        /// The top-left corner of the tab image. It is also the corner of the close box, which
        /// spans 312 to 331 and 20 to 39.
        /// </summary>
        private int PestanaX = 312;
        private int PestanaY = 20;
        private bool Extendido;                                     // flag de ventana extendida
        /// <summary>
        /// True only while the window is growing, so DibujaBase already paints the extended
        /// background during growth.
        /// </summary>
        private bool Extendiendo;
        private System.Windows.Forms.Timer CronoAnimacion;        // timer para la animacion
        /// <summary>
        /// Width 318 plus the tab width gives the width of the composed bitmap. Height moves
        /// between 132 and the extended background's height, plus 40 while loading.
        /// </summary>
        private Rectangle Lienzo;                                   // área de dibujo de la ventana
        private int AlturaInicial;                                   // altura inicial de la ventana
        private Bitmap btmFondo;
        /// <summary>
        /// One animation step every 20 ms, each 15 px. From 132 the height grows to 147, 162, 177,
        /// 192 and 207, and on the sixth tick it snaps to the extended height.
        /// </summary>
        private int IntervaloAnimacion = 20;
        private int VelocidadAnimacion = 15;
        public Bitmap fondo;
        private Bitmap fondoExtendido;
        /// <summary>
        /// Set in Lanzador_Load from btmFondo, which holds the clone of BackgroundImage taken in
        /// the constructor.
        /// </summary>
        private Bitmap fondoRecogido;
        /// <summary>
        /// Cleared when the registry value MostrarAyuda is "N". MostrandoToolTip stops the tooltip
        /// from reopening on each mouse move until a click closes it.
        /// </summary>
        public bool MuestraToolTip = true;
        public bool MostrandoToolTip;
        private ToolTip toolTip;
        /// <summary>
        /// On the first completed expansion, txtDestino is added to Controls and the client size
        /// grows to 384x277. After that, the box is only shown or hidden.
        /// </summary>
        private bool boolTxtDestino;                                // añadimos txtDestino la primera vez
        // Cargando
        private System.Windows.Forms.Timer cronoCargando;
        /// <summary>
        /// Six gear frames; engranajeNum cycles through 0 to 5.
        /// </summary>
        private Bitmap[] engranajes = new Bitmap[6];
        private int engranajeNum;
        /// <summary>
        /// Kept so that a new request can abort the one still running.
        /// </summary>
        private Thread ThreadTraduciendo;
        private bool Cargando;
        /// <summary>
        /// Written by the worker and read by EscribeTraduccion on the window's thread.
        /// </summary>
        private string ResultadoTraduccion = "";
        /// <summary>
        /// Set when a text translation ends while the window is collapsed. cronoCargando reads it
        /// to start the expansion.
        /// </summary>
        private bool ComenzarAnimacion;
        /// <summary>
        /// Volatile because Traducir writes it on the window's thread, while the worker reads it
        /// and, in TraducirURL, may rewrite it.
        /// </summary>
        private volatile string textoATraducir = "";
        /// <summary>
        /// "Origen" or "Destino", set when a box gains focus. Any other value, including null
        /// before either box has gained focus, is handled as Destino.
        /// </summary>
        private string flagContextMenu;                             // indica si el popUp es de txtOrigen o txtDestino
        private Container components = null;

        private void BeginTraducir()
        {
            //es url
            if (textoATraducir.Length >= 7)
            {
                if (textoATraducir.Substring(0, 7) != "http://")
                    TraducirTexto();
                else
                    TraducirURL();
            }
            else TraducirTexto();
        }

        /// <summary>
        /// Stops and disposes the three timers so that no tick redraws a closing window, then
        /// aborts a worker that is still alive.
        /// </summary>
        private void Lanzador_beonWidget_BeforeClose()
        {
            if (this.CronoAnimacion != null)
            {
                if (this.CronoAnimacion.Enabled)
                {
                    this.CronoAnimacion.Stop();
                }
                this.CronoAnimacion.Dispose();
            }
            if (this.cronoCargando != null)
            {
                if (this.cronoCargando.Enabled)
                {
                    this.cronoCargando.Stop();
                }
                this.cronoCargando.Dispose();
            }
            if (this.CronoExtender != null)
            {
                if (this.CronoExtender.Enabled)
                {
                    this.CronoExtender.Stop();
                }
                this.CronoExtender.Dispose();
            }
            if ((this.ThreadTraduciendo != null) && this.ThreadTraduciendo.IsAlive)
            {
                this.ThreadTraduciendo.Abort();
            }
        }

        /// <summary>
        /// Both boxes share one context menu, and the popup handler tells them apart through
        /// flagContextMenu. txtDestino is built here but not added to Controls; CronoAnimacion adds
        /// it on the first expansion.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Lanzador));
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.txtOrigen = new System.Windows.Forms.RichTextBox();
            this.txtDestino = new System.Windows.Forms.RichTextBox();
            this.comboIdiomas = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2,
            this.menuItem3});
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Copiar";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Pegar";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Seleccionar todo";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // txtOrigen
            // 
            this.txtOrigen.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOrigen.ContextMenu = contextMenu;
            this.txtOrigen.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(8)))), ((int)(((byte)(76)))), ((int)(((byte)(158)))));
            this.txtOrigen.Location = new System.Drawing.Point(23, 37);
            this.txtOrigen.Name = "txtOrigen";
            this.txtOrigen.Size = new System.Drawing.Size(267, 41);
            this.txtOrigen.TabIndex = 0;
            this.txtOrigen.Text = "";
            // 
            // txtDestino
            // 
            this.txtDestino.BackColor = System.Drawing.Color.White;
            this.txtDestino.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDestino.ContextMenu = contextMenu;
            this.txtDestino.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(8)))), ((int)(((byte)(76)))), ((int)(((byte)(158)))));
            this.txtDestino.Location = new System.Drawing.Point(23, 128);
            this.txtDestino.Name = "txtDestino";
            this.txtDestino.ReadOnly = true;
            this.txtDestino.Size = new System.Drawing.Size(267, 41);
            this.txtDestino.TabIndex = 2;
            this.txtDestino.Text = "";
            // 
            // comboIdiomas
            // 
            this.comboIdiomas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboIdiomas.Location = new System.Drawing.Point(16, 92);
            this.comboIdiomas.Name = "comboIdiomas";
            this.comboIdiomas.Size = new System.Drawing.Size(145, 21);
            this.comboIdiomas.TabIndex = 1;
            // 
            // Lanzador
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(314, 131);
            this.Controls.Add(this.comboIdiomas);
            this.Controls.Add(this.txtOrigen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Lanzador";
            this.Text = "Traductor";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the extender and loading timers and fills the combo and the pair map in the
        /// language given by Start.idioma. The mouse handler is attached last, after the map
        /// exists.
        /// </summary>
        private void Lanzador_Load(object sender, EventArgs e)
        {
            this.CronoExtender = new System.Windows.Forms.Timer();
            this.CronoExtender.Interval = 1000;
            this.CronoExtender.Tick += new EventHandler(this.CronoExtender_Tick);
            this.cronoCargando = new System.Windows.Forms.Timer();
            // 50 ms per gear frame. With six frames, one full turn of the loading animation takes
            // 300 ms.
            this.cronoCargando.Interval = 50;
            this.cronoCargando.Tick += new EventHandler(this.cronoCargando_Tick);
            // The label check here and the one below must use the same condition, or the combo
            // text would not be found in ListaParIdiomas.
            if (Start.idioma == "es")
            {
                this.comboIdiomas.Items.AddRange(new object[] { "Inglés a Español", "Inglés a Alemán", "Inglés a Francés", "Inglés a Italiano", "Inglés a Portugués", "Alemán a Inglés", "Alemán a Francés", "Español a Inglés", "Francés a Inglés", "Francés a Alemán", "Italiano a Inglés", "Portugués a Inglés" });
            }
            else
            {
                this.comboIdiomas.Items.AddRange(new object[] { "English to Spanish", "English to German", "English to French", "English to Italian", "English to Portuguese", "German to English", "German to French", "Spanish to English", "French to English", "French to German", "Italian to English", "Portuguese to English" });
            }
            // Selecting index 0 ensures the combo text is never empty on the first translation; it
            // maps to "en|es".
            this.comboIdiomas.SelectedIndex = 0;
            this.ListaParIdiomas = new Hashtable();
            if (Start.idioma == "es")
            {
                this.ListaParIdiomas.Add("Inglés a Español", "en|es");
                this.ListaParIdiomas.Add("Inglés a Alemán", "en|de");
                this.ListaParIdiomas.Add("Inglés a Francés", "en|fr");
                this.ListaParIdiomas.Add("Inglés a Italiano", "en|it");
                this.ListaParIdiomas.Add("Inglés a Portugués", "en|pt");
                this.ListaParIdiomas.Add("Alemán a Inglés", "de|en");
                this.ListaParIdiomas.Add("Alemán a Francés", "de|fr");
                this.ListaParIdiomas.Add("Español a Inglés", "es|en");
                this.ListaParIdiomas.Add("Francés a Inglés", "fr|en");
                this.ListaParIdiomas.Add("Francés a Alemán", "fr|de");
                this.ListaParIdiomas.Add("Italiano a Inglés", "it|en");
                this.ListaParIdiomas.Add("Portugués a Inglés", "pt|en");
            }
            else
            {
                this.ListaParIdiomas.Add("English to Spanish", "en|es");
                this.ListaParIdiomas.Add("English to German", "en|de");
                this.ListaParIdiomas.Add("English to French", "en|fr");
                this.ListaParIdiomas.Add("English to Italian", "en|it");
                this.ListaParIdiomas.Add("English to Portuguese", "en|pt");
                this.ListaParIdiomas.Add("German to English", "de|en");
                this.ListaParIdiomas.Add("German to French", "de|fr");
                this.ListaParIdiomas.Add("Spanish to English", "es|en");
                this.ListaParIdiomas.Add("French to English", "fr|en");
                this.ListaParIdiomas.Add("French to German", "fr|de");
                this.ListaParIdiomas.Add("Italian to English", "it|en");
                this.ListaParIdiomas.Add("Portuguese to English", "pt|en");
            }
            // btmFondo was cloned in the constructor, which runs before Load, so it is already set
            // here.
            this.fondoRecogido = this.btmFondo;
            this.beonWidget_MouseEvent += new beonLib.Delegates.WidgetMouseEventHandler(this.Lanzador_beonWidget_MouseEvent);
        }

        /// <summary>
        /// Computes the hit boxes from fixed origins and sizes, reads the help flag, loads the
        /// images, builds the animation timer and the gear frames, and then runs
        /// InitializeComponent. It then connects to the server once; both translation methods do
        /// nothing when Global.HayConexion is false.
        /// </summary>
        public Lanzador(string nombreExe, int instancia, string idioma)
        {
            // CODIGO IGUAL A TODOS LOS BW'S
            beonLib.beonWidget.LICENCIA = "YOUR_LICENSE_KEY";

            this.nombreExe = nombreExe;
            this.instancia = instancia;
            this.idioma = idioma;

            // PANTALLA INICIAL
            this.TraducirX2 = this.TraducirX1 + 84;
            this.TraducirY2 = this.TraducirY1 + 24;
            this.RecogerX2 = this.RecogerX1 + 25;
            this.RecogerY2 = this.RecogerY1 + 25;

            // The close box shares its top-left corner with the tab image, at (312, 20).
            this.CerrarX1 = PestanaX;
            this.CerrarX2 = this.CerrarX1 + 19;
            this.CerrarY1 = PestanaY;
            this.CerrarY2 = this.CerrarY1 + 19;
            this.CreditosX1 = PestanaX;
            this.CreditosX2 = this.CreditosX1 + 19;
            this.CreditosY2 = this.CreditosY1 + 19;

            this.LogoX2 = this.LogoX1 + 38;
            this.LogoY2 = this.LogoY1 + 19;

            // Parámetros de tamaño de ventana
            this.Lienzo = new Rectangle(0, 0, 318, 132);
            // 132 px, the collapsed height. The collapse animation returns to it and Traducir adds
            // 40 to it while loading.
            this.AlturaInicial = this.Lienzo.Height;
            RegWidget registry = new RegWidget();
            registry.Load(nombreExe, instancia);
            string par_mostra_ayuda = registry.GetValor(nombreExe, instancia, "MostrarAyuda");
            // When the value is missing, "S" is stored and tooltips stay on. Only "N" turns them
            // off; any other value leaves them on.
            if (par_mostra_ayuda == "")
                registry.AddValor(nombreExe, instancia, "MostrarAyuda", "S");
            else if (par_mostra_ayuda == "N")
                this.MuestraToolTip = false;

            // The extended background comes from "images" or "images_en". The tab and gear images
            // always come from "images".
            string recursoImages = "images";
            if (this.idioma == "en")
                recursoImages += "_en";

            UtilStart us = new UtilStart();

            this.fondoExtendido = us.ImagenDeRecursos("Complementos." + recursoImages + ".fondo_extendido.png");

            this.botPestana = us.ImagenDeRecursos("Complementos.images.win_pes.png");

            this.CronoAnimacion = new System.Windows.Forms.Timer();
            this.CronoAnimacion.Interval = this.IntervaloAnimacion;
            this.CronoAnimacion.Tick += new EventHandler(this.CronoAnimacion_Tick);
            for (int i = 0; i < this.engranajes.Length; i++)
            {
                // For i from 0 to 5 this loads engra_ani_f01 to engra_ani_f06.
                this.engranajes[i] = us.ImagenDeRecursos("Complementos.images.engranajes.engra_ani_f0" + (i + 1) + ".png");
            }
            InitializeComponent();

            // For "es" the background is replaced with fondo_inicio. Otherwise the image from the
            // resources set in InitializeComponent stays.
            if (this.idioma == "es")
                this.BackgroundImage = us.ImagenDeRecursos("Complementos." + recursoImages + ".fondo_inicio.png");


            // The clone is taken after the choice above, so the collapsed background matches the
            // language shown.
            this.btmFondo = (Bitmap)this.BackgroundImage.Clone();
            // CONEXION AL SERVIDOR - en eventualidad
            Global.Conexion = new ClientConex();
            ClientConex.ACTIVATIONKEY = "YOUR_ACTIVATION_KEY";
            ClientConex.CONNECTIONKEY = Global.ClaveConexion;
            ClientConex.Host = Global.ServerAddress;
            ClientConex.Port = Global.ServerPort;
            // Organización por defecto del Lanzador
            ClientConex.Organizacion = "1";
            // This class sets Global.HayConexion only here, from the result of this single
            // connection attempt.
            Global.Conexion.Conectar();
            if (!Global.Conexion.Conectado)
                Global.HayConexion = false;
            else
                Global.HayConexion = true;

            // Attached after InitializeComponent because the boxes exist only from then on.
            this.txtOrigen.Enter += new EventHandler(this.txtOrigen_Enter);
            this.txtDestino.Enter += new EventHandler(this.txtDestino_Enter);
            this.Load += new EventHandler(this.Lanzador_Load);
            this.beonWidget_BeforeClose += new beonLib.Delegates.WidgetBeforeCloseHandler(this.Lanzador_beonWidget_BeforeClose);
        }
        /// <summary>
        /// Each tick stops the timer and restarts it only when another step is needed, so each tick
        /// runs exactly one step. Extendido chooses the direction: when collapsed the window grows,
        /// when extended it shrinks. The collapse button and the end of loading both use this same
        /// timer.
        /// </summary>
        private void CronoAnimacion_Tick(object sender, EventArgs e)
        {
            this.CronoAnimacion.Stop();
            if (!this.Extendido)
            {
                if (this.Lienzo.Height < (213 - this.VelocidadAnimacion))
                {
                    this.Extendiendo = true;
                    this.Lienzo.Height += this.VelocidadAnimacion;
                    // Keeps the bottom of the extended window on the primary screen. For example,
                    // on a 768 px screen with a 213 px extended image, a window at Y 600 moves to
                    // 768 - 213 - 20 = 535.
                    if ((base.Location.Y + this.fondoExtendido.Height) > Screen.PrimaryScreen.Bounds.Height)
                    {
                        base.Location = new Point(base.Location.X, (Screen.PrimaryScreen.Bounds.Height - this.fondoExtendido.Height) - 20);
                    }
                    this.DibujaBase();
                    this.CronoAnimacion.Start();
                }
                else
                {
                    this.Extendiendo = false;
                    this.Extendido = true;
                    // The final height snaps to the extended background's height instead of the
                    // last 15 px step.
                    this.Lienzo.Height = this.fondoExtendido.Height;
                    this.DibujaBase();
                    // Once the window is extended, the logo and gear move to their lower
                    // positions, 188 and 207. The collapse branch moves them back to 98 and 126, so
                    // these pairs must stay matched.
                    this.LogoY1 = 188;
                    this.LogoY2 = this.LogoY1 + 19;
                    this.EngranajeY1 = 207;
                    if (!this.boolTxtDestino)
                    {
                        base.Controls.Add(this.txtDestino);
                        base.ClientSize = new Size(384, 277);
                        this.boolTxtDestino = true;
                    }
                    // The translation appears only once growth is complete.
                    this.EscribeTraduccion();
                }
            }
            else if (this.Lienzo.Height > (this.AlturaInicial + this.VelocidadAnimacion))
            {
                // The window shrinks while it is taller than 147 (132 + 15). The result box is
                // hidden at the first step so it does not show over the shrinking area.
                this.Lienzo.Height -= this.VelocidadAnimacion;
                this.txtDestino.Visible = false;
                this.DibujaBase();
                this.CronoAnimacion.Start();
            }
            else
            {
                // At the end of the collapse, the background is set directly instead of through
                // DibujaBase, so no tab or gear is drawn, and the tab flag is cleared to match.
                this.Extendido = false;
                this.Lienzo.Height = this.AlturaInicial;
                base.beonWidget_CambiarFondo(this.fondoRecogido);
                this.LogoY1 = 98;
                this.LogoY2 = this.LogoY1 + 19;
                this.EngranajeY1 = 126;
                this.MostrarPestanas = false; // ocultamos las pestañas
            }
        }

        /// <summary>
        /// While the cursor is strictly inside the window's bounds, the tabs stay shown and the
        /// timer polls again after one second. Once the cursor is outside, the tabs are hidden and
        /// redrawn, and the timer stays stopped until the next mouse move restarts it.
        /// </summary>
        private void CronoExtender_Tick(object sender, EventArgs e)
        {
            this.CronoExtender.Stop();
            if (((Cursor.Position.X > base.Left) && (Cursor.Position.X < (base.Left + base.Width))) && ((Cursor.Position.Y > base.Top) && (Cursor.Position.Y < (base.Top + base.Height))))
            {
                this.MostrarPestanas = true;
                this.CronoExtender.Start();
            }
            else if (this.MostrarPestanas)
            {
                this.MostrarPestanas = false;
                this.DibujaBase();
                // liberamos memoria 
                GC.Collect();
            }
        }

        private void DibujaBase()
        {
            // The width adds the tab's width so the tab drawn at X 312 fits. The height follows
            // Lienzo, so while loading the bitmap is 40 px taller than the background.
            Bitmap btmSalida = new Bitmap(this.Lienzo.Width + this.botPestana.Width, this.Lienzo.Height);
            Dibuja d = new Dibuja();
            // background
            if (this.Extendido || this.Extendiendo)
            {
                // The extended background is used during growth as well as after it, so the
                // growing area is never empty.
                btmSalida = d.PonImagen(btmSalida, this.fondoExtendido, 0, 0);
            }
            else
            {
                btmSalida = d.PonImagen(btmSalida, this.fondoRecogido, 0, 0);
            }
            // pestañas
            if (this.MostrarPestanas)
            {
                btmSalida = d.PonImagen(btmSalida, this.botPestana, this.PestanaX, this.PestanaY);
            }
            // engranaje de carga
            if (this.Cargando)
            {
                Console.WriteLine("Poner engranaje");
                // engranajeNum stays within 0 to 5 through the modulo in cronoCargando_Tick.
                btmSalida = d.PonImagen(btmSalida, this.engranajes[this.engranajeNum], this.EngranajeX1, this.EngranajeY1);
            }
            // Carga el método de la clase madre
            base.beonWidget_CambiarFondo(btmSalida);
        }

        /// <summary>
        /// Must run on the window's thread. It is called from the end of CronoAnimacion and from
        /// the Invoke in TraducirTexto.
        /// </summary>
        private void EscribeTraduccion()
        {
            this.txtDestino.Visible = true;
            this.txtDestino.Text = this.ResultadoTraduccion;
        }

        /// <summary>
        /// Sets the height 40 px above the collapsed or extended one to make room for the gear while
        /// loading, so repeated requests do not add up. The end of the loading in TraducirTexto and
        /// TraducirURL sets the height back to its fixed value. The text is copied into
        /// textoATraducir before the worker starts, so the URL-or-text choice uses the text as it
        /// was at the click.
        /// A translation already running is aborted, so only the latest request continues.
        /// </summary>
        public void Traducir()
        {
            // Cargando is set before the timer starts, so the first gear tick keeps the loop
            // running.
            this.Cargando = true;
            this.Lienzo.Height = (this.Extendido ? this.fondoExtendido.Height : this.AlturaInicial) + 40;
            this.cronoCargando.Start();
            this.DibujaBase();
            this.textoATraducir = this.txtOrigen.Text;
            if (this.ThreadTraduciendo != null)
            {
                if (this.ThreadTraduciendo.IsAlive)
                {
                    this.ThreadTraduciendo.Abort();
                }
            }
            // A new thread is created for each request; a Thread object cannot be started twice.
            this.ThreadTraduciendo = new Thread(new ThreadStart(this.BeginTraducir));
            this.ThreadTraduciendo.Name = "Traducir";
            this.ThreadTraduciendo.Start();

        }

        private void TraducirTexto()
        {
            if (Global.HayConexion)
            {
                try
                {
                    // The pair is looked up by the visible combo text, read on the window's thread.
                    // The code must then split into exactly two parts, or pares[1] throws. That
                    // exception ends as a failed translation in the catch below.
                    string[] pares = ListaParIdiomas[this.Invoke(new Func<string>(() => this.comboIdiomas.Text))].ToString().Split('|');
                    // For example, "en|es" gives from "en" and to "es".
                    string from = pares[0];
                    string to = pares[1];
                    UtilStart us = new UtilStart();
                    // The trimmed text is passed through LimpiaCadena before it goes into the word
                    // attribute.
                    string word = us.LimpiaCadena(this.textoATraducir.Trim());
                    // Sends a TRADUCE request whose body is one element with word, from and to
                    // attributes. The reply string is used directly as the translation.
                    string ResultadoWeb = Global.Conexion.Enviar("TRADUCE", "<TRADUCE word=\"" + word + "\" from=\"" + from + "\" to=\"" + to + "\" />");

                    // Only null or exactly "ERROR" counts as a failure; any other reply, including
                    // an empty one, is shown as it is.
                    if ((ResultadoWeb == null) || (ResultadoWeb == "ERROR"))
                    {
                        // On failure, this message is shown in place of the translation.
                        this.ResultadoTraduccion = "[Translation failed]";
                    }
                    else
                    {
                        this.ResultadoTraduccion = ResultadoWeb;
                    }
                }
                catch (Exception)
                {
                    this.ResultadoTraduccion = "[Translation failed]";
                }
                // The loading ends on the window's thread, where the timers read Cargando and
                // Lienzo. When collapsed, the height is reset and ComenzarAnimacion is set, so the
                // next cronoCargando tick (which sees Cargando false) starts the expand animation.
                // When already extended, the height goes back to the extended background's and the
                // result is written directly.
                this.Invoke((MethodInvoker)delegate
                {
                    this.Cargando = false;
                    if (!this.Extendido)
                    {
                        this.Lienzo.Height = this.AlturaInicial;
                        this.ComenzarAnimacion = true;
                    }
                    else
                    {
                        this.Lienzo.Height = this.fondoExtendido.Height;
                        this.EscribeTraduccion();
                    }
                });
            }
        }

        /// <summary>
        /// The reply is expected to be an address of the translated page, which opens outside the
        /// widget. txtDestino receives only failure messages on this path.
        /// </summary>
        private void TraducirURL()
        {
            if (Global.HayConexion)
            {
                // It is true only when the window is already extended, and cronoCargando starts
                // the expansion only when collapsed. As a result, a URL request never makes the
                // window grow.
                this.ComenzarAnimacion = false;
                if (this.Extendido)
                    this.ComenzarAnimacion = true;
                try
                {
                    // The address is the text as it was at the click; controls are only touched on
                    // the window's thread.
                    if (checkUrl(this.textoATraducir.Trim()))
                    {
                        string[] pares = ListaParIdiomas[this.Invoke(new Func<string>(() => this.comboIdiomas.Text))].ToString().Split('|');
                        string from = pares[0];
                        string to = pares[1];
                        // añadimos http://
                        if (this.textoATraducir.Substring(0, 7) != "http://")
                        {
                            this.textoATraducir = "http://" + this.textoATraducir;
                            // The text box is updated on the window's thread so it shows the
                            // address with its prefix.
                            this.Invoke((MethodInvoker)delegate { this.txtOrigen.Text = this.textoATraducir; });
                        }
                        // SecurityElement.Escape replaces &, <, >, quotes and apostrophes, so the
                        // address cannot break the attribute. The language codes come from the
                        // fixed map.
                        string ResultadoWeb = Global.Conexion.Enviar("TRADUCEURL", "<TRADUCEURL url=\"" + SecurityElement.Escape(this.textoATraducir.Trim()) + "\" from=\"" + from + "\" to=\"" + to + "\" />");
                        Uri uriTraduccion;
                        if ((ResultadoWeb == null) || (ResultadoWeb == ""))
                        {
                            this.Invoke((MethodInvoker)delegate { this.txtDestino.Text = "[Translation Failure]"; });
                        }
                        else if (Uri.TryCreate(ResultadoWeb.Trim(), UriKind.Absolute, out uriTraduccion)
                            && ((uriTraduccion.Scheme == Uri.UriSchemeHttp) || (uriTraduccion.Scheme == Uri.UriSchemeHttps)))
                        {
                            // abre las traducciones en una ventana externa
                            System.Diagnostics.Process.Start("xdg-open", uriTraduccion.AbsoluteUri);
                        }
                        else
                        {
                            this.Invoke((MethodInvoker)delegate { this.txtDestino.Text = "[Translation Failure]"; });
                        }
                    }
                    else
                    {
                        string texto = "Dirección no válida";
                        if (this.idioma == "en")
                            texto = "URL Not Valid";
                        // Invoke waits for the modal alert, so the worker stays blocked until the
                        // user dismisses it.
                        this.Invoke((MethodInvoker)delegate
                        {
                            WinAlerta winAlerta = new WinAlerta(this, texto);
                            winAlerta.ShowDialog();
                            winAlerta.Dispose();
                        });
                    }
                }
                catch (Exception ex) when (!(ex is ThreadAbortException))
                {
                    // A newer request aborts this one without a message; any other error shows it.
                    this.Invoke((MethodInvoker)delegate { this.txtDestino.Text = "[Translation Failure]"; });
                }
                // This is reached after a browser launch, the invalid-address alert or a failure.
                // The gear stops and the height goes back, on the window's thread.
                this.Invoke((MethodInvoker)delegate
                {
                    this.Cargando = false;
                    this.Lienzo.Height = this.Extendido ? this.fondoExtendido.Height : this.AlturaInicial;
                });
            }
        }

        /// <summary>
        /// Accepts any string.
        /// </summary>
        private bool checkUrl(string url)
        {
            return true;
        }


        /// <summary>
        /// Advances the frame modulo 6, so 5 wraps to 0, and redraws. The timer keeps ticking while
        /// Cargando is true. After loading ends, one last redraw runs without the gear because
        /// DibujaBase checks Cargando, and then the expansion starts if the window is collapsed and
        /// ComenzarAnimacion is set.
        /// </summary>
        private void cronoCargando_Tick(object sender, EventArgs e)
        {
            this.cronoCargando.Stop();
            this.engranajeNum = (this.engranajeNum + 1) % this.engranajes.Length;
            this.DibujaBase();
            if (this.Cargando)
            {
                this.cronoCargando.Start();
            }
            else if (!this.Extendido && this.ComenzarAnimacion)
            {
                this.CronoAnimacion.Start();
            }
        }

        /// <summary>
        /// Opens the tooltip only when no form named "ToolTip" is already registered. Its position
        /// is the window's corner plus (252-168)/2-10 = 32 across and (115-91)/2+91+5 = 108 down.
        /// </summary>
        private void MostrarToolTip()
        {
            this.DibujaBase();
            if (beonWidget_FormRef("ToolTip") == null)
            {
                int pX = base.Location.X + (this.TraducirX2 - this.TraducirX1) / 2 - 10;
                int pY = base.Location.Y + (this.TraducirY2 - this.TraducirY1) / 2 + this.TraducirY1 + 5;

                // DIBUJA TOOLTIP
                this.toolTip = new ToolTip(this);
                this.toolTip.StartPosition = FormStartPosition.Manual;
                this.toolTip.Location = new Point(pX, pY);
                this.toolTip.Show();
            }
        }

        /// <summary>
        /// Builds the description in the language given by Start.idioma and passes it to
        /// Start.VerCreditos with the name and version.
        /// </summary>
        private void MostrarCreditos()
        {
            string strMsg = "";
            if (Start.idioma == "es")
            {
                strMsg += " Traduce textos y sitios web directamente en tu escritorio.";
            }
            else
            {
                strMsg += "translates texts and Websites directly in your desktop.";
            }

            Start.VerCreditos("Valrebex", "3.0", strMsg);
        }

        private void contextMenu_Popup(object sender, EventArgs e)
        {
            // Paste is enabled only when the clipboard holds text; a null data object counts as no
            // text.
            IDataObject data = Clipboard.GetDataObject();
            if (data?.GetData(DataFormats.Text) == null)
            {
                this.contextMenu.MenuItems[1].Enabled = false;
            }
            else
            {
                this.contextMenu.MenuItems[1].Enabled = true;
            }

            // Copy is enabled only when the box last entered has a selection. For Destino, paste
            // is always disabled, because that box is read-only.
            if (this.flagContextMenu == "Origen")
            {
                if (this.txtOrigen.SelectedText.Length == 0)
                {
                    this.contextMenu.MenuItems[0].Enabled = false;
                }
                else
                {
                    this.contextMenu.MenuItems[0].Enabled = true;
                }
            }
            else
            {
                if (this.txtDestino.SelectedText.Length == 0)
                {
                    this.contextMenu.MenuItems[0].Enabled = false;
                }
                else
                {
                    this.contextMenu.MenuItems[0].Enabled = true;
                }
                this.contextMenu.MenuItems[1].Enabled = false;
            }
        }

        /// <summary>
        /// Copies the selection of the box that last gained focus. An empty selection leaves the
        /// clipboard unchanged.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            if (this.flagContextMenu == "Origen")
            {
                if (this.txtOrigen.SelectedText != "")
                {
                    Clipboard.SetDataObject(this.txtOrigen.SelectedText);
                }
            }
            else if (this.txtDestino.SelectedText != "")
            {
                Clipboard.SetDataObject(this.txtDestino.SelectedText);
            }
        }

        /// <summary>
        /// With no selection, text is inserted at the caret. With a selection, the selection is
        /// removed first, and the paste goes where it was. Setting Text
        /// afterwards replaces the whole content, which drops formatting and moves the caret.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            // Pasting applies only to txtOrigen; when Destino was the last box entered, nothing
            // happens.
            IDataObject data = Clipboard.GetDataObject();
            if (this.flagContextMenu == "Origen")
            {
                if (data.GetDataPresent(DataFormats.Text))
                {
                    int cursor = this.txtOrigen.SelectionStart;
                    if (this.txtOrigen.SelectedText.Length > 0)
                    {
                        // For example, with "hola mundo" and "mundo" selected, the selection is
                        // removed and the caret sits at 5. Pasting "amigo" then gives "hola
                        // amigo".
                        this.txtOrigen.SelectedText = "";
                        cursor = this.txtOrigen.SelectionStart;
                    }
                    string pasted = (string)data.GetData(DataFormats.Text);
                    this.txtOrigen.Text = this.txtOrigen.Text.Insert(cursor, pasted);
                }
            }
        }

        /// <summary>
        /// Selects all the text in the box that last gained focus.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            if (this.flagContextMenu == "Origen")
            {
                this.txtOrigen.SelectAll();
            }
            else
            {
                this.txtDestino.SelectAll();
            }
        }

        private void txtOrigen_Enter(object sender, EventArgs e)
        {
            this.flagContextMenu = "Origen";
        }

        private void txtDestino_Enter(object sender, EventArgs e)
        {
            this.flagContextMenu = "Destino";
        }

        /// <summary>
        /// Coordinates are the cursor's screen position minus the window's Left and Top. On a
        /// click, the boxes are tested in a fixed order and the first hit returns. A click on
        /// translate with an empty source box falls through to the later tests.
        /// </summary>
        private void Lanzador_beonWidget_MouseEvent(Message m)
        {
            // 161 = botón izquierdo pulsado
            // 160 = movimiento del ratón
            if (m.Msg == 161)
            {
                // Any click closes an open tooltip and clears MostrandoToolTip, so hovering over
                // translate can show it again.
                if (this.toolTip != null)
                {
                    this.MostrandoToolTip = false;
                    this.toolTip.Close();
                }

                if (((Cursor.Position.X - base.Left) > this.TraducirX1) && ((Cursor.Position.X - base.Left) < this.TraducirX2))
                {
                    if (((Cursor.Position.Y - base.Top) > this.TraducirY1) && ((Cursor.Position.Y - base.Top) < this.TraducirY2))
                    {
                        if (this.txtOrigen.Text != "")
                        {
                            this.Traducir();
                            return;
                        }
                    }
                }
                if (((Cursor.Position.X - base.Left) > this.RecogerX1) && ((Cursor.Position.X - base.Left) < this.RecogerX2))
                {
                    if (((Cursor.Position.Y - base.Top) > this.RecogerY1) && ((Cursor.Position.Y - base.Top) < this.RecogerY2))
                    {
                        // The collapse box lies at Y 185 to 210, below the collapsed height of 132
                        // and the loading height of 172. It can therefore be hit only while the
                        // window is extended, which makes this tick shrink it.
                        this.CronoAnimacion.Start();
                        return;
                    }
                }
                if (((Cursor.Position.X - base.Left) > this.LogoX1) && ((Cursor.Position.X - base.Left) < this.LogoX2))
                {
                    if (((Cursor.Position.Y - base.Top) > this.LogoY1) && ((Cursor.Position.Y - base.Top) < this.LogoY2))
                    {
                        // Opens Global.logoURL outside the widget.
                        Process.Start("xdg-open", Global.logoURL);
                        return;
                    }
                }

                // The credits and close boxes respond only while the tabs are drawn.
                if (this.MostrarPestanas)
                {
                    if (((Cursor.Position.X - base.Left) > this.CreditosX1) && ((Cursor.Position.X - base.Left) < this.CreditosX2))
                    {
                        if (((Cursor.Position.Y - base.Top) > this.CreditosY1) && ((Cursor.Position.Y - base.Top) < this.CreditosY2))
                        {
                            this.MostrarCreditos();
                            return;
                        }
                    }
                    if (((Cursor.Position.X - base.Left) > this.CerrarX1) && ((Cursor.Position.X - base.Left) < this.CerrarX2))
                    {
                        if (((Cursor.Position.Y - base.Top) > this.CerrarY1) && ((Cursor.Position.Y - base.Top) < this.CerrarY2))
                        {
                            this.Cerrar();
                            return;
                        }
                    }
                }
            }
            // MOVIMIENTO DEL RATON - comprobamos si estamos encima de los iconos
            if (m.Msg == 160)
            {
                // Any mouse move shows the tabs and starts the poll that later hides them once the
                // cursor leaves.
                if (!this.MostrarPestanas)
                {
                    this.MostrarPestanas = true;
                    this.DibujaBase();
                }
                if ((this.CronoExtender != null) && !this.CronoExtender.Enabled)
                {
                    this.CronoExtender.Start();
                }

                if (((Cursor.Position.X - base.Left) > this.TraducirX1) && ((Cursor.Position.X - base.Left) < this.TraducirX2))
                {
                    if (((Cursor.Position.Y - base.Top) > this.TraducirY1) && ((Cursor.Position.Y - base.Top) < this.TraducirY2))
                    {
                        Cursor = Cursors.Hand;
                        // The tooltip opens once per hover, and only while help is enabled.
                        if (this.MuestraToolTip && !this.MostrandoToolTip)
                        {
                            this.MostrandoToolTip = true;
                            this.MostrarToolTip();
                        }
                    }
                }
                if (((Cursor.Position.X - base.Left) > this.RecogerX1) && ((Cursor.Position.X - base.Left) < this.RecogerX2))
                {
                    if (((Cursor.Position.Y - base.Top) > this.RecogerY1) && ((Cursor.Position.Y - base.Top) < this.RecogerY2))
                    {
                        Cursor = Cursors.Hand;
                    }
                }
                if (((Cursor.Position.X - base.Left) > this.LogoX1) && ((Cursor.Position.X - base.Left) < this.LogoX2))
                {
                    if (((Cursor.Position.Y - base.Top) > this.LogoY1) && ((Cursor.Position.Y - base.Top) < this.LogoY2))
                    {
                        Cursor = Cursors.Hand;
                    }
                }
                if (this.MostrarPestanas)
                {
                    if (((Cursor.Position.X - base.Left) > this.CreditosX1) && ((Cursor.Position.X - base.Left) < this.CreditosX2))
                    {
                        if (((Cursor.Position.Y - base.Top) > this.CreditosY1) && ((Cursor.Position.Y - base.Top) < this.CreditosY2))
                        {
                            Cursor = Cursors.Hand;
                        }
                    }
                    if (((Cursor.Position.X - base.Left) > this.CerrarX1) && ((Cursor.Position.X - base.Left) < this.CerrarX2))
                    {
                        if (((Cursor.Position.Y - base.Top) > this.CerrarY1) && ((Cursor.Position.Y - base.Top) < this.CerrarY2))
                        {
                            Cursor = Cursors.Hand;
                        }
                    }
                }
            }
        }
        public delegate void DelegateVoid();
    }

}
