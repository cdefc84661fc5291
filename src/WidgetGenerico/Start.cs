/*
 * Starts one widget process and manages its lifetime with a hidden, invisible launcher form. Main
 * only opens the form when the first argument is "BLOADER=n" or "BPANEL=n", and it keeps n as the
 * instance number. Start_Load does several things in order: it opens the "CanalCom" CopyData
 * channel, registers the instance if needed, and restores or centres the position. It then shows
 * the Lanzador widget and announces the start. Incoming "COMMAND|exe*instance" messages can close,
 * hide or raise the widget, and moves are written under the registry key "BeonWidgets-3.0". The
 * static fields hold the state that all the static message helpers share, so those helpers work
 * only after Start_Load has set copyData.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using Common;
namespace WidgetGenerico
{
	public class Start : System.Windows.Forms.Form
	{
		/// <summary>
		/// The visible widget form, created in Start_Load, is static so that the message handler
		/// and static helpers can reach it.
		/// </summary>
		public static Lanzador startLanzador;
		/// <summary>
		/// Assigned in Start_Load, and every Mensaje*, PonerAlias, RefreshMenu and VerCreditos call
		/// sends through its "CanalCom" channel.
		/// </summary>
		static CopyData copyData;		

		/// <summary>
		/// Set by Main only for the "BPANEL" prefix, and it makes Start_Load register the instance
		/// in the registry when it is missing.
		/// </summary>
		static  bool inicioDesdePanel;
		/// <summary>
		/// Parsed from the text after '=' in the argument, and replaced by the registry-assigned
		/// number when Start_Load registers a new instance.
		/// </summary>
		public static int instancia;
		public static string nombreExe;

		/// <summary>
		/// The registry "Lang" value, or "es" when that value is empty.
		/// </summary>
		public static string idioma;

		private WidLocation objLocation;
		
		/// <summary>
		/// Changes the alias only for an instance already in the registry, and otherwise does
		/// nothing.
		/// </summary>
		public static void DarNombre(string exeWidget, int instancia, string nombre) {
			RegWidget regWidget = new RegWidget();
			if (regWidget.InstanciaExiste(exeWidget, instancia)) {
				regWidget.Load(exeWidget, instancia);
				regWidget.Alias = nombre;
				regWidget.Save();
			}
		}

		/// <summary>
		/// Writes a widget's position to Software\BeonWidgets-3.0\&lt;exe&gt;\instancia-&lt;n&gt;
		/// under LocalMachine, as string values "X" and "y".
		/// </summary>
		public class WidLocation
		{	
			private Lanzador miWidget;
			private Microsoft.Win32.RegistryKey miKey;
			private bool habilitado= true;
			private String nombreExe="";
			/// <summary>
			/// The exe name is copied from the widget only when the BeonWidgets-3.0 key exists, and
			/// otherwise it stays empty.
			/// </summary>
			public WidLocation(Lanzador miWidget)
			{
				this.miWidget= miWidget;
				miKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software",true);
				if (this.BeonExiste())
				{
					this.nombreExe= this.miWidget.nombreExe;
					if (this.AplicacionExiste(this.nombreExe))
					{
						this.habilitado= true;
					}
				}
			}
			/// <summary>
			/// Each key level is opened only if its parent opened, and no key is ever created, so a
			/// missing level means nothing is written. Keys are closed from innermost to outermost.
			/// </summary>
			public void Save(int posX, int posY)
			{
				if (!this.habilitado)
					return;
				Microsoft.Win32.RegistryKey beonKey;
				Microsoft.Win32.RegistryKey exeKey;
				Microsoft.Win32.RegistryKey intKey;
				beonKey = this.miKey.OpenSubKey("BeonWidgets-3.0", true);
				if (beonKey != null)
				{
					exeKey= beonKey.OpenSubKey(nombreExe, true);
					if (exeKey != null)
					{
						intKey= exeKey.OpenSubKey("instancia-"+ Convert.ToString(miWidget.instancia),true);
						if (intKey != null)
						{
							intKey.SetValue("X", posX.ToString());
							intKey.SetValue("y", posY.ToString());
							intKey.Close();
						}
						exeKey.Close();
					}
					beonKey.Close();
				}
			}
			/// <summary>
			/// Follows the same key path as Save, but takes the exe name and instance from Start's
			/// static fields instead of a Lanzador, and opens and closes its own Software key.
			/// </summary>
			public static void SaveLocation(int posX, int posY)
			{
				Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true);
				Microsoft.Win32.RegistryKey beonKey=rKey.OpenSubKey("BeonWidgets-3.0",true);
				if (beonKey != null)
				{
					Microsoft.Win32.RegistryKey exeKey=beonKey.OpenSubKey(Start.nombreExe, true);
					if (exeKey != null)
					{
						Microsoft.Win32.RegistryKey intKey=exeKey.OpenSubKey("instancia-" + Convert.ToString(Start.instancia), true);
						if (intKey != null)
						{
							intKey.SetValue("X", posX.ToString());
							intKey.SetValue("y", posY.ToString());
							intKey.Close();
						}
						exeKey.Close();
					}
					beonKey.Close();
				}
				rKey.Close();
			} 
			public bool BeonExiste ()
			{
				//Si no existe el registro BeonWidget entonces No existe.
				Microsoft.Win32.RegistryKey beonKey = null;
				beonKey = miKey.OpenSubKey("BeonWidgets-3.0");
				return (beonKey != null);
			}
			/// <summary>
			/// Splits the assembly path on backslash only, and returns the text after the last one.
			/// </summary>
			private String miNombreExe()
			{
				string str=System.Reflection.Assembly.GetExecutingAssembly().Location;
				string[] resultPaths = str.Split('\\');
				return resultPaths[resultPaths.Length - 1];
			}
			public bool AplicacionExiste (String nombreExe)
			{
				//Si no existe el registro BeonWidget entonces No existe.
				Microsoft.Win32.RegistryKey exekey = null;
				Microsoft.Win32.RegistryKey beonKey = miKey.OpenSubKey("BeonWidgets-3.0");
				exekey = beonKey.OpenSubKey(nombreExe);
				return (exekey != null);
			}

		}

		/// <summary>
		/// Holds P/Invoke declarations for layered-window drawing, device contexts, window styles
		/// and sound playback.
		/// </summary>
		public class Win32
		{
			public struct Size
			{
				public int cx;
				public int cy;
				public Size(int cx, int cy)
				{
					this.cx = cx;
					this.cy = cy;
				}
			}

			public struct Point
			{
				public int x;
				public int y;

				public Point(int x, int y)
				{
					this.x = x;
					this.y = y;
				}
			}

			/// <summary>
			/// Pack=1 keeps the four bytes contiguous in blue, green, red, alpha order, which is
			/// the memory order of a 32-bit pixel.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
			private struct ARGB
			{
				public byte Blue;
				public byte Green;
				public byte Red;
				public byte Alpha;
			}

			/// <summary>
			/// Mirrors the Win32 BLENDFUNCTION layout passed to UpdateLayeredWindow, where BlendOp
			/// takes AC_SRC_OVER and AlphaFormat takes AC_SRC_ALPHA.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
			public struct BLENDFUNCTION
			{
				public byte BlendOp;
				public byte BlendFlags;
				public byte SourceConstantAlpha;
				public byte AlphaFormat;
			}

			public enum Bool
			{
				False = 0,
				True
			};
			/// <summary>
			/// Flag values for the dwFlags argument of UpdateLayeredWindow.
			/// </summary>
			public const Int32 ULW_COLORKEY = 0x00000001;
			public const Int32 ULW_ALPHA = 0x00000002;
			public const Int32 ULW_OPAQUE = 0x00000004;

			public const byte AC_SRC_OVER = 0x00;
			public const byte AC_SRC_ALPHA = 0x01;

			[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern Bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, Int32 crKey, ref BLENDFUNCTION pblend, Int32 dwFlags);


			[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr GetDC(IntPtr hWnd);

			[DllImport("user32.dll", ExactSpelling = true)]
			public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern Bool DeleteDC(IntPtr hdc);

			[DllImport("gdi32.dll", ExactSpelling = true)]
			public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

			[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern Bool DeleteObject(IntPtr hObject);


			[DllImport("user32.dll")]
			public static extern bool SetForegroundWindow(IntPtr hWnd);

			[DllImport("user32.dll")]
			private static extern bool MessageBeep(int type);

			[DllImport("user32.dll")]
			public static extern int SetWindowLong(IntPtr window, int index, int value);

			[DllImport("user32.dll")]
			public static extern int GetWindowLong(IntPtr window, int index);

			/// <summary>
			/// Index -20 selects the extended window style, and WS_EX_TOOLWINDOW keeps a window off
			/// the taskbar.
			/// </summary>
			public const int GWL_EXSTYLE = -20;
			public const int WS_EX_TOOLWINDOW = 0x00000080;
			public const int WS_EX_APPWINDOW = 0x00040000;

			[System.Runtime.InteropServices.DllImport("winmm.dll")]
			public static extern int sndPlaySound(String lpszSoundName, int uFlags);
		}


		/// <summary>
		/// Places the form 300 pixels past the bottom-right corner of the primary screen at zero
		/// opacity, so it never appears. For example, a 1920x1080 screen puts it at (2220, 1380).
		/// </summary>
		public Start()
		{
			Point ubicacion;
			ubicacion = new Point();
			ubicacion.X = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + 300;
			ubicacion.Y = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height + 300;

			//Evitando parpadeo
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Location = ubicacion;

			this.Load += new EventHandler(Start_Load);

			nombreExe = miNombreExe();
			InitializeComponent();//No se deberá editar....

		}

		/// <summary>
		/// The part before '=' must equal "BLOADER" or "BPANEL" exactly, or the process ends
		/// without a window. "BPANEL=3" sets inicioDesdePanel and instancia 3, while "BLOADER=2"
		/// sets only instancia. A missing or non-numeric value after '=' throws.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			String mensaje = "";
			if (args.Length > 0)
			{
				mensaje = args[0].Trim();
				if (mensaje.StartsWith("BLOADER") || mensaje.StartsWith("BPANEL"))
				{
					string[] partes = mensaje.Split('=');

					if ((partes[0] == "BLOADER") || (partes[0] == "BPANEL"))
					{
						if (partes[0] == "BPANEL")
						{
							Start.inicioDesdePanel=true;
						}
						Start.instancia = Convert.ToInt32(partes[1]);
						if (partes[0] == "PANEL")
						{
							Start.inicioDesdePanel=true;
						}

						// Registered before Run, so every exit path, including Cerrar and received
						// commands, sends the MECIERRO message.
						Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
						Application.Run(new Start());

					}
				}
			}
		}

		/// <summary>
		/// ORs WS_EX_TOOLWINDOW into the existing extended style so that the other style bits are
		/// kept.
		/// </summary>
		private void OcultarTaskList()
		{
			this.ShowInTaskbar = false; 

			Int32 currentStyle = Win32.GetWindowLong(this.Handle, Win32.GWL_EXSTYLE);
			Win32.SetWindowLong(this.Handle, Win32.GWL_EXSTYLE, currentStyle | Win32.WS_EX_TOOLWINDOW);
		}


		/// <summary>
		/// CopyData is attached to this form's handle before any message is sent. When a panel
		/// start registers a new instance, instancia takes the registry's number, so every later
		/// Load and message uses it.
		/// </summary>
		void Start_Load(object sender, EventArgs e)
		{
			//Oculta el Form.
			OcultarTaskList();
			Hide();

			//Mis CopyData
			copyData = new CopyData();
			copyData.AssignHandle(this.Handle);
			copyData.Channels.Add("CanalCom");
			copyData.DataReceived += new DataReceivedEventHandler(copyData_DataReceived);

			bool nueva = false;
			if (inicioDesdePanel)
			{
                // Si no existe aún, entonces dar de alta.
                RegWidget regWidget = new RegWidget();
				if (!regWidget.InstanciaExiste(miNombreExe(), instancia))
				{
					regWidget.Nombre = miNombreExe();
					regWidget.Oculta = false;
					regWidget.Save();
					instancia = regWidget.Instancia;
					nueva = true;
					
				}
			}
			/* Implementando multicultura! */
			idioma = RegWidget.BeonGetSubKey("Lang");
			if (idioma == "")
				idioma = "es";

			startLanzador = new Lanzador(nombreExe, instancia, idioma);

			/* aqui debemos obtener la ultima posicion del widget si existe, sino hay que poner la posicion inicial */
			/* obtengo el registro beonWidget*/
			Point ptoInicio = PosicionInicio();
			if ((ptoInicio.X == -1) && (ptoInicio.Y == -1))
			{
				ptoInicio = PuntoInicialWidget((Bitmap)startLanzador.BackgroundImage);
			}

			// Rewrites the entry with Oculta cleared and the chosen position, so an instance
			// hidden earlier is marked visible again.
			RegWidget rgw = new RegWidget();
			rgw.Load(miNombreExe(), instancia);//Carga datos de widget existente  (en caso de que si exista lo inicia.)
			rgw.Oculta = false; // Corrige el valor de "oculta"...	
			rgw.X = ptoInicio.X;
			rgw.Y = ptoInicio.Y;
			rgw.Save();

			// Built after the Lanzador because it reads the exe name from it; the two handlers
			// then persist moves and handle closing.
			objLocation = new WidLocation(startLanzador);
			startLanzador.beonWidget_BeforeClose += startLanzador_beonWidget_BeforeClose;
		    startLanzador.beonWidget_AfterMoveLocation += startLanzador_beonWidget_AfterMoveLocation;

			startLanzador.StartPosition = FormStartPosition.Manual;
            startLanzador.Location = ptoInicio; //En donde estaba este widget anteriormente.
			// A newly registered instance announces ADDINSTANCIA, and an existing one announces
			// INICIADO, before the widget is shown.
			if (!nueva)
			{
				MensajeIniciado();
			}
			else
			{
				MensajeNuevaInstancia();
			}
			startLanzador.Show();   
			startLanzador.beonWidget_HideFromTaskList();	
		}

        private void startLanzador_beonWidget_BeforeClose()
        {
            // Closing the widget marks it hidden in the registry and exits the application.
            Cerrar();
        }

		/* aqui la nueva misión de grabar la posición de un widget */
        void startLanzador_beonWidget_AfterMoveLocation(int stopX, int stopY)
        {
            // Called when a move ends, and writes only if the instance key already exists.
            objLocation.Save(stopX, stopY);
        }



		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(120, 62);
			this.Name = "Start";
		}

		static void Application_ApplicationExit(object sender, EventArgs e)
		{
			MensajeCierre();
		}

		public static void SaveLocation(int posX, int posY)
		{
			WidLocation.SaveLocation(posX, posY);
		}

         /// <summary>
         /// Applies the same tool-window style as OcultarTaskList to any form, reading the current
         /// extended style before ORing in the bit.
         /// </summary>
         public static void HideFromTaskList(Form widget)
        {
			widget.ShowInTaskbar = false;
			
			Int32 currentStyle = Start.Win32.GetWindowLong(widget.Handle, Win32.GWL_EXSTYLE);
			Start.Win32.SetWindowLong(widget.Handle, Win32.GWL_EXSTYLE, currentStyle | Win32.WS_EX_TOOLWINDOW);

			//Quitando barra de taskbar...
			widget.ShowInTaskbar = false;
			currentStyle = Start.Win32.GetWindowLong(widget.Handle, Win32.GWL_EXSTYLE);
			Win32.SetWindowLong(widget.Handle, Win32.GWL_EXSTYLE, currentStyle | Start.Win32.WS_EX_TOOLWINDOW);
        }


		#region mis metodos
		private static void MensajeIniciado()
		{
			String nombreExe = miNombreExe();
			// Messages take the form "COMMAND|exe*instance", for example "INICIADO|Reloj.exe*2",
			// and are stamped with the current time.
			DataClass dtc = new DataClass("INICIADO|" + nombreExe + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dtc);
		}
		private static void MensajeNuevaInstancia()
		{
			String nombreExe = miNombreExe();
			DataClass dtc = new DataClass("ADDINSTANCIA|" + nombreExe + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dtc);
		}
		private static void MensajeCierre()
		{
			string nombreExe;
			nombreExe = miNombreExe();
			DataClass dtc = new DataClass("MECIERRO" + "|" + nombreExe + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dtc);
		}
		public static void PonerAlias(String Alias)
		{
			string nombreExe;
			nombreExe = miNombreExe();

			RegWidget regWidget2 = new RegWidget();
			regWidget2.Load(nombreExe, instancia);
			regWidget2.Alias = Alias;

			regWidget2.Save();
			DataClass dtc = new DataClass("PONERALIAS|" + nombreExe + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dtc);

		}
		public static void RefreshMenu()
		{

			// Carries no exe or instance, so it is a general request to the receiver.
			DataClass dtc = new DataClass("REFRESH|Menu" , DateTime.Now);
			copyData.Channels["CanalCom"].Send(dtc);
		}

		public static void VerCreditos(string NombreAplicacion, string Version, string Descripcion)
		{
			String nombreExe = miNombreExe();
			// Adds a third field, for example "VERCREDITOS|Reloj.exe*2|Name*1.0*Desc".
			DataClass dtc = new DataClass("VERCREDITOS" + "|" + nombreExe + "*" + instancia.ToString() + "|" + NombreAplicacion + "*" + Version + "*" + Descripcion, DateTime.Now);
			copyData.Channels["CanalCom"].Send(dtc);
		}

		/// <summary>
		/// Messages are ignored when '|' is absent or at position 0, or when the second field does
		/// not start with this exe name. BEONCERRAR exits any instance of this exe. DETENER and
		/// PRIMERPLANO need both the exe and the instance to match, as in "DETENER|Reloj.exe*2".
		/// OCULTAR compares only the instance, then marks the widget hidden before exiting.
		/// </summary>
		private void copyData_DataReceived(object sender, DataReceivedEventArgs e)
		{
			DataClass RecdData = (DataClass)e.Data;
			String dato = RecdData.CommandLine;

			String miExeName = miNombreExe();
			if (dato.IndexOf("|") > 0)
			{
				String[] separa = dato.Split('|');
				if (separa[1].StartsWith(miExeName))
				{
					switch (separa[0])
					{
						case "BEONCERRAR":
							Application.Exit();
							break;
						case "DETENER":
							String[] pares = separa[1].Split('*');
							if ((pares[0] == nombreExe) && (pares[1] == instancia.ToString()))
							{
								Application.Exit();
							}

							break;
						case "OCULTAR":
							String[] parOcultar = separa[1].Split('*');
							if (parOcultar[1] == instancia.ToString())
							{
								RegWidget regWidget3 = new RegWidget();
								regWidget3.Load(miExeName, instancia);
								regWidget3.Oculta = true; // Marca la oculta!.
								regWidget3.Save();
								Application.Exit();
							}
							break;
						case "PRIMERPLANO":
							String[] pareja = separa[1].Split('*');
							if ((pareja[0] == nombreExe) && (pareja[1] == instancia.ToString()))
							{
								// Setting TopMost on and then off brings the widget to the front
								// without leaving it always on top.
								startLanzador.beonWidget_TopMost(true);
								startLanzador.beonWidget_TopMost(false);
							}
							break;
					}
				}
			}

		}

		/// <summary>
		/// Marks the instance hidden, so a later start or panel can tell it was closed, and then
		/// exits, which triggers MECIERRO.
		/// </summary>
		public static void Cerrar()
		{
			RegWidget regWidget = new RegWidget();
			//Marca para Oculta.
			string myExeName = miNombreExe();
			regWidget.Load(myExeName, instancia);
			regWidget.Oculta = true;
			regWidget.Save();
			Application.Exit();
		}

		/// <summary>
		/// Returns the last part of the assembly path. "/W/Reloj.exe" gives "Reloj.exe".
		/// </summary>
		private static String miNombreExe()
		{
			string l = System.Reflection.Assembly.GetExecutingAssembly().Location;
			String[] resultPaths = l.Split(System.IO.Path.DirectorySeparatorChar);
			return resultPaths[resultPaths.Length - 1];
		}

        #endregion
		#region Posición
		/// <summary>
		/// Returns (-1,-1) unless the registry root exists, an entry exists for this exe, and
		/// neither saved coordinate is -1.
		/// </summary>
		private static Point PosicionInicio()
		{
			// Inicia la Posición dependiendo si existe la clave en el registro.
			int x = -1;
			int y = -1;
			Point pto = new Point(x, y);
			/* Revisar si existe el registro origen!. */
			RegWidget rWidget = new RegWidget();
			if (RegWidget.BeonExiste())
			{
				String name = miNombreExe();
				if (rWidget.Existe(name))
				{
					rWidget.Load(name, instancia);
					int XW = rWidget.X;
					int YW = rWidget.Y;

					if (XW != -1 && YW != -1)
					{
						pto.X = XW;
						pto.Y = YW;
					}
				}
			}
			return pto;

		}

		// Si el widget no tiene posicion establecida aun... 
		public static Point PuntoInicialWidget(Bitmap btmFondo)
		{
			Point posicionInicio;
			posicionInicio = new Point();

			// Uses integer division to centre on the primary screen, so a 200x100 image on
			// 1920x1080 gives (860, 490).
			posicionInicio.X = Screen.PrimaryScreen.Bounds.Width / 2 - btmFondo.Width / 2;
			posicionInicio.Y = Screen.PrimaryScreen.Bounds.Height / 2 - btmFondo.Height / 2;
			return (posicionInicio);
		}
		#endregion
	}
}
