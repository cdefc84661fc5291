using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using beonLib;
using Common;

namespace WidgetRSS
{
   	public class Start : System.Windows.Forms.Form
	{
		public static Lanzador startLanzador;
		private static CopyData copyData = null;
		private static bool inicioDesdePanel = false;
		public static int instancia;
		public static string nombreExe;
		public static string idioma;
		private WidLocation objLocation;

		#region Funciones y metodos estaticos
		/// <summary>
		/// Metodo NO UTILIZADO, pensado para ponerle un nombre a la instancia del widget
		/// </summary>
		/// <param name="exeWidget">Nombre del EXE</param>
		/// <param name="instancia">Instancia</param>
		/// <param name="nombre">Nombre que queremos darle a la instancia</param>
		public static void DarNombre(string exeWidget, int instancia, string nombre)
		{
			RegWidget regWidget = new RegWidget();
			if (regWidget.InstanciaExiste(exeWidget, instancia))
			{
				regWidget.Load(exeWidget, instancia);
				regWidget.Alias = nombre; 
				regWidget.Save();
			}
		}
	                
		/// <summary>
		/// Main principal del programa
		/// Solo se activa en caso de que el widget sea ejecutado desde el cargador o desde el Panel de Control
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// The widget starts only for a first argument of the form "BLOADER=n" or "BPANEL=n",
			// where n is the instance number. Any other argument ends the process without a
			// window. A missing or non-numeric n throws.
			string arg = "";
			if(args.Length > 0)
			{
				arg = args[0].Trim();
				if (arg.StartsWith("BLOADER") || arg.StartsWith("BPANEL"))
				{
					string[] arg2 = arg.Split('=');
					if (arg2[0] == "BLOADER" || arg2[0] == "BPANEL")
					{
						if (arg2[0] == "BPANEL")
							inicioDesdePanel = true;
						instancia = Convert.ToInt32(arg2[1]);
						
						Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
						// ApplicationExit is hooked before Run, so every exit path sends the close
						// message.
						Application.Run(new Start());
					}
				}
			}
		}

		/// <summary>
		/// This form only carries the message channel. It starts fully transparent, off the taskbar
		/// and 300 pixels beyond the screen's bottom-right corner, so it never shows. The visible
		/// window is the Lanzador.
		/// </summary>
		public Start()
		{
			// Inicializa posición fuera de la pantalla
			Point puntoInicial = new Point();
			puntoInicial.X = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width + 300;
			puntoInicial.Y = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height + 300;

			Opacity = 0;
			ShowInTaskbar = false;	
			StartPosition = FormStartPosition.Manual;
			Location = puntoInicial;
			Load += new EventHandler(Start_Load);
			nombreExe = miNombreExe();
			                        	
			InitializeComponent();
			
		}

		

		/// <summary>
		/// Se ejecuta cuando el Widget está cargado
		/// </summary>
		private void Start_Load(object sender, EventArgs e)
		{
			OcultarTaskList();
			this.Hide();			

			// Preparamos mecanismo de comunicación entre widget
			copyData = new CopyData();
			copyData.AssignHandle(this.Handle);
			copyData.Channels.Add("CanalCom");
			copyData.DataReceived += new DataReceivedEventHandler(copyData_DataReceived);

			// En el caso de que esta instancia sea nueva, el widget avisa para que los Widgets
			// abiertos sepan que existe este nuevo
			bool nuevainstancia = false;
			// Only a start from the panel may register a new instance. The registry then assigns
			// the instance number, which replaces the one from the command line.
			if (inicioDesdePanel)
			{
				RegWidget regWidgetEx = new RegWidget();
				if (!regWidgetEx.InstanciaExiste(miNombreExe(), instancia))
				{
					regWidgetEx.Nombre = miNombreExe();
					regWidgetEx.Oculta = false;
					regWidgetEx.Save();
					instancia = regWidgetEx.Instancia;
					nuevainstancia = true;
				}                               
			}

			// An empty language setting falls back to "es".
			idioma = RegWidget.BeonGetSubKey("Lang");
			if (idioma == "")
				idioma = "es";
			
			// Activa apariencia del Widget, pasandole el Exe e instancia
			startLanzador = new Lanzador(nombreExe, instancia, idioma);

			// Comprueba donde debe ir el Widget
			Point loc = PosicionInicio(); 
			// (-1, -1) from PosicionInicio means no saved position, so the widget is centred.
			if (loc.X == -1 && loc.Y == -1)
			{
				loc = PuntoInicialWidget((Bitmap)startLanzador.BackgroundImage);
			}

			// Graba datos en el sistema
			RegWidget reg = new RegWidget();						
			reg.Load(miNombreExe(), instancia);
			reg.Oculta = false;
			reg.X = loc.X;
			reg.Y = loc.Y;
			// The hidden flag is cleared and the position written on every start, so a widget
			// hidden earlier is marked visible again.
			reg.Save();

			// Realiza un seguimiento de los movimientos del widget para grabar su posición
			this.objLocation = new WidLocation(startLanzador);	             
			startLanzador.beonWidget_BeforeClose +=new beonLib.Delegates.WidgetBeforeCloseHandler(startLanzador_quaverexWidget_BeforeClose);
			startLanzador.beonWidget_AfterMoveLocation +=new  beonLib.Delegates.WidgetAfterMoveLocation(startLanzador_quaverexWidget_AfterMoveLocation);
			
			startLanzador.StartPosition = FormStartPosition.Manual;
			startLanzador.Location = loc;

			// Notifica que el Widget se ha iniciado
			if (!nuevainstancia)
				MensajeIniciado();
			else
				MensajeNuevaInstancia();
			
			startLanzador.Show();
			startLanzador.beonWidget_HideFromTaskList();		
		}
		#endregion
		
		#region Funciones de los eventos
		// Para evitar que aparezca en la barra de tareas
		private void OcultarTaskList()        
		{
			this.ShowInTaskbar = false;  
			int windowStyles = Start.Win32.GetWindowLong(this.Handle, Start.Win32.GWL_EXSTYLE);                        
			// Adds WS_EX_TOOLWINDOW to the existing extended style, which keeps the window off the
			// taskbar and the Alt+Tab list.
			Start.Win32.SetWindowLong(this.Handle, Start.Win32.GWL_EXSTYLE, windowStyles | Start.Win32.WS_EX_TOOLWINDOW);  
		}

		/// <summary>
		/// Realiza cierre final del widget cuando el widget se cierra
		/// </summary>
		private void startLanzador_quaverexWidget_BeforeClose()
		{
			// Cerrar marks the instance hidden before exiting, so a close from the widget also
			// records it as hidden.
			Cerrar();
		}

		/// <summary>
		/// Grabado final de la posición del widget
		/// </summary>
		private void startLanzador_quaverexWidget_AfterMoveLocation(int stopX, int stopY)
		{
			objLocation.Save(stopX, stopY);			
		}

		private void InitializeComponent()
		{       
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(120, 62);
			this.Name = "Start";

		}

		
		/// <summary>
		/// Indica a todos que se ha cerrado
		/// </summary>
		private static void Application_ApplicationExit(object sender, System.EventArgs e)
		{
			// Runs on every Application.Exit, including the ones triggered by incoming commands.
			MensajeCierre();
		}
		#endregion					
		
		#region Funciones de la comunicación
		/// <summary>
		/// Graba datos de la posición del Widget
		/// </summary>
		/// <param name="posX">Posición en el eje X</param>
		/// <param name="posY">Posición en el eje Y</param>
		public static void SaveLocation(int posX, int posY)
		{
		   WidLocation.SaveLocation(posX, posY);		   
		} 

		/// <summary>
		/// Oculta un widget específico de la task list de windows
		/// </summary>
		/// <param name="widget">Widget</param>
		public static void HideFromTaskList(Form widget)
		{
			widget.ShowInTaskbar = false;  
			int windowStyles = Start.Win32.GetWindowLong(widget.Handle, Start.Win32.GWL_EXSTYLE);                        
			Start.Win32.SetWindowLong(widget.Handle, Start.Win32.GWL_EXSTYLE, windowStyles | Start.Win32.WS_EX_TOOLWINDOW);  
			widget.ShowInTaskbar = false;  
			windowStyles = Start.Win32.GetWindowLong(widget.Handle, Start.Win32.GWL_EXSTYLE);                        
			Start.Win32.SetWindowLong(widget.Handle, Start.Win32.GWL_EXSTYLE, windowStyles | Start.Win32.WS_EX_TOOLWINDOW);  
		}

		/// <summary>
		/// Informa de que el widget se ha iniciado
		/// </summary>
		private static void MensajeIniciado()
		{
			string widname = miNombreExe();
			// Messages have the form "COMMAND|exe*instance". Receivers split on '|' and then on
			// '*', so neither character may appear inside the name.
			Common.DataClass data = new Common.DataClass("INICIADO|" + widname + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(data);
		}

		private static void MensajeNuevaInstancia()
		{
			string widname = miNombreExe();
			Common.DataClass data = new Common.DataClass("ADDINSTANCIA|" + widname + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(data);
		}

		/// <summary>
		/// Informa de que el widget se ha Cerrado
		/// </summary>
		private static void MensajeCierre()
		{
			string widname = miNombreExe();
			Common.DataClass data = new Common.DataClass("MECIERRO|" + widname + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(data);
		}
        
        /// <summary>
		/// Pone un alias a la instancia del widget que se envía
		/// </summary>
		/// <param name="Alias">Alias de la instancia(máx 24 caracteres)</param>
		public static void PonerAlias(string Alias)
		{
			string widname = miNombreExe();
			RegWidget regWidget = new RegWidget();
			regWidget.Load(widname, instancia);
        	regWidget.Alias = Alias;
			regWidget.Save();
			Common.DataClass data = new Common.DataClass("PONERALIAS|" + widname + "*" + instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(data);
		}

		/// <summary>
		/// Le pide al panel de control que refresque el menú de los widgets
		/// </summary>
		public static void RefreshMenu()
		{
			Common.DataClass data = new Common.DataClass("REFRESH|Menu", DateTime.Now);
			copyData.Channels["CanalCom"].Send(data);
		}

		/// <summary>
		/// Lanza una ventana de créditos dentro del panel de control
		/// </summary>
		/// <param name="NombreAplicacion">Nombre de la ventana</param>
		/// <param name="Version">Versión</param>
		/// <param name="Descripcion">Descripción del contenido</param>
		public static void VerCreditos(string NombreAplicacion, string Version, string Descripcion)
		{
			string widname = miNombreExe();
			// A third '|' field carries name, version and description separated by '*'.
			Common.DataClass data = new Common.DataClass("VERCREDITOS|" + widname + "*" + instancia.ToString() + "|" + NombreAplicacion + "*" + Version + "*" + Descripcion , DateTime.Now);
			copyData.Channels["CanalCom"].Send(data);
		}

		/// <summary>
		/// Recibe datos de otros widgets
		/// </summary>
		private void copyData_DataReceived(object sender, Common.DataReceivedEventArgs e)
		{
			Common.DataClass data = (Common.DataClass) e.Data;
			string comando = data.CommandLine;			
			string nombrewid = miNombreExe();
			if (comando.IndexOf("|") > 0)
			{
				string[] expr = comando.Split('|');
				// Only messages whose second field starts with this EXE name are handled. A longer
				// name with the same prefix also passes here.
				if (expr[1].StartsWith(nombrewid))
				{
					switch(expr[0])
					{
						// Closes every instance of this EXE; no instance number is checked.
						case "BEONCERRAR":
						Application.Exit();
						break;

						// Stops only when both the EXE name and the instance match exactly.
						case "DETENER":
						string[] Exe1 = expr[1].Split('*');
						if (Exe1[0] == nombreExe && Exe1[1] == instancia.ToString())
						{
							Application.Exit();
						}
						break;

						// Compares only the instance number before marking this instance hidden
						// and exiting.
						case "OCULTAR":
						string[] Exe2 = expr[1].Split('*');
						if (Exe2[1] == instancia.ToString())
						{
                            
							RegWidget regWidget = new RegWidget();
							regWidget.Load(nombrewid, instancia);
							regWidget.Oculta = true;
							regWidget.Save();
							Application.Exit();							
						}
						break;

						case "PRIMERPLANO":
						string[] Exe3 = expr[1].Split('*');
						if (Exe3[0] == nombreExe && Exe3[1] == instancia.ToString())
						{
							// Turning topmost on and then off raises the widget to the front
							// without leaving it always on top.
							startLanzador.beonWidget_TopMost(true);
							startLanzador.beonWidget_TopMost(false);
						}
						break;

						default:
						break;
					}
				}
			}			
		}

		public static void Cerrar()
		{
			RegWidget regWidget = new RegWidget();
			string miwidname = miNombreExe();
			regWidget.Load(miwidname, instancia);
			regWidget.Oculta = true;
			regWidget.Save();
			Application.Exit();
		}

		/// <summary>
		/// Función privada para conocer el nombre del EXE
		/// </summary>	
		private static string miNombreExe()
		{
			// Returns only the file name part of the assembly path.
			string path = Assembly.GetExecutingAssembly().Location;
            string[] tmpExe = path.Split(System.IO.Path.DirectorySeparatorChar);
			return tmpExe[tmpExe.Length - 1];
		}

		private static Point PosicionInicio()
		{
			int x = -1;
			int y = -1;

			Point puntoInicio = new Point(x, y);
			// Returns (-1, -1) unless the base key and this widget's entry exist and both stored
			// coordinates differ from -1.
			RegWidget regWidget = new RegWidget();
			if (RegWidget.BeonExiste())
			{
				string nombreWidget = miNombreExe();
				// Comprobamos que el Widget está dado de alta
				if (regWidget.Existe (nombreWidget))
				{							
					regWidget.Load(nombreWidget, instancia);
					x = regWidget.X;
					y = regWidget.Y;	

					if (x != -1 && y != -1)
					{
						puntoInicio.X = x;
						puntoInicio.Y = y;
					}	
				}
			}
			
			return puntoInicio;
		}

		public static Point PuntoInicialWidget(Bitmap btmFondo)
		{
			Point puntoInicial = new Point();
			// Centres the bitmap on the primary screen. For example, 1920x1080 with 200x100 gives
			// (860, 490).
			puntoInicial.X = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2 - btmFondo.Width / 2;
			puntoInicial.Y = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 2 - btmFondo.Height / 2;

			return puntoInicial;
		}
		#endregion
		public class WidLocation
		{
			private Lanzador miWidget;
			private Microsoft.Win32.RegistryKey miKey;
			private bool habilitado = true;
			private string nombreExe = "";

			/// <summary>
			/// The key opened for writing is HKEY_LOCAL_MACHINE\Software. Positions live under
			/// BeonWidgets-3.0\&lt;exe&gt;\instancia-&lt;n&gt;.
			/// </summary>
			public WidLocation(Lanzador miWidget)
			{
				this.miWidget = miWidget;
				miKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true);

				// Comprobamos que existe la estructura de Keys del registro
				if (QuaverexExiste())
				{
					nombreExe = miWidget.nombreExe;
					// AplicacionExiste must only be called after QuaverexExiste is true, because
					// it dereferences the BeonWidgets-3.0 key without a null check.
					if (AplicacionExiste(nombreExe))
					{
						habilitado = true;
					}
				}
			}

			/// <summary>
			/// Guarda posición de inicio en el Registro
			/// </summary>
			/// <param name="posX">Posicion en el Eje X</param>
			/// <param name="posY">Posición en el Eje Y</param>

			public void Save(int posX, int posY)
			{
				// Each level of the registry path is opened in turn. A missing key skips the write
				// silently.
				if (habilitado == true)
				{
					// Graba la posición del Widget
					Microsoft.Win32.RegistryKey quaverexSubKey = miKey.OpenSubKey("BeonWidgets-3.0", true);
					if (quaverexSubKey != null)
					{
						Microsoft.Win32.RegistryKey apliSubKey = quaverexSubKey.OpenSubKey(nombreExe, true);
						if (apliSubKey != null)
						{
							Microsoft.Win32.RegistryKey widSubKey = apliSubKey.OpenSubKey("instancia-" + Convert.ToString(miWidget.instancia), true);
							if (widSubKey != null)
							{
								widSubKey.SetValue("X", posX.ToString());
								// The values are stored as strings under the names "X" and "y".
								// Registry value names are case-insensitive.
								widSubKey.SetValue("y", posY.ToString());
								widSubKey.Close();
							}
							apliSubKey.Close();
						}
						quaverexSubKey.Close();
					}
				}
			}

			#region  SaveLocation (Static) 
				
			/// <summary>
			/// Graba información de posicion de inicio en el registro
			/// </summary>          
			/// <param name="posX">Posición X</param>
			/// <param name="posY">Posición Y</param>
			public static void SaveLocation(int posX, int posY)
			{
				Microsoft.Win32.RegistryKey miKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software", true);
				Microsoft.Win32.RegistryKey quaverexSubKey = miKey.OpenSubKey("BeonWidgets-3.0", true);
				if (quaverexSubKey != null)
				{
					Microsoft.Win32.RegistryKey apliSubKey = quaverexSubKey.OpenSubKey(Start.nombreExe, true);
					if (apliSubKey != null)
					{
						Microsoft.Win32.RegistryKey widSubKey = apliSubKey.OpenSubKey("instancia-" + Convert.ToString(Start.instancia), true);
						if (widSubKey != null)
						{
							widSubKey.SetValue("X", posX.ToString());
							widSubKey.SetValue("y", posY.ToString());
							widSubKey.Close();
						}
						apliSubKey.Close();
					}
					quaverexSubKey.Close();
				}
				miKey.Close();
			}
			#endregion

			#region  QuaverexExiste 
			//Comprueba que exite la entrada QuaverexWidgets-3.0
			public bool QuaverexExiste()
			{
				Microsoft.Win32.RegistryKey subkey = null;
				subkey = miKey.OpenSubKey("BeonWidgets-3.0");
				if (subkey == null)
					return false;
				subkey.Close();
				return true;
			}
			#endregion
			
			#region  miNombreExe  
			//Función privada para conocer el nombre del EXE
			private string miNombreExe()
			{
				string path = Assembly.GetExecutingAssembly().Location;
                string[] tmpExe = path.Split('\\');
				return tmpExe[tmpExe.Length - 1];
			}
			#endregion
			#region  AplicacionExiste  
			//Comprueba si exite el Sub Key de la aplicación pasada por argumentos
			public bool AplicacionExiste(string nombreExe)
			{
				Microsoft.Win32.RegistryKey subkey = null;
				Microsoft.Win32.RegistryKey quaverexSubKey = miKey.OpenSubKey("BeonWidgets-3.0");
				subkey = quaverexSubKey.OpenSubKey(nombreExe);
				quaverexSubKey.Close();
				if (subkey == null)
					return false;
				subkey.Close();
				return true;
			}
			#endregion  
		}
		
		public class Win32
		{
			public const int ULW_COLORKEY = 0x00000001;
			public const int ULW_ALPHA = 0x00000002;
			public const int ULW_OPAQUE = 0x00000004;
			public const byte AC_SRC_OVER = 0x00;
			public const byte AC_SRC_ALPHA = 0x01;
			/// <summary>
			/// GWL_EXSTYLE selects the extended window style for GetWindowLong and SetWindowLong.
			/// </summary>
			public const int GWL_EXSTYLE = -20;
			public const int WS_EX_TOOLWINDOW = 0x00000080;
			public const int WS_EX_APPWINDOW = 0x00040000;
			public enum Bool
			{
				False = 0,
				True
			};

			public struct Point
			{
				public Int32 x;
				public Int32 y;
        
				public Point(Int32 x, Int32 y)
				{
					this.x = x;
					this.y = y;
				}
			}

			public struct Size
			{
				public Int32 cx;
				public Int32 cy;
        
				public Size(Int32 cx, Int32 cy)
				{
					this.cx = cx;
					this.cy = cy;
				}
			};
			[StructLayout(LayoutKind.Sequential, Pack = 1)]
				struct ARGB
			{
				public byte Blue;
				public byte Green;
				public byte Red;
				public byte Alpha;
			}
    
			/// <summary>
			/// Pack = 1 keeps the four bytes in the exact order and size expected by
			/// UpdateLayeredWindow.
			/// </summary>
			[StructLayout (LayoutKind.Sequential, Pack = 1)]
				public struct BLENDFUNCTION
			{
				public byte BlendOp;
				public byte BlendFlags;
				public byte SourceConstantAlpha;
				public byte AlphaFormat;
			}

			[DllImport ("user32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern Bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst,
				ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc,
				Int32 crKey, ref BLENDFUNCTION pblend, Int32 dwFlags);

			// GDI API
			[DllImport ("user32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr GetDC(IntPtr hWnd);

			[DllImport ("user32.dll", ExactSpelling = true)]
			public static extern Int32 ReleaseDC(IntPtr hWnd, IntPtr hDC);

			[DllImport ("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

			[DllImport ("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern Bool DeleteDC(IntPtr hdc);

			[DllImport ("gdi32.dll", ExactSpelling = true)]
			public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

			[DllImport ("gdi32.dll", ExactSpelling = true, SetLastError = true)]
			public static extern Bool DeleteObject(IntPtr hObject);
			// Fin GDI API
    
			[System.Runtime.InteropServices.DllImport("user32.dll")]
			public static extern bool SetForegroundWindow(IntPtr hWnd);

			[DllImport("user32.dll")]
			private static extern bool MessageBeep(int type);

			[DllImport("user32.dll")]
			public static extern int SetWindowLong(IntPtr window, int index, int value);

			[DllImport("user32.dll")]
			public static extern int GetWindowLong(IntPtr window, int index);

			[DllImport("winmm.dll")]
			public static extern int sndPlaySound(string lpszSoundName, int uFlags);
		}
	}
    
}
