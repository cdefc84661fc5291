using System;
using System.Windows.Forms;
using System.Drawing;


namespace WidgetRSS
{
	/// <summary>
	/// Contiene valores globales y definiciones globales
	/// </summary>
	public class Global
	{
		#region Vbles. globales
		public static MetaClient.ClientConex Conexion;
            
		// Por defecto, los valores para conectar con el servidor y el puerto
		public static string ClaveConexion = "YOUR_CONNECTION_KEY";
		/// <summary>
		/// Default server and port for the connection. Code that connects reads these static
		/// fields, so changes apply only before the connection is built.
		/// </summary>
		public static string ServerAddress = "powerbox.widgets.example";
		public static int ServerPort = 8082;
		/// <summary>
		/// Comprueba si tenemos conexión, por defecto a false, 
		/// la conexión se comprueba cuando abrimos el complmento
		/// semaforo
		/// </summary>
		public static bool HayConexion = false;

		#endregion
		public static string feedUrl = "http://feeds.example/feed/";
		/// <summary>
		/// 1800000 ms is 30 minutes.
		/// </summary>
		public static int IntervaloComprobacion = 1800000; // Cada media hora


		#region Vbles. para el bloqueo
            
		// Licencia del Widget
		public static string Lic = "";

		//Dirección del servidor donde se comprueba la validez de la licencia
		public static string bloqueoURL = "http://factory.widgets.example/rss.aspx?Lic=";
                        
		// Indicador de bloqueo
		public static bool Bloqueado = false;
		
		#endregion
		
		#region Vbles. generales compatibles con la version 1

		// Descripción de lo que ocurre cuando está bloqueado
		public static string Descripcion = "";

		// Enlace del logo
		public static string logoURL = "http://www.widgets.example";

		// Enlace de la Organización
		public static string organizacionURL = "http://www.widgets.example/";
        
		// Nombre del Widget
		public static string NombreAplicacion = "Template";
		// Version del widget
		public static string Version = "1.0";
		#endregion

		#region Configuracion avanzada
		/// <summary>
		/// 8000 ms is 8 seconds.
		/// </summary>
		public static int TmpReconexion = 8000;//milisegundos
		public static int IntervaloActualizacion = 1800000; //milisegundos 30 minutos
		public static string Clave = "YOUR_KEY";
		
		#endregion
		/// <summary>
		/// Puts the bitmap flush with the right edge of the primary screen, 23 pixels above its
		/// bottom. For example, a 1920x1080 screen and a 200x100 image give (1720, 957).
		/// </summary>
		public static System.Drawing.Point PuntoInicial(System.Drawing.Bitmap btmFondo)
		{
			Point puntoInicial = new Point();
			puntoInicial.X = Screen.PrimaryScreen.Bounds.Width - btmFondo.Width;
			puntoInicial.Y = Screen.PrimaryScreen.Bounds.Height - btmFondo.Height - 23;

			return puntoInicial;
		}

		
	}

}
