using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Runtime.Remoting.Channels;

namespace ValreBex
{
	/// <summary>
	/// Descripción breve de Start.
	/// </summary>
	public class Start : System.Windows.Forms.Form
	{

		public static Lanzador startLanzador;
		private static Common.CopyData	copyData;
		private static bool inicioDesdePanel = false;
		public static int instancia = 0;
		public static string nombreExe;		
		public static string idioma;				
		private WidLocation objLocation;

		/// <summary>
		/// Unlike PonerAlias, this renames only an existing instance and sends no message to the
		/// panel.
		/// </summary>
		public  static void DarNombre(string exeWidget, int instancia, string nombre)
		{
			Common.RegWidget reg = new Common.RegWidget();
			if (reg.InstanciaExiste(exeWidget, instancia))
			{
				reg.Load(exeWidget, instancia);
				reg.Alias = nombre;
				reg.Save();
			}
		}
	

		[STAThread]
		static void Main(string [] args) 
		{
			string sLlamada="";
			if (args.Length>0)
			{
				sLlamada = args[0].Trim();

				// Only "BLOADER=n" or "BPANEL=n" starts the widget, and any other argument returns
				// without a window. The part after '=' must exist and be an integer, or Main
				// throws before any form is shown.
				if (sLlamada.StartsWith("BLOADER") || sLlamada.StartsWith("BPANEL"))
				{
					string[] sAux = sLlamada.Split('=');
					if (sAux[0]=="BLOADER" || sAux[0]== "BPANEL")
					{
						// A panel start is the only case where Start_Load may create a new
						// registry instance.
						if (sAux[0] == "BPANEL")
							inicioDesdePanel = true;

						instancia = Convert.ToInt32(sAux[1]);																												
					
						if (sAux[0]== "PANEL")
							inicioDesdePanel = true;														

						// The handler is registered before Run, so MECIERRO is sent on every
						// Application.Exit path: Cerrar, OCULTAR, DETENER and BEONCERRAR.
						Application.ApplicationExit+=new EventHandler(Application_ApplicationExit);
						Application.Run(new Start());
					}
				}
																		
			}
		}


		#region Metodos Principales


		public Start()
		{
			// This form is fully transparent and placed 300 px beyond the primary screen's
			// bottom-right corner. It exists to own the window handle the message channel listens
			// on.
			Point pos = new Point();
			Rectangle rect = Screen.PrimaryScreen.Bounds;
			pos.X=rect.Width + 300;			
			pos.Y=Screen.PrimaryScreen.Bounds.Height + 300;

			Opacity = 0;
			ShowInTaskbar = false;					
			StartPosition = FormStartPosition.Manual;
			Location = pos;
			this.Load+=new EventHandler(Start_Load);
		
			nombreExe = miNombreExe();
			InitializeComponent();
		}

		private void Start_Load(object sender, EventArgs e)
		{
			this.OcultarTaskList();

			this.Hide();

			// The channel needs the handle, which exists by Load. It must be set up before
			// MensajeIniciado or MensajeNuevaInstancia, which send on it.
			copyData = new Common.CopyData();
			copyData.AssignHandle(this.Handle);
			copyData.Channels.Add("CanalCom");
			copyData.DataReceived += new Common.DataReceivedEventHandler(copyData_DataReceived);

			bool nuevaInstancia=false;

			if (inicioDesdePanel)
			{
				Common.RegWidget reg = new Common.RegWidget();

				// If the panel names an instance that is not in the registry, a new record is
				// saved and its number replaces instancia. The panel then receives ADDINSTANCIA
				// instead of INICIADO.
				if (!reg.InstanciaExiste(miNombreExe(),instancia)) 				
				{			
					reg.Nombre=miNombreExe();
					reg.Oculta = false;
					reg.Save();
					instancia = reg.Instancia;
					nuevaInstancia = true;
				}
			}
			
			idioma =  Common.RegWidget.BeonGetSubKey("Lang");
			// An empty language setting falls back to "es".
			if (idioma == "")
				idioma = "es";


			startLanzador = new Lanzador(Start.nombreExe, Start.instancia, Start.idioma);
		

			//Seteo posición Inicial
			Point posInicial;
			posInicial = PosicionInicio();
			// (-1,-1) means no stored position, so the widget is centred using its background
			// image size.
			if (posInicial.X == -1 && posInicial.Y == -1)
			{	
				posInicial = PuntoInicialWidget((Bitmap) startLanzador.BackgroundImage);
			}


			// Every start marks the instance visible and stores the resolved position, so an
			// instance hidden earlier shows again when launched.
			Common.RegWidget reg2 = new Common.RegWidget();
			reg2.Load(miNombreExe(),instancia);
			reg2.Oculta = false; 
			reg2.X = posInicial.X;
			reg2.Y = posInicial.Y;
			reg2.Save();


			objLocation = new WidLocation(startLanzador);

			startLanzador.beonWidget_BeforeClose+=new beonLib.Delegates.WidgetBeforeCloseHandler(startLanzador_beonWidget_BeforeClose);
			startLanzador.beonWidget_AfterMoveLocation+=new beonLib.Delegates.WidgetAfterMoveLocation(startLanzador_beonWidget_AfterMoveLocation);

			
			startLanzador.StartPosition = FormStartPosition.Manual;
			startLanzador.Location = posInicial;


			// The panel is notified before the widget is shown.
			if (!nuevaInstancia)
				MensajeIniciado();										
			else
				MensajeNuevaInstancia();				

			startLanzador.Show();

			// Taskbar hiding runs after Show, once the widget's window handle exists.
			startLanzador.beonWidget_HideFromTaskList();
			

		}

		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(120, 62);
			this.Name = "Start";
		}

		private static void Application_ApplicationExit(object sender, EventArgs e)
		{
			MensajeCierre();
		}


		#endregion

		#region OcultarTaskList
		private void OcultarTaskList()
		{
			// ShowInTaskbar is set before reading Handle. Changing it recreates the window handle,
			// which would drop a style applied earlier.
			ShowInTaskbar = false;
			int exStyle = Win32.GetWindowLong(Handle, Win32.GWL_EXSTYLE);
			// OR-ing in WS_EX_TOOLWINDOW keeps the existing extended styles, and tool windows get
			// no taskbar button.
			Win32.SetWindowLong(Handle, Win32.GWL_EXSTYLE, exStyle | Win32.WS_EX_TOOLWINDOW);
		}

		public static void HideFromTaskList(Form widget)
		{
			for (int vez = 0; vez < 2; vez++)
			{
				widget.ShowInTaskbar = false;
				int exStyle = Win32.GetWindowLong(widget.Handle, Win32.GWL_EXSTYLE);
				Win32.SetWindowLong(widget.Handle, Win32.GWL_EXSTYLE, exStyle | Win32.WS_EX_TOOLWINDOW);
			}
		}

		#endregion

		public static void SaveLocation(int posX, int posY)
		{
			// The static path takes the exe name and instance from Start's fields instead of a
			// widget object.
			WidLocation.SaveLocation(posX, posY);
		}

		#region WidLocation
	
			/// <summary>
			/// This writes position under
			/// HKLM\Software\BeonWidgets-3.0\&lt;exe&gt;\instancia-&lt;n&gt;. If any key level is
			/// missing, saving does nothing. Values are stored as strings, and registry value names
			/// ignore case, so "y" and "Y" are the same value.
			/// </summary>
			public class WidLocation
			{

				private Lanzador miWidget;
				private Microsoft.Win32.RegistryKey miKey;
				bool habilitado = true;
				string nombreExe = "";

				// Constructor
				public WidLocation(Lanzador miWidget)
				{	
					this.miWidget = miWidget;
					miKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey ("Software", true);

					if (this.BeonExiste ())
					{
						nombreExe = miWidget.nombreExe;
						if (AplicacionExiste(nombreExe))
							habilitado = true;
					}
				}

				// Guarda la posición del widget
				public void Save(int posX, int posY)
				{
					if (habilitado)
					{
						Microsoft.Win32.RegistryKey beonWidgets = miKey.OpenSubKey ("BeonWidgets-3.0", true);
						if (beonWidgets != null) 
						{
							Microsoft.Win32.RegistryKey aplicacion = beonWidgets.OpenSubKey (nombreExe, true);
							if (aplicacion != null) 
							{
								// The instance number comes from the Lanzador passed in, not from
								// Start.instancia.
								Microsoft.Win32.RegistryKey lugar = aplicacion.OpenSubKey ("instancia-" + Convert.ToString(miWidget.instancia), true);
								if (lugar != null)
								{
									lugar.SetValue ("X", posX.ToString());
									lugar.SetValue ("y", posY.ToString());	
									lugar.Close();
								}
								aplicacion.Close();
							}
							beonWidgets.Close();
						}
					}
				}
				
				public static void SaveLocation(int posX, int posY)
				{
					
						Microsoft.Win32.RegistryKey keyCompleto = Microsoft.Win32.Registry.LocalMachine.OpenSubKey ("Software", true);	
						Microsoft.Win32.RegistryKey beonWidgets = keyCompleto.OpenSubKey ("BeonWidgets-3.0", true);
						if (beonWidgets != null) 
						{
							Microsoft.Win32.RegistryKey aplicacion = beonWidgets.OpenSubKey (Start.nombreExe, true);
							if (aplicacion != null) 
							{
								Microsoft.Win32.RegistryKey lugar = aplicacion.OpenSubKey ("instancia-" + Convert.ToString(Start.instancia), true);
								if (lugar != null)
								{
									lugar.SetValue ("X", posX.ToString());
									lugar.SetValue ("y", posY.ToString());	
									lugar.Close();
								}
								aplicacion.Close();
							}
							beonWidgets.Close();
						}
						keyCompleto.Close();
					
				}

				// Verifica si existe la clave BeonWidgets
				public bool	BeonExiste ()
				{
					Microsoft.Win32.RegistryKey registroW = null;
					registroW = miKey.OpenSubKey ("BeonWidgets-3.0");
					if (registroW != null)
					{
						return true;
					}
					else 
					{ 
						return false;

					}
					
				}

				// Obtiene el nombre del ejecutable con el cual se está corriendo la aplicación
				private string miNombreExe()
				{
					string s = System.Reflection.Assembly.GetExecutingAssembly().Location;
					string[] nombres = s.Split ('\\');
					return nombres[nombres.Length-1];
				}

				//Verifica si existe la aplicación
				public bool AplicacionExiste(string nombreExe)
				{
					Microsoft.Win32.RegistryKey  registroW = null;
					Microsoft.Win32.RegistryKey beonWidgets = miKey.OpenSubKey ("BeonWidgets-3.0");
					// Call this only after BeonExiste returned true, otherwise beonWidgets is null
					// and this line throws.
					registroW = beonWidgets.OpenSubKey (nombreExe);
					if (registroW != null)
					{
						return true;
					}
			    	else 
					{ 
						return false;

					}
				}
			}
	        #endregion
		#region Comunicación con el panel	

		#region Mensajes que envía el widget hacia el Panel

		private void startLanzador_beonWidget_BeforeClose()
		{
			Cerrar();
		}

		private void startLanzador_beonWidget_AfterMoveLocation(int stopX, int stopY)
		{		
			objLocation.Save(stopX,stopY);
		}

		private static void MensajeIniciado()
		{
			string exe=miNombreExe();
			// Panel messages take the form "COMMAND|exe*instance", for example
			// "INICIADO|widget.exe*3".
			Common.DataClass dataMessage = new Common.DataClass("INICIADO" + "|" + exe+"*"+instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dataMessage);						
		}

		private static void MensajeNuevaInstancia()
		{			
			string exe=miNombreExe();
			Common.DataClass dataMessage = new Common.DataClass("ADDINSTANCIA" + "|" + exe+"*"+instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dataMessage);
		}

		private static void MensajeCierre()
		{
			
			string exe=miNombreExe();
			Common.DataClass dataMessage = new Common.DataClass("MECIERRO" + "|" + exe+"*"+instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dataMessage);						
		}


		/// <summary>
		/// The registry is updated before the panel is told, so the panel reads the new alias. Load
		/// expects the instance to exist.
		/// </summary>
		public  static void PonerAlias(string Alias)
		{
			string exe=miNombreExe();
			
			Common.RegWidget reg = new Common.RegWidget();
			reg.Load(exe, instancia);
			reg.Alias = Alias;
			reg.Save();
							
			Common.DataClass dataMessage = new Common.DataClass("PONERALIAS" + "|" + exe+"*"+instancia.ToString(), DateTime.Now);
			copyData.Channels["CanalCom"].Send(dataMessage);						
		}

		public static void RefreshMenu()
		{		
			Common.DataClass dataMessage = new Common.DataClass("REFRESH" + "|Menu" , DateTime.Now);
			copyData.Channels["CanalCom"].Send(dataMessage);						
		}

		public static void VerCreditos(string NombreAplicacion, string Version, string Descripcion)
		{			
			string exe=miNombreExe();

			// A third '|' field carries name*version*description. A '|' or '*' inside these values
			// shifts the fields the panel splits on.
			Common.DataClass dataMessage = new Common.DataClass("VERCREDITOS" + "|"+ exe + "*" + instancia.ToString()
				+ "|" + NombreAplicacion + "*" + Version + "*" + Descripcion , DateTime.Now);

			copyData.Channels["CanalCom"].Send(dataMessage);						
		}

		#endregion

		#region Mensajes que recibe el widget provenientes del Panel
		
		private void copyData_DataReceived(object sender, Common.DataReceivedEventArgs e)
		{

			Common.DataClass dataClassOnMain = (Common.DataClass)e.Data;				
			string aux = dataClassOnMain.CommandLine;

			string miExe = miNombreExe();

			// The '|' must appear after the first character. Commands are addressed by exe-name
			// prefix, so the instance is checked per case.
			if (aux.IndexOf("|")>0)
			{
				string[] sParams = aux.Split('|');
				if (sParams[1].StartsWith(miExe))
				{					
					switch (sParams[0])
					{
									
						// This closes the process whatever instance is named, and leaves the
						// Oculta flag unchanged.
						case "BEONCERRAR":
						{		
							Application.Exit();
							break;
						}

						case "OCULTAR":
						{
							
							// Only the instance number is compared here. The instance is marked
							// hidden before exiting, and the parameter must contain '*'.
							string[] sParam1 = sParams[1].Split('*');
							if (sParam1[1] == instancia.ToString())
							{

								Common.RegWidget reg = new Common.RegWidget();
								reg.Load(miExe,instancia);
								reg.Oculta = true;
								reg.Save();
								Application.Exit();
							}
							break;
						}


						case "DETENER":
						{							
							string[] sParam1 = sParams[1].Split('*');
							if (sParam1[0]==nombreExe && sParam1[1]==instancia.ToString())
							{
								Application.Exit();		
							}
							break;
						}


						case "PRIMERPLANO":
						{
	
							string[] sParam1 = sParams[1].Split('*');
							if (sParam1[0]==nombreExe && sParam1[1]==instancia.ToString())
							{
								// Setting TopMost on and then off raises the widget above other
								// windows without keeping it on top.
								startLanzador.beonWidget_TopMost(true);
								startLanzador.beonWidget_TopMost(false);
																								
							}

							break;
						}
					}
				}
			}
		}

        #endregion

		#endregion

		// Métodos estáticos

		public static void Cerrar()
		{
			// The instance is marked hidden before exiting. The exit handler then sends MECIERRO.
			Common.RegWidget reg = new Common.RegWidget();

			// Marca la instancia como oculta en el registro
			string nombreExe = miNombreExe();

			reg.Load(nombreExe, instancia);
	
			reg.Oculta = true;
			
			reg.Save();
			Application.Exit();
		}
				
		private static string miNombreExe()
		{
			string s = System.Reflection.Assembly.GetExecutingAssembly().Location;
			string[] nombres = s.Split (System.IO.Path.DirectorySeparatorChar);
			return nombres[nombres.Length-1];
		}


		/// <summary>
		/// Returns (-1,-1) when the BeonWidgets key or the exe key is missing, or when either
		/// stored coordinate is -1.
		/// </summary>
		private static Point PosicionInicio()
		{
			int X             = -1;
			int Y             = -1;

			Point Posicion    = new Point(X,Y);
			
			Common.RegWidget  reg = new Common.RegWidget();

			if (Common.RegWidget.BeonExiste())
			{

				string nombreExe = miNombreExe();

				if (reg.Existe(nombreExe))
				{


					reg.Load(nombreExe, instancia);

					// Obtiene los valores X-Y
					int guardadaX = reg.X;
					int guardadaY = reg.Y;

					if (guardadaX != -1 && guardadaY != -1)
					{
						Posicion.X = guardadaX;
						Posicion.Y = guardadaY;
					}
				}
			}
			return Posicion;
		}
		
		#region PuntoInicialWidget
		
		public static Point PuntoInicialWidget(Bitmap btmFondo)
		{
			Point posInicial = new Point();

			Rectangle pantalla = Screen.PrimaryScreen.Bounds;
			// For example, a 1920x1080 screen and a 200x100 image give (860, 490).
			posInicial.X = (( pantalla.Width/2) - (btmFondo.Width/2));
			posInicial.Y = (( Screen.PrimaryScreen.Bounds.Height/2) - (btmFondo.Height/2));

			return posInicial;
		}

		#endregion

        //Windows API
        public class Win32
	    {
		
	    	#region WIN32 INTEROP CONSTANTS - USE AS NEEDED
		
	    	public const int ULW_COLORKEY  = 0x00000001;
	    	public const int ULW_ALPHA     = 0x00000002;
	    	public const int ULW_OPAQUE    = 0x00000004;
		
	    	public const byte AC_SRC_OVER  = 0x00;
	    	public const byte AC_SRC_ALPHA = 0x01;
		
	    	public const int GWL_EXSTYLE   = (-20);
	    	public const int WS_EX_TOOLWINDOW    = 0x00000080;
	    	public const int WS_EX_APPWINDOW     = 0x00040000;
		
	    	#endregion
		
	    	#region WIN32 INTEROP STRUCTS - USE AS NEEDED

	    	/// <summary>
	    	/// Win32 POINT structure.  The POINT structure defines the x- and y- coordinates
	    	/// of a point.
	    	/// </summary>
	    	public struct Point 
	    	{ 
	    		public Point(int x, int y)
	    		{
	    			this.x = x;
	    			this.y = y;
	    		}
	    		public Int32 x; 
	    		public Int32 y; 
	    	}
		
			/// <summary>
			/// Win32 SIZE structure.  The SIZE structure defines the width and height of a rectangle.
			/// </summary>
			public struct Size 
			{ 
				public Size(int cx, int cy)
				{
					this.cx = cx;
					this.cy = cy;
				}
				public Int32 cx; 
				public Int32 cy;
			
			} 
		
			/// <summary>
			/// The ARGB structure represents a 32bit pixel used ONLY for 
			/// "top-down" DIB section bitmaps.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack=1)] 
			private struct ARGB 
			{ 
				public byte Blue; 
				public byte Green; 
				public byte Red; 
				public byte Alpha; 
			}        
		
			/// <summary>
			/// Win32 BLENDFUNCTION structure.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack=1)]
			public struct BLENDFUNCTION
			{	
				public byte BlendOp; 
				public byte BlendFlags;
				public byte SourceConstantAlpha;
				public byte AlphaFormat;
			}
			/// <summary>
			/// Matches the native 0/1 return of the functions declared with it.
			/// </summary>
			public enum Bool
			{
				False = 0,
				True
			};
		
			#endregion

            #region WIN32 INTEROP METHODS - USE AS NEEDED

            /// <summary>
			/// Updates the position, size, shape, content, and translucency of a layered window.
			/// </summary>
			[DllImport("user32.dll", EntryPoint="UpdateLayeredWindow", ExactSpelling=true, SetLastError=true)]
			public static extern Bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);
		
			/// <summary>
			/// Retrieves a handle to a device context (DC) for the client area of a specified window or for the entire screen. 
			/// You can use the returned handle in subsequent GDI functions to draw in the DC.
			/// </summary>
			/// <param name="hWnd">Handle to the window whose DC is to be retrieved. If this value is NULL, GetDC retrieves the DC for the entire screen.</param>
			/// <returns>If the function succeeds, the return value is the handle to the DC for the specified window's client area.</returns>
			[DllImport("user32.dll", EntryPoint="GetDC", ExactSpelling=true, SetLastError=true)]
			public static extern IntPtr GetDC(IntPtr hWnd);
        	
			/// <summary>
			/// Releases a device context (DC), freeing it for use by other applications. The effect of the ReleaseDC function depends on the type of DC.
			/// </summary>
			/// <param name="hWnd">Handle to the window whose DC is to be released.</param>
			/// <param name="hDC">Handle to the DC to be released.</param>
			/// <returns>1 = released; 0 = not released</returns>
			[DllImport("user32.dll", EntryPoint="ReleaseDC", ExactSpelling=true)]
			public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		
			/// <summary>
			/// Creates a memory device context (DC) compatible with the specified device.
			/// </summary>
			/// <param name="hDC">Handle to an existing DC. If this handle is NULL, the function creates a memory DC compatible with the application's current screen.</param>
			/// <returns>The handle to a memory DC.If the function succeeds, the return value is the handle to a memory DC. If the function fails, the return value is NULL.</returns>
			[DllImport("gdi32.dll", EntryPoint="CreateCompatibleDC", ExactSpelling=true, SetLastError=true)]
			public static extern IntPtr CreateCompatibleDC(IntPtr hDC);
		
			/// <summary>
			/// Deletes the specified device context (DC).
			/// </summary>
			/// <param name="hdc">Handle to the DC.</param>
			/// <returns>1 = success; 0 = failed</returns>
			[DllImport("gdi32.dll", EntryPoint="DeleteDC", ExactSpelling=true, SetLastError=true)]
			public static extern Bool DeleteDC(IntPtr hdc);
		
			/// <summary>
			/// Selects an object into the specified device context (DC). The new object replaces the previous object of the same type.
			/// </summary>
			/// <param name="hDC">Handle to the DC.</param>
			/// <param name="hObject">Handle to the object to be selected.</param>
			/// <returns>If the selected object is not a region and the function succeeds, the return value is the handle of the object being replaced. 
			///          If the selected object is a region and the function succeeds, the return value is one of the following values. 
			///          SIMPLEREGION - Region consists of a single rectangle. 
			///          COMPLEXREGION - Region consists of more than one rectangle. 
			///          NULLREGION - Region is empty.  
			///          If an error occurs and the selected object is not a region, the return value is NULL. Otherwise, it is HGDI_ERROR.</returns>
			[DllImport("gdi32.dll", EntryPoint="SelectObject", ExactSpelling=true)]
			public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
		
			/// <summary>
			/// Deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object. 
			/// After the object is deleted, the specified handle is no longer valid.
			/// </summary>
			/// <param name="hObject">Handle to a logical pen, brush, font, bitmap, region, or palette.</param>
			/// <returns>1 = success; 0 = failed</returns>
			[DllImport("gdi32.dll", EntryPoint="DeleteObject", ExactSpelling=true, SetLastError=true)]
			public static extern Bool DeleteObject(IntPtr hObject);

			/// <summary>
			/// Switches focus to a specified top-level window.
			/// </summary>
			/// <param name="hWnd">Handle to the window.</param>
			/// <returns>Return bool(0/1)</returns>
			[DllImport("user32.dll")]
			public static extern bool SetForegroundWindow(IntPtr hWnd);
	
			/// <summary>
			/// Da un pitido
			/// </summary>
			/// <param name="type">Tipo de sonido</param>
			[DllImport("user32.dll")]
			private static extern bool MessageBeep(int type);
			
			/// <summary>
			/// Modifica los atributos de styles de la ventana especificada
			/// </summary>
			/// <param name="window">Manejador de la ventana.</param>
			/// <param name="index">Desplazamiento de 4 (8) bytes para cambiar.</param>
			/// <param name="value">Nuevo valor.</param>
			/// <returns>Devuelve el valor previo de los 4(8) bytes.</returns>
			[DllImport("user32.dll")]
			public static extern int SetWindowLong(IntPtr window,int index, int value);		

			/// <summary>
			/// Retrieves information about the specified window.
			/// </summary>
			/// <param name="window">Handle to the window and, indirectly, the class to which the window belongs.</param>
			/// <param name="index">Specifies the zero-based offset to the value to be retrieved</param>
			/// <returns>If successful, returns the requested 32-bit value</returns>
			[DllImport("user32.dll")]
			public static extern int GetWindowLong(IntPtr window, int index);

			/// <summary>
			/// Reproduce un sonido implícito en el sistema, sonido asociado a un evento y definido en las
			/// propiedades de sonidos del sistema (Panel de Control).
			/// </summary>
			/// <param name="lpszSoundName">Nombre del sonido o @SonidoAlerta a reproducir si se utiliza @SonidoAlerta el sonido reproducido será el asignado a las Advertencias</param>
			/// <param name="uFlags">Falg de sistema para la reproducción (Siempre será cero)</param>
			[DllImport("winmm.dll")]
			public static extern int sndPlaySound(string lpszSoundName, int uFlags);

			#endregion
		
	    }


	}
}
