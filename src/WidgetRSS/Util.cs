using System;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Drawing;

namespace WidgetRSS
{
	/// <summary>
	/// Utilidades
	/// </summary>
	internal class Util
	{
        public Util()
        {
		}
        
		/// <summary>
		/// Each character comes from 4 random bytes scaled into [0, 1): floor(26 * v + 65) always
		/// falls in 65..90, which is 'A'..'Z'. For example, v = 0.5 gives 78, which is 'N'. A size
		/// of 0 returns "".
		/// </summary>
		public string RandomString( int size, bool lowerCase) 
		{
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            byte[] buffer = new byte[4];
            for( int i = 0; i < size; i++) 
			{
                random.GetBytes(buffer);
                double valor = BitConverter.ToUInt32(buffer, 0) / 4294967296.0;
                char ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * valor + 65)));
                builder.Append(ch);
            }

            if(lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }

		public Bitmap ImagenDeRecursos(string nombreRecurso)
		{
			// Asigna y carga la DLL
			String nombreExe = System.Reflection.Assembly.GetExecutingAssembly().Location;
			nombreExe = nombreExe.Substring(0, nombreExe.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);     
			// The library is loaded from the folder of the running assembly. A missing resource
			// shows its name in a message box and returns null.
			Assembly assemblyToLoad = Assembly.LoadFile (nombreExe + "\\Complementos.dll") ;
        
			System.IO.Stream ioStream = assemblyToLoad.GetManifestResourceStream (nombreRecurso);
			if (ioStream == null)
			{
				MessageBox.Show(nombreRecurso);
				return null;
			}
			return (Bitmap) System.Drawing.Image.FromStream(ioStream);
		}

		/// <summary>
		/// Convierte cadena hexadecimal de color en objeto Color.
		/// </summary>
		/// <param name="txtColor">Cadena Hexadecimal</param>
		/// <returns>Color</returns>
		public Color ColorRGB(string txtColor)
		{
			Color objColor;
   
			try 
			{				
				int valueRojo = (int)System.Convert.ToUInt32(txtColor.Substring(0,2), 16);
				int valueVerde  = (int)System.Convert.ToUInt32(txtColor.Substring(2,2), 16);
				int valueAzul  = (int)System.Convert.ToUInt32(txtColor.Substring(4,2), 16);
    
				objColor = Color.FromArgb(valueRojo, valueVerde, valueAzul);
				return objColor;	
			}
			catch
			{
				objColor = Color.Gray;
				return objColor;
			} 
		}

		/// <summary>
		/// Hash a string using dotnet built-in MD5 crypto
		/// </summary>
		/// <param name="strToEncrypt">string to be hashed</param>
		/// <returns>hashed value as a String</returns>
		public String encryptString(string strToEncrypt)
		{
			// First we need to turn the input string into a byte array.
			System.Text.UTF8Encoding  encoding=new System.Text.UTF8Encoding();
			byte[] clave =encoding.GetBytes(strToEncrypt);

			// Then, we need to turn the input into Hashed bytes
			MD5CryptoServiceProvider crytoServiceProvider=new MD5CryptoServiceProvider();
			// MD5 always yields 16 bytes, so the hex string is 32 lowercase characters.
			byte[] hashedBytes=crytoServiceProvider.ComputeHash(clave);

			string hashedKey = "";
			// Now Iterate through each hashed byte and format it as a
			// hexadecimal string.
			for(int cnt=0;cnt<hashedBytes.Length;cnt++)
				hashedKey+=Convert.ToString(hashedBytes[cnt],16).PadLeft(2,'0'); // data format

			return hashedKey.PadLeft(32,'0');
		}
	}
}
