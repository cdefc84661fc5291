/*
 * Builds a desktop RSS headline widget whose whole face is one bitmap, recomposed by DibujaBase
 * each time the state changes. The Lanzador constructor loads the images and the Complementos.dll
 * configuration. Load then creates the polling, refresh and loading-gear timers and starts the
 * first download. Each download runs a blocking permission request on the calling thread, fetches
 * the feed on a worker thread, and hands the first channel back to the UI thread through Invoke.
 * There it becomes invisible LinkBox children of a MyPanel, whose text DibujaBase paints onto the
 * background. The fields Cargando, StatusMessage, LastUpdate, Extendido, Extendiendo and
 * MostrarTab are shared between these steps and read by DibujaBase. Mouse messages are hit-tested
 * against hard-coded pixel rectangles relative to the widget's top-left corner.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using beonLib;
using Rss;
using ValreBex;

#endregion

namespace WidgetRSS
{
    #region Class: MyPanel

    /// <summary>
    /// Panel that stacks the controls added through AddControl one below another.
    /// </summary>
    public class MyPanel : Panel
    {
        private Container components;

        public MyPanel()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sums the heights of all current children and places the new item at that Y, keeping its
        /// X. For example, three 16-px children put the fourth at Y=48. Only heights count, not
        /// where the children actually sit, so Controls.Clear() resets the next item to Y=0.
        /// Lanzador.Actualiza builds every LinkBox at (0,0) and relies on this to stack them.
        /// </summary>
        public void AddControl(Control Item)
        {
            var iPreviousControlHeight = 0;

            foreach (Control c in Controls)
            {
                iPreviousControlHeight += c.Height;
            }
            Item.Location = new Point(Item.Location.X, iPreviousControlHeight);
            Controls.Add(Item);
        }

        #region Codigo generado por el Diseñador de Windows Forms

        /// <summary>
        /// Lanzador turns AutoScroll off again right after constructing the panel.
        /// </summary>
        private void InitializeComponent()
        {
            AutoScroll = true;
        }

        #endregion
    }

    #endregion

    #region Class: LinkText

    /// <summary>
    /// Borderless text box used as a hyperlink: the hand cursor plus the click handler open Url.
    /// </summary>
    public class LinkText : TextBox
    {
        #region Constantes

        /// <summary>
        /// Window message ids used by WndProc to suppress focus.
        /// </summary>
        private const int WM_SETFOCUS = 0x0007;
        private const int WM_KILLFOCUS = 0x0008;

        #endregion

        /// <summary>
        /// Only opened when it starts with "http", so the default empty string makes a click do
        /// nothing.
        /// </summary>
        public string Url = "";

        public LinkText()
        {
            BackColor = Color.Fuchsia;
            BorderStyle = BorderStyle.None;
            Click += LinkBox_Click;
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Same check as the click handler; the URL is passed as the argument of the xdg-open
        /// command.
        /// </summary>
        public void LaunchUrl()
        {
            if (Url != null && Url.StartsWith("http"))
            {
                Process.Start("xdg-open", Url);
            }
        }

        private void LinkBox_Click(object sender, EventArgs e)
        {
            if (Url != null && Url.StartsWith("http"))
            {
                Process.Start("xdg-open", Url);
            }
        }

        /// <summary>
        /// A focus-set message is rewritten as a kill-focus message before the base TextBox handles
        /// it, so the box processes every attempt to focus it as a loss of focus.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_SETFOCUS)
            {
                m.Msg = WM_KILLFOCUS;
            }
            base.WndProc(ref m);
        }
    }

    #endregion

    #region Class: Lanzador

    /// <summary>
    /// Main widget: draws itself from bitmaps, animates between a compact and an extended height,
    /// and refreshes the feed on a timer.
    /// </summary>
    public class Lanzador : beonWidget
    {
        #region Coordenadas

        /// <summary>
        /// Pixel rectangles relative to the widget's top-left corner, compared with Cursor.Position
        /// minus Left/Top using strict &gt; and &lt;. The Extender and bot* values change at
        /// runtime. Setting one rectangle to all zeros disables it, because no X can be both &gt; 0
        /// and &lt; 0.
        /// </summary>
        private int LogitoX1 = 196;
        private int LogitoY1 = 89;
        private int LogitoX2 = 209;
        private int LogitoY2 = 103;
        private int LogitoExtX1 = 195;
        private int LogitoExtY1 = 242;
        private int LogitoExtX2 = 209;
        private int LogitoExtY2 = 255;
        private int PanelX1 = 9;
        private int PanelX2 = 254;
        private int PanelY1 = 60;
        private int PanelY2 = 224;
        private int ExtenderX1 = 240;
        private int ExtenderX2 = 255;
        private int ExtenderY1 = 88;
        private int ExtenderY2 = 100;
        private int botCerrarX1 = 270;
        private int botCerrarX2 = 285;
        private int botCerrarY1 = 33;
        private int botCerrarY2 = 49;
        private int botCargarX1 = 272;
        private int botCargarX2 = 284;
        private int botCargarY1 = 59;
        private int botCargarY2 = 72;
        private int botCredX1 = 272;
        private int botCredX2 = 285;
        private int botCredY1 = 81;
        private int botCredY2 = 95;
        /// <summary>
        /// Draw offsets for the side tab and for the large and small gear animations.
        /// </summary>
        private int TabX1 = 262;
        private int TabY1 = 30;
        private int EngraGrandeX1 = 95;
        private int EngraGrandeY1 = 96;
        private int EngraChicoX1 = 93;
        private int EngraChicoY1 = 53;

        #endregion

        private IContainer components;
        public string nombreExe;
        public int instancia;
        public string idioma;
        private Bitmap auxFondo;
        private Bitmap auxFondoCompacto;
        private Bitmap FondoTab;
        private Bitmap CartelBloqueado;
        private Bitmap[] engraGrande;
        private Bitmap[] engraChico;
        /// <summary>
        /// Current gear frame, 0..5, advanced by cronoCargando_Tick and used to index engraGrande
        /// and engraChico.
        /// </summary>
        private int engranajeNum;
        /// <summary>
        /// Extendido is true once the widget is fully extended and Extendiendo while it grows;
        /// DibujaBase uses the tall background when either is set.
        /// </summary>
        private bool Extendido;
        private bool Extendiendo;
        private System.Windows.Forms.Timer cronoExtender;
        private bool MostrarTab;
        private System.Windows.Forms.Timer CronoAnimacion;
        private Rectangle Lienzo;
        /// <summary>
        /// Compact height recorded at Load; the collapse animation shrinks back to it.
        /// </summary>
        private int AlturaInicial;
        /// <summary>
        /// Set on the UI thread by BeginActualizarRss and cleared by ActualizarRss on the worker
        /// thread; DibujaBase and cronoCargando_Tick read it to choose gear or headlines.
        /// </summary>
        private bool Cargando;
        /// <summary>
        /// Both start as default DateTime; while they are equal, DibujaBase reports that nothing
        /// has been downloaded yet.
        /// </summary>
        public DateTime LastUpdate;
        public DateTime DateNotInit;
        /// <summary>
        /// The animation steps every 20 ms by 15 px.
        /// </summary>
        private int IntervaloAnimacion = 20;
        private int VelocidadAnimacion = 15;
        private System.Windows.Forms.Timer cronoSistema;
        private System.Windows.Forms.Timer cronoCargando;
        /// <summary>
        /// When not empty, this replaces the "updated at" status line.
        /// </summary>
        public string StatusMessage = "";
        private Color TextColor = Color.Black;
        private MyPanel panel;
        private Thread ThreadRss;

        /// <summary>
        /// Order matters: CargaImagenes must run before auxFondoCompacto is cloned.
        /// CargarConfiguracion creates panel and CronoAnimacion, which Load, the mouse handler and
        /// BeginActualizarRss all use.
        /// </summary>
        public Lanzador(string nombreExe, int instancia, string idioma)
        {
            LICENCIA = "LICENSE-KEY-PLACEHOLDER";
            this.nombreExe = nombreExe;
            this.instancia = instancia;
            this.idioma = idioma;

            InitializeComponent();

            //init
            LastUpdate = new DateTime();
            DateNotInit = new DateTime();

            CargaImagenes();
            // Cloned so the widget's background is a separate bitmap from auxFondoCompacto, which
            // stays the compact template and sets Lienzo's size.
            BackgroundImage = (Bitmap)auxFondoCompacto.Clone();

            CargarConfiguracion();

            Load += Lanzador_Load;
            Disposed += Lanzador_Disposed;
            beonWidget_MouseEvent += Lanzador_beonWidget_MouseEvent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Metodo auxiliar para liberar los recursos
        private void Lanzador_Disposed(object sender, EventArgs e)
        {
            // Stops and disposes each of the three timers created in WidgetRss_Load, which are
            // still null if Load never ran, then aborts the download thread if it is still
            // running.
            if (cronoExtender != null)
            {
                if (cronoExtender.Enabled)
                {
                    cronoExtender.Stop();
                }

                cronoExtender.Dispose();
            }

            if (cronoSistema != null)
            {
                if (cronoSistema.Enabled)
                {
                    cronoSistema.Stop();
                }

                cronoSistema.Dispose();
            }

            if (cronoCargando != null)
            {
                if (cronoCargando.Enabled)
                {
                    cronoCargando.Stop();
                }
                cronoCargando.Dispose();
            }

            if (ThreadRss != null && ThreadRss.IsAlive)
            {
                ThreadRss.Abort();
            }
        }

        //Metodo auxiliar para cargar el formulario
        private void Lanzador_Load(object sender, EventArgs e)
        {
            // Lienzo must exist before the first DibujaBase call because it sets the drawn
            // bitmap's size; AlturaInicial keeps the compact height for collapsing.
            Lienzo = new Rectangle(0, 0, auxFondoCompacto.Width, auxFondoCompacto.Height);
            AlturaInicial = Lienzo.Height;
            DibujaBase();

            WidgetRss_Load();
        }

        //Metodo auxiliar para cargar el formulario con los datos del feed de MetaClient
        private void WidgetRss_Load()
        {
            //cerrar
            CerrarX1 = 11;
            // These Cerrar coordinates are fields of the beonWidget base class and are assigned
            // here.
            CerrarX2 = 22;
            CerrarY1 = 66;
            CerrarY2 = 78;

            //Instanciacion del control tipo "CronoExtender"
            cronoExtender = new System.Windows.Forms.Timer();
            // One-second poll that hides the tab after the pointer leaves; the mouse-move branch
            // of the mouse handler starts it.
            cronoExtender.Interval = 1000;
            cronoExtender.Tick += cronoExtender_Tick;

            //Instanciacion del control tipo "cronoSistema"
            cronoSistema = new System.Windows.Forms.Timer();
            // Periodic feed refresh, started at once; its interval comes from
            // Global.IntervaloComprobacion.
            cronoSistema.Interval = Global.IntervaloComprobacion;
            cronoSistema.Tick += cronoSistema_Tick;

            cronoSistema.Start();

            //Instanciacion del control tipo "cronoCargando"
            cronoCargando = new System.Windows.Forms.Timer();
            // Gear frame every 50 ms, so the six frames cycle every 300 ms.
            cronoCargando.Interval = 50;
            cronoCargando.Tick += cronoCargando_Tick;

            // First download comes last because BeginActualizarRss starts cronoCargando, which is
            // only created just above.
            BeginActualizarRss();
        }

        //Metodo auxiliar para cargar las imagenes del widget
        private void CargaImagenes()
        {
            // Every image is loaded from embedded resources by name through Util.ImagenDeRecursos.
            var ourUtil = new Util();
            auxFondo = ourUtil.ImagenDeRecursos("Complementos.imagenes.fondo_max.png");
            auxFondoCompacto = ourUtil.ImagenDeRecursos("Complementos.imagenes.fondo_min.png");
            FondoTab = ourUtil.ImagenDeRecursos("Complementos.imagenes.pestaña.png");
            CartelBloqueado = ourUtil.ImagenDeRecursos("Complementos.imagenes.cartel_bloqueado.png");

            engraGrande = new Bitmap[6];
            engraChico = new Bitmap[6];

            int i;
            for (i = 0; i < engraGrande.Length; i++)
            {
                // Frame names are built from i+1 behind a fixed "f0": i=0 gives ..._f01.png and
                // i=5 gives ..._f06.png.
                engraGrande[i] = ourUtil.ImagenDeRecursos("Complementos.imagenes.ani_engra_grande.ani_engra_grande_f0" + (i + 1) + ".png");
            }

            for (i = 0; i < engraChico.Length; i++)
            {
                engraChico[i] = ourUtil.ImagenDeRecursos("Complementos.imagenes.ani_engra_chico.ani_engra_chico_f0" + (i + 1) + ".png");
            }
        }

        //Metodo auxiliar para cargar las configuraciones
        private void CargarConfiguracion()
        {
            components = new Container();

            //crear el panel
            panel = new MyPanel();
            // Size comes from the corner fields: 254-9 = 245 wide and 224-60 = 164 tall.
            // DibujaBase offsets each link's text by panel.Location when painting it.
            panel.Location = new Point(PanelX1, PanelY1);
            panel.Size = new Size(PanelX2 - PanelX1, PanelY2 - PanelY1);
            panel.Name = "panel";
            panel.AutoScroll = false;

            //cargar configuracion
            string ruta = Assembly.GetExecutingAssembly().Location;
            // Keeps the directory of the running assembly, trailing separator included; for
            // example ".../w/WidgetRSS.dll" becomes ".../w/".
            ruta = ruta.Substring(0, ruta.LastIndexOf(Path.DirectorySeparatorChar) + 1);

            //asignar variables
            Assembly dll = Assembly.LoadFile(ruta + "\\Complementos.dll");
            // Reads the "Complementos.config" resource set from Complementos.dll. The feed URL,
            // author, application name and description go into Global for later methods.
            ResourceManager RM = new ResourceManager("Complementos.config", dll);
            Util ourUtil = new Util();
            // ColFeed is parsed by Util.ColorRGB and later used both as the LinkBox ForeColor and
            // as the brush for painted headlines.
            TextColor = ourUtil.ColorRGB(RM.GetString("ColFeed"));
            Global.feedUrl = RM.GetString("Feed");
            Global.Lic = RM.GetString("Autor");
            Global.NombreAplicacion = RM.GetString("NombreExe");
            Global.Descripcion = RM.GetString("Descripcion");

            //Instanciacion del control tipo "CronoAnimacion"
            CronoAnimacion = new System.Windows.Forms.Timer();
            // Created here rather than in Load so it exists before any mouse click or a blocked
            // BeginActualizarRss tries to start it.
            CronoAnimacion.Tick += CronoAnimacion_Tick;
            CronoAnimacion.Interval = IntervaloAnimacion;

        }

        //Metodo auxiliar para dibujar las imagenes y los titulos de la noticia
        public void DibujaBase()
        {
            // Recomposes the whole widget image on every call: a fresh bitmap receives the tab,
            // the background, the status line, then either the headlines or a gear frame. The
            // result goes to beonWidget_CambiarFondo. It runs on every animation step, gear frame
            // and state change. Any exception is shown in a message box instead of propagating.
            try
            {
                // The height follows Lienzo.Height, so while extending, the tall background is
                // cropped to the current height, which produces the growing effect. The extra
                // FondoTab width leaves room for the tab.
                Bitmap bmp = new Bitmap(Lienzo.Width + FondoTab.Width, Lienzo.Height);
                Dibuja nuevo = new Dibuja();

                // The tab is drawn before the background, so the background covers it wherever the
                // two overlap.
                if (MostrarTab)
                {
                    bmp = nuevo.PonImagen(bmp, FondoTab, TabX1, TabY1);
                }

                if (Extendido || Extendiendo)
                {
                    bmp = nuevo.PonImagen(bmp, auxFondo, 0, 0);
                }
                else
                {
                    bmp = nuevo.PonImagen(bmp, auxFondoCompacto, 0, 0);
                }

                //dibujar texto
                if (!Extendiendo)
                {
                    // The status line is left out while the widget is growing; it sits at Y=88
                    // when compact and Y=241 when extended.
                    nuevo.Fuente = "Arial";
                    nuevo.Tamano = 8;

                    if (Extendido)
                    {
                        nuevo.PosX = 21;
                        nuevo.PosY = 241;
                    }
                    else
                    {
                        nuevo.PosX = 21;
                        nuevo.PosY = 88;
                    }

                    nuevo.ColorFuente = "FFFFFF";
                    nuevo.Sombra = false;

                    //El string que va a mostrar un mensaje en función de cuando se actualizó por última vez el feed RSS
                    string status = "";

                    //Dependiendo de las selección de idioma, el string recibe valores diferentes
                    if (StatusMessage != "")
                    {
                        // A pending or error message wins. Otherwise LastUpdate is compared with
                        // DateNotInit. The language comes from Start.idioma.
                        status = StatusMessage;
                    }
                    else if (Start.idioma == "es")
                    {
                        // For example, a refresh at 14:05 shows "Actualizado" followed by that
                        // time in the current culture's short-time format.
                        status = LastUpdate == DateNotInit ? "Nada descargado" : "Actualizado " + LastUpdate.ToShortTimeString();
                    }
                    else
                    {
                        status = LastUpdate == DateNotInit ? "Not updated" : "Updated " + LastUpdate.ToShortTimeString();
                    }

                    bmp = nuevo.PonTexto(bmp, status);

                }

                //Este bloque de instrucciones se encarga de dibujar los enlaces (titulos del feed RSS) o en caso de que la imagen está extendida mostrar todos los enlaces, sin embargo, si la imagen está compactada, mostrar sólo uno
                if (!Cargando && !Global.Bloqueado)
                {
                    // Headlines are drawn only when not loading and not blocked. Extended or
                    // extending draws every non-empty link; compact draws only the first child.
                    // Each is placed at panel origin + link location, shifted 2 px right.
                    if (Extendido || Extendiendo)
                    {
                        foreach (LinkBox lnk in panel.Controls)
                        {
                            if (lnk.Text != "")
                            {
                                using (Graphics g = Graphics.FromImage(bmp))
                                using (SolidBrush pincel = new SolidBrush(TextColor))
                                {
                                    g.DrawString(lnk.Text, lnk.Font, pincel, (lnk.Location.X + panel.Location.X + 2), (lnk.Location.Y + panel.Location.Y));
                                }
                            }
                        }
                    }
                    else
                    {
                        // The count check keeps an empty feed from drawing anything. The cast
                        // assumes every child is a LinkBox, as Actualiza adds.
                        if (panel.Controls != null && panel.Controls.Count > 0)
                        {
                            LinkBox lnk = (LinkBox)panel.Controls[0];
                            using (Graphics g = Graphics.FromImage(bmp))
                            using (SolidBrush pincel = new SolidBrush(TextColor))
                            {
                                g.DrawString(lnk.Text, lnk.Font, pincel, (lnk.Location.X + panel.Location.X + 2), (lnk.Location.Y + panel.Location.Y));
                            }
                        }
                    }

                }

                //Este bloque de instrucciones se encarga de dibujar un icono de carga en la imagen que sirve como "Background"
                if (Cargando)
                {
                    // The large gear is used only when fully extended; while growing or compact,
                    // the small one is used.
                    if (Extendido)
                    {
                        bmp = nuevo.PonImagen(bmp, engraGrande[engranajeNum], EngraGrandeX1, EngraGrandeY1);
                    }
                    else
                    {
                        bmp = nuevo.PonImagen(bmp, engraChico[engranajeNum], EngraChicoX1, EngraChicoY1);
                    }

                }

                // When extended and blocked, the extender rectangle is zeroed after the background
                // is set, so the widget cannot be collapsed, and the blocked notice is drawn at
                // (46,110).
                this.beonWidget_CambiarFondo(bmp);

                if (Extendido && Global.Bloqueado)
                {
                    ExtenderX1 = 0;
                    ExtenderX2 = 0;
                    ExtenderY1 = 0;
                    ExtenderY2 = 0;

                    beonWidget_DrawImage(CartelBloqueado, 46, 110);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error=" + e.Message);
            }
        }

        //Metodo auxiliar para animaciones
        //Pre: el evento CronoAnimacion_Tick fue lanzado
        //Post: modifica el estado de la imagen a extendida o compacta
        private void CronoAnimacion_Tick(object sender, EventArgs e)
        {
            // The timer stops on every tick and is restarted only while steps remain, so each tick
            // does exactly one step. For example, with a start of 145 and a full height of 265,
            // the height grows 160, 175, ... 250 and then snaps to 265, because 250 is not below
            // 265-15.
            CronoAnimacion.Stop();
            //miramos si el estado va de compacta a extendida
            if (!Extendido)
            {
                if (Lienzo.Height < auxFondo.Height - VelocidadAnimacion)
                {
                    Extendiendo = true;
                    Lienzo.Height += VelocidadAnimacion;
                    //Corregimos la posicion si suponemos que va a salirse de la pantalla
                    Point pt = Location;
                    // If the full-height image would pass the bottom of the primary screen, the
                    // widget moves up so its bottom ends 20 px above it.
                    if ((pt.Y + auxFondo.Height) > Screen.PrimaryScreen.Bounds.Height)
                    {
                        Location = new Point(Location.X, Screen.PrimaryScreen.Bounds.Height - auxFondo.Height - 20);
                    }
                    this.DibujaBase();
                    CronoAnimacion.Start();
                }
                else
                {
                    CronoAnimacion.Stop();
                    Extendiendo = false;
                    Extendido = true;
                    Lienzo.Height = auxFondo.Height;
                    // ClientSize changes only on completion; during growth only the drawn bitmap
                    // changes.
                    ClientSize = Lienzo.Size;
                    this.DibujaBase();

                    // The extender hit area moves to the button's spot on the extended image; the
                    // collapse branch restores the compact spot.
                    ExtenderX1 = 236;
                    ExtenderX2 = 254;
                    ExtenderY1 = 241;
                    ExtenderY2 = 256;
                }
            } else //en caso de que sea de extendida a compacta
            {
                // Collapsing mirrors expanding: shrink by 15 while more than 15 above
                // AlturaInicial, then snap to it.
                if (Lienzo.Height > AlturaInicial + VelocidadAnimacion)
                {
                    Lienzo.Height -= VelocidadAnimacion;
                    this.DibujaBase();
                    CronoAnimacion.Start();
                }
                else
                {
                    CronoAnimacion.Stop();
                    Extendido = false;
                    Lienzo.Height = AlturaInicial;
                    // The compact background is set directly, then DibujaBase redraws it with the
                    // tab and the text.
                    beonWidget_CambiarFondo(auxFondoCompacto);

                    ExtenderX1 = 240;
                    ExtenderX2 = 255;
                    ExtenderY1 = 88;
                    ExtenderY2 = 100;
                    this.DibujaBase();
                }
            }
        }

        //Metodo auxiliar para comprobar el puntero del cursor
        private void cronoExtender_Tick(object sender, EventArgs e)
        {
            // The pointer must be strictly inside the widget bounds to keep the tab and re-arm the
            // poll. Otherwise the tab is hidden once and polling stops until the next mouse move
            // restarts it.
            cronoExtender.Stop();
            Point p = Cursor.Position;
            if (p.X > Left && Cursor.Position.X < (Left + Width) && p.Y > Top && Cursor.Position.Y < (Top + Height))
            {
                MostrarTab = true;
                cronoExtender.Start();
            }
            else
            {
                if (MostrarTab)
                {
                    MostrarTab = false;
                    this.DibujaBase();
                    //Forzamos borrado de los restos para quitar la imagen de la
                    //pestaña oculta
                    GC.Collect();
                }
            }
        }

        //Metodo auxiliar para las opciones del feed RSS dentro del propio sistema
        private void cronoSistema_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from ticking again while BeginActualizarRss waits on
            // its blocking permission request; restarting afterwards makes the interval count from
            // this refresh.
            cronoSistema.Stop();
            BeginActualizarRss();
            cronoSistema.Start();
        }

        //Metodo auxiliar para pintar los bucles de carga
        private void cronoCargando_Tick(object sender, EventArgs e)
        {
            cronoCargando.Stop();
            // Wraps 5 back to 0. The redraw comes before the Cargando check, so the tick after a
            // download finishes draws the final status or headlines and then stops.
            engranajeNum = (engranajeNum + 1) % 6;
            this.DibujaBase();
            if (Cargando)
            {
                cronoCargando.Start();
            }
        }

        //Metodo auxiliar para descargar el RSS
        public void BeginActualizarRss()
        {
            // If allowed: set the loading text, start the gear, drop the old links, redraw and
            // start a worker thread. If refused: mark Global.Bloqueado, disable the buttons and
            // start CronoAnimacion, which extends a compact widget so DibujaBase can show
            // CartelBloqueado.
            if (Permitir())
            {

                //texto descargando
                if (Start.idioma == "es")
                {
                    StatusMessage = @"Obteniendo rss ";
                }
                else
                {
                    StatusMessage = @"Loading rss ";
                }

                this.Cargando = true;
                this.cronoCargando.Start();

                //Se limpian los controles del panel
                LiberarEnlaces();
                // Controls are disposed before Clear, because once cleared they are no longer
                // reachable from the panel.
                panel.Controls.Clear();
                this.DibujaBase();

                //en caso de poder actualizar el rss
                ThreadRss = new Thread(this.ActualizarRss);
                // A new thread is created for each refresh and the ThreadRss field always points
                // at the latest one.
                ThreadRss.Name = "Descarga feed RSS";
                ThreadRss.Start();
            }
            else
            {
                //texto bloqueado
                if (Start.idioma == "es")
                {
                    StatusMessage = @"RSS bloqueado";
                }
                else
                {
                    StatusMessage = @"RSS locked";
                }

                Global.Bloqueado = true;
                DeshabilitarBotones();
                CronoAnimacion.Start();
            }
        }

        //Metodo auxiliar para los botones de opciones
        private void DeshabilitarBotones()
        {
            // Zeroing makes the strict hit tests fail, which disables reload, credits and
            // extend/collapse; the close rectangle is left untouched.
            botCargarX1 = 0;
            botCargarX2 = 0;
            botCargarY1 = 0;
            botCargarY2 = 0;
            botCredX1 = 0;
            botCredX2 = 0;
            botCredY1 = 0;
            botCredY2 = 0;
            ExtenderX1 = 0;
            ExtenderX2 = 0;
            ExtenderY1 = 0;
            ExtenderY2 = 0;
        }

        //Metodos auxiliares para la conexion y la obtencion del feed RSS
        private bool Permitir()
        {
            // The request appends one random character plus encryptString of that character and
            // Global.Lic to Global.bloqueoURL. The reply's first two characters are a prefix; the
            // rest must equal encryptString(prefix + "permitido") for true. Any exception returns
            // true, including a reply shorter than two characters failing Substring. Only a reply
            // that parses but does not match returns false.
            var bRes = false;
            try
            {
                var ourUtil = new Util();
                var autor = Global.Lic;

                var pre = ourUtil.RandomString(1, true);
                var enc = ourUtil.encryptString(pre + autor);

                autor = pre + enc;
                var petición = (HttpWebRequest)WebRequest.Create(Global.bloqueoURL + autor);
                // GetResponse throws WebException for connection failures and error status codes,
                // so those also end in the catch and return true.
                var resp = (HttpWebResponse)petición.GetResponse();
                var respuesta = resp.GetResponseStream();
                var codigo = Encoding.UTF8;
                var tipoRespuesta = new StreamReader(respuesta, codigo);
                var a = tipoRespuesta.ReadToEnd().Trim();

                var pre2 = a.Substring(0, 2);
                var sValorLicencia = a.Substring(2, a.Length - 2);

                var sValorEsperado = ourUtil.encryptString(pre2 + "permitido");

                ourUtil.encryptString(pre2 + "nopermitido");

                if (sValorLicencia == sValorEsperado)
                {
                    bRes = true;
                }

                //Cerramos los Streams
                respuesta.Close();
                // The streams and the response are closed only when no exception occurred before
                // this point.
                tipoRespuesta.Close();
                //Cerramos el objeto respuesta
                resp.Close();
            }
            catch
            {
                bRes = true;
            }

            return bRes;
        }
        /// <summary>
        /// Runs on the worker thread. On a read failure it sets an error message and clears
        /// Cargando; LastUpdate stays unchanged and the panel stays empty, since BeginActualizarRss
        /// cleared it. The next gear tick redraws the message.
        /// </summary>
        public void ActualizarRss()
        {
            //Carga del feed (RSS)
            //En caso de que el RSS falle la conexión, atrapa una excepción sin mostrarla
            RssFeed f;
            try
            {
                f = Rss.RssFeed.Read(Global.feedUrl);
            }
            catch
            {
                if (Start.idioma == "es")
                {
                    StatusMessage = "Error en la conexión";
                }
                else
                {
                    StatusMessage = "Connection error";
                }
                //el engranaje se detiene en el siguiente tick
                this.Cargando = false;
                return;
            }

            //sin canales o sin noticias, la carga termina sin ellas
            if (f == null || f.Channels == null || f.Channels.Count == 0)
            {
                this.StatusMessage = "";
                this.Cargando = false;
                return;
            }

            // Only the first channel is used.
            RssChannel channel = f.Channels[0];

            //si el canal no es null y tiene texto, mostramos en el control.
            if (channel.Items.Count > 0)
            {
                //mostramos los datos
                this.LastUpdate = DateTime.Now;
                // State is cleared before Actualiza so its final DibujaBase shows headlines and
                // the new time instead of the gear.
                this.StatusMessage = "";
                this.Cargando = false;
                // Se añaden los controles al panel y se envían a la cola de ejecución
                Actualiza(channel);
            }
            else
            {
                this.StatusMessage = "";
                this.Cargando = false;
            }
        }
        //Metodos auxiliares para acceder a los datos del RSS, crear los fontControls y meterlos en el panal
        public delegate void DelegateChannel(RssChannel channel);
        public delegate void DelegateVoid();
        /// <summary>
        /// Called from the worker thread, it re-invokes itself on the UI thread with Invoke, which
        /// waits until that run finishes, and returns. The UI-thread run rebuilds the links.
        /// </summary>
        private void Actualiza(RssChannel channel)
        {
            if (this.InvokeRequired)
            {
                DelegateChannel d = Actualiza;
                Invoke(d, new object[] { channel });
                return;
            }

            //limpiamos la cola
            LiberarEnlaces();
            panel.Controls.Clear();

            var iCount = 0;
            //para cada item del feed, mostramos sus datos
            foreach (RssItem item in channel.Items)
            {
                // The post-increment lets items 0..9 through; later items are skipped but the loop
                // still walks the whole channel. With 16-px rows stacked by AddControl, ten rows
                // end at Y=160, inside the 164-px panel.
                if (iCount++ >= 10)
                {
                    continue;
                }

                // Created invisible: the text is only painted by DibujaBase, and clicks are
                // resolved by PointInControl. Each link gets its own Font, which LiberarEnlaces
                // disposes.
                var lnk = new LinkBox
                {
                    Location = new Point(0, 0),
                    Width = panel.Width,
                    Height = 16,
                    Font = new Font("Arial", 11, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Pixel),
                    ForeColor = TextColor,
                    Text = item.Title.Replace("\t", " ").Replace("\n", "").Replace("\r", "").Trim(),
                    Url = item.Link.ToString(),
                    Visible = false
                };

                panel.AddControl(lnk);
            }

            DibujaBase();
        }

        //Libera los enlaces del panel y sus fuentes antes de quitarlos
        private void LiberarEnlaces()
        {
            // Walks backwards because disposing a child control removes it from its parent's
            // collection, which shifts later indices. The Font is disposed separately because each
            // link owns one.
            for (int i = panel.Controls.Count - 1; i >= 0; i--)
            {
                Control enlace = panel.Controls[i];
                enlace.Dispose();
                enlace.Font.Dispose();
            }
        }

        //Metodo auxiliar para obtener el RSS (lanza la descarga del feed RSS)
        private void MostrarRSS()
        {
            // Reload button action.
            BeginActualizarRss();
        }

        //Metodo para comprobar el apuntador del ratón
        private bool PointInControl(Point p, LinkBox c, Control container)
        {
            // Blocked widgets report no hit. The screen point is made widget-relative through
            // Location and tested against panel origin + link location. The width is TextSizePx
            // and the height is ClientRectangle.Height, edges inclusive. For example, the second
            // link starts at widget Y=60+16=76.
            if (Global.Bloqueado)
            {
                return false;
            }

            {
                //posición del mouse relativa al widget
                var x = p.X - Location.X;
                var y = p.Y - Location.Y;

                //comprobacion de LinkBox
                return x >= container.Location.X + c.Location.X &&
                       y >= container.Location.Y + c.Location.Y &&
                       x <= container.Location.X + c.Location.X + c.TextSizePx() &&
                       y <= container.Location.Y + c.Location.Y + c.ClientRectangle.Height;
            }
        }

        #region Codigo generado por el Diseñador de Windows Forms

        /// <summary>
        /// Designer setup; the constructor replaces BackgroundImage with the compact clone right
        /// after this.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(Lanzador));
            SuspendLayout();
            //
            // Lanzador
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;

            BackgroundImage = ((Image)resources.GetObject("$this.BackgroundImage"));
            ClientSize = new Size(267, 145);
            Name = "Lanzador";
            Text = "Perita";

            ResumeLayout(false);
        }

        #endregion

        //Método auxiliar que se encarga de proveer los eventos del ratón
        private void Lanzador_beonWidget_MouseEvent(Message m)
        {
            //Muestra las noticias cuando se extiende la imagen
            if (m.Msg == 0xA1)
            {
                //Si el tamaño es compacto
                if (!Extendido)
                {
                    //logito
                    if (Cursor.Position.X - Left > LogitoX1 && Cursor.Position.X - Left < LogitoX2 && Cursor.Position.Y - Top > LogitoY1 && Cursor.Position.Y - Top < LogitoY2)
                    {
                        // The logo opens Global.logoURL, and the return skips every later check.
                        // Priority order is logo, extender, tab buttons, then links.
                        Process.Start("xdg-open", Global.logoURL);
                        return;
                    }
                } //En caso de que sea extendida
                else
                {
                    //logito
                    if (Cursor.Position.X - Left > LogitoExtX1 && Cursor.Position.X - Left < LogitoExtX2 && Cursor.Position.Y - Top > LogitoExtY1 && Cursor.Position.Y - Top < LogitoExtY2)
                    {
                        Process.Start("xdg-open", Global.logoURL);
                        return;
                    }
                }

                //Detector de botón para animación extender/cerrar
                if (Cursor.Position.X - Left > ExtenderX1 && Cursor.Position.X - Left < ExtenderX2 && Cursor.Position.Y - Top > ExtenderY1 && Cursor.Position.Y - Top < ExtenderY2)
                {
                    // CronoAnimacion reads Extendido on its first tick, so the same button extends
                    // or collapses.
                    CronoAnimacion.Start();
                    DibujaBase();
                    return;
                }

                //Si la pestaña está extendida
                if (MostrarTab)
                {
                    //boton cerrar
                    if (Cursor.Position.X - Left > botCerrarX1 && Cursor.Position.X - Left < botCerrarX2 && Cursor.Position.Y - Top > botCerrarY1 && Cursor.Position.Y - Top < botCerrarY2)
                    {
                        //cerrar
                        Cerrar();
                        // Cerrar is inherited from beonWidget.
                        return;
                    }

                    //boton actualizar
                    if (Cursor.Position.X - Left > botCargarX1 && Cursor.Position.X - Left < botCargarX2 && Cursor.Position.Y - Top > botCargarY1 && Cursor.Position.Y - Top < botCargarY2)
                    {
                        //actualizar
                        MostrarRSS();
                        // Reload is only reachable while the tab is shown and the rectangle has
                        // not been zeroed by DeshabilitarBotones.
                        return;
                    }

                    //boton creditos
                    if (Cursor.Position.X - Left > botCredX1 && Cursor.Position.X - Left < botCredX2 && Cursor.Position.Y - Top > botCredY1 && Cursor.Position.Y - Top < botCredY2)
                    {
                        //abrir la pantalla de créditos
                        Start.VerCreditos(Global.NombreAplicacion, Global.Version, Global.Descripcion);

                        // The credits screen receives the name, version and description stored in
                        // Global.
                        return;
                    }
                }
                //Detección del cursor sobre los enlaces activos para ir a las noticias
                foreach (LinkBox lnk in panel.Controls)
                {
                    // Extended: any link under the pointer opens. Compact: only the first child
                    // can, matching what DibujaBase paints. There is no break, so every matching
                    // link is launched.
                    if (Extendido)
                    {
                        if (this.PointInControl(Cursor.Position, lnk, panel))
                        {
                            lnk.LaunchUrl();
                        }
                    } else if (lnk == panel.Controls[0])
                    {
                        if (this.PointInControl(Cursor.Position, lnk, panel))
                        {
                            lnk.LaunchUrl();
                        }
                    }
                }
            }


            //Detección de puntero sobre el texto o la imagen
            if (m.Msg == 0xA0)
            {
                //si la tab no se muestra, que se muestre
                if (MostrarTab == false)
                {
                    // Moving over the widget shows the tab at once; cronoExtender later hides it
                    // when the pointer leaves.
                    MostrarTab = true;
                    this.DibujaBase();
                }


                //le decimos que cuando se quite la tab compruebe si queremos ocultarla
                if (cronoExtender != null && !cronoExtender.Enabled)
                {
                    cronoExtender.Start();
                }

                //Si la imagen no está extendida
                if (!Extendido)
                {
                    //Logito
                    if (Cursor.Position.X - Left > LogitoX1 && Cursor.Position.X - Left < LogitoX2 && Cursor.Position.Y - Top > LogitoY1 && Cursor.Position.Y - Top < LogitoY2)
                    {
                        // The return leaves the hand cursor and skips the remaining checks.
                        Cursor = Cursors.Hand;
                        return;
                    }
                } //Si la imagen está extendida
                else
                {
                    if (Cursor.Position.X - Left > LogitoExtX1 && Cursor.Position.X - Left < LogitoExtX2 && Cursor.Position.Y - Top > LogitoExtY1 && Cursor.Position.Y - Top < LogitoExtY2)
                    {
                        Cursor = Cursors.Hand;
                        return;
                    }
                }


                //Detección de puntero sobre el botón para animación extender/cerrar
                if (Cursor.Position.X - Left > ExtenderX1 && Cursor.Position.X - Left < ExtenderX2 && Cursor.Position.Y - Top > ExtenderY1 && Cursor.Position.Y - Top < ExtenderY2)
                {
                    // No return here, so the later checks run and may also set the hand cursor.
                    Cursor = Cursors.Hand;
                }

                //Si la pestaña está extendida
                if (MostrarTab)
                {
                    //boton cerrar
                    if (Cursor.Position.X - Left > botCerrarX1 && Cursor.Position.X - Left < botCerrarX2 && Cursor.Position.Y - Top > botCerrarY1 && Cursor.Position.Y - Top < botCerrarY2)
                    {
                        Cursor = Cursors.Hand;
                    }

                    //boton actualizar
                    if (Cursor.Position.X - Left > botCargarX1 && Cursor.Position.X - Left < botCargarX2 && Cursor.Position.Y - Top > botCargarY1 && Cursor.Position.Y - Top < botCargarY2)
                    {
                        Cursor = Cursors.Hand;
                    }

                    //boton creditos
                    if (Cursor.Position.X - Left > botCredX1 && Cursor.Position.X - Left < botCredX2 && Cursor.Position.Y - Top > botCredY1 && Cursor.Position.Y - Top < botCredY2)
                    {
                        Cursor = Cursors.Hand;
                    }
                }

                //Detección de puntero sobre los enlaces activos
                foreach (LinkBox lnk in panel.Controls)
                {
                    if (Extendido)
                    {
                        if (this.PointInControl(Cursor.Position, lnk, panel))
                        {
                            // Uses the same extended/compact rule as the click branch.
                            Cursor = Cursors.Hand;
                        }
                    }
                    else
                    {
                        if (lnk == panel.Controls[0])
                        {
                            if (this.PointInControl(Cursor.Position, lnk, panel))
                            {
                                Cursor = Cursors.Hand;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
