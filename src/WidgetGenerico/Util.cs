/*
 * Provides independent helpers for widget forms. They fill Spanish month names and day letters at
 * construction, and load bitmaps from Complementos.dll resources or from a URL. They also shrink
 * images into a fixed box, escape text for markup, place a form beside a parent, and check strings
 * and email addresses.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Imaging;
namespace WidgetGenerico
{
	public class Util
	{
		private bool Terror = false;

		/// <summary>
		/// After construction, NombreMes index 0 is "Enero" and 11 is "Diciembre", and LetraDia
		/// holds seven letters from "L" to "D".
		/// </summary>
		public Util()
		{
			NombreMes.Add("Enero");
			NombreMes.Add("Febrero");
			NombreMes.Add("Marzo");
			NombreMes.Add("Abril");
			NombreMes.Add("Mayo");
			NombreMes.Add("Junio");
			NombreMes.Add("Julio");
			NombreMes.Add("Agosto");
			NombreMes.Add("Septiembre");
			NombreMes.Add("Octubre");
			NombreMes.Add("Noviembre");
			NombreMes.Add("Diciembre");
			LetraDia.Add("L");
			LetraDia.Add("M");
			LetraDia.Add("X");
			LetraDia.Add("J");
			LetraDia.Add("V");
			LetraDia.Add("S");
			LetraDia.Add("D");
		}

		/// <summary>
		/// Loads Complementos.dll from the folder of the executing assembly and reads a manifest
		/// resource by its exact name. A missing resource shows a message box and returns null.
		/// </summary>
		public Bitmap ImagenDeRecursos(String nombreRecurso)
		{
			String directorio = System.Reflection.Assembly.GetExecutingAssembly().Location;
			directorio = directorio.Substring(0, directorio.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
			System.Reflection.Assembly miAssembly;
            miAssembly = System.Reflection.Assembly.LoadFile(directorio + @"Complementos.dll");
			System.IO.Stream fs = miAssembly.GetManifestResourceStream(nombreRecurso);
			if (fs == null)
			{
				System.Windows.Forms.MessageBox.Show("No se encuentra:" + directorio + nombreRecurso);
				return (null);
			}
			else
			{
				return ((System.Drawing.Bitmap)(System.Drawing.Image.FromStream(fs)));
			}

		}


		/// <summary>
		/// On any download or decode failure, returns a 200x200 white bitmap, so callers always
		/// receive an image.
		/// </summary>
		public Bitmap ImageFromWeb(string archivo)
		{
			Byte[] databytes;
			System.Net.WebClient wClient = new System.Net.WebClient();
			Bitmap fondo = null;
			try
			{
				databytes = wClient.DownloadData(archivo);
				MemoryStream imageData = new MemoryStream();
				imageData.Write(databytes, 0, databytes.Length);
				imageData.Position = 0;
				fondo = (Bitmap)Bitmap.FromStream(imageData);
			}
			catch
			{
				System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.White);
				Bitmap btmFondo;
				btmFondo = new Bitmap(200, 200);
				Graphics gr = System.Drawing.Graphics.FromImage(btmFondo);
				gr.FillRectangle(sb, 0, 0, 200, 200);
				gr.Dispose();
				sb.Dispose();
				fondo = btmFondo;
			}
			return (fondo);
		}


		//	 Method to make Thumb nail Image





		public Image FixedSize(Image imgPhoto, int Width, int Height)
		{
			int sourceWidth  = imgPhoto.Width;
			int sourceHeight = imgPhoto.Height;
			int sourceX      = 0; 
			int  sourceY     = 0;
			int destX        = 0; 
			int destY        = 0;
			float nPercent   = 0;
			float nPercentW  = 0;
			float nPercentH  = 0;
			Bitmap bmPhoto;

			// Only shrinks an image. One that already fits is returned as the same object cast to
			// Bitmap. Otherwise it is scaled by the smaller ratio and centred on a white canvas.
			// For example, 400x200 into 100x100 gives ratios 0.25 and 0.5, so the image is drawn
			// at 100x50 at (0,25).
			if (imgPhoto.Width > Width || imgPhoto.Height > Height)
			{
				nPercentW = ((float)Width / (float)sourceWidth);
				nPercentH = ((float)Height / (float)sourceHeight);

				if(nPercentH < nPercentW)
				{
					nPercent = nPercentH;
					destX = System.Convert.ToInt16((Width - 
						(sourceWidth * nPercent))/2);
				}
				else
				{
					nPercent = nPercentW;
					destY = System.Convert.ToInt16((Height - 
						(sourceHeight * nPercent))/2);
				}

				int destWidth    = (int)(sourceWidth * nPercent);
				int destHeight   = (int)(sourceHeight * nPercent);

				bmPhoto = new Bitmap(Width, Height,
					PixelFormat.Format24bppRgb);
				bmPhoto.SetResolution(imgPhoto.HorizontalResolution,
					imgPhoto.VerticalResolution);

				Graphics grPhoto = Graphics.FromImage(bmPhoto);
				grPhoto.Clear(Color.White);
				grPhoto.CompositingQuality = 
					CompositingQuality.HighQuality;
				grPhoto.SmoothingMode = SmoothingMode.HighQuality;
				grPhoto.InterpolationMode = InterpolationMode.HighQualityBicubic;
				grPhoto.DrawImage(imgPhoto,
					new Rectangle(destX,destY,destWidth,destHeight),
					new Rectangle(sourceX,sourceY,sourceWidth,sourceHeight),
					GraphicsUnit.Pixel);

				grPhoto.Dispose();
			}
			else
			{
				bmPhoto = (Bitmap)imgPhoto;
			}
			return bmPhoto;
		}


		/// <summary>
		/// &amp;quot; and &lt;br&gt; variants are turned into quotes and newlines before the
		/// escaping steps. "&amp;" is escaped first so later entities are not double-escaped. For
		/// example, `a&amp;quot;b&lt;br&gt;` becomes `a&amp;quot;b` plus a newline.
		/// </summary>
		public String LimpiaCadena(String str)
		{
			string l_sNew = "";
			l_sNew = str.Trim();
			l_sNew = l_sNew.Replace("&quot;", "\"");
			l_sNew = l_sNew.Replace("<BR>", "\n");
			l_sNew = l_sNew.Replace("<Br>", "\n");
			l_sNew = l_sNew.Replace("<bR>", "\n");
			l_sNew = l_sNew.Replace("<br>", "\n");
			l_sNew = l_sNew.Replace("&", "&amp;");
			l_sNew = l_sNew.Replace("<", "&lt;");
			l_sNew = l_sNew.Replace(">", "&gt;");
			l_sNew = l_sNew.Replace("\"", "&quot;");
			return l_sNew;
		}


		public System.Collections.ArrayList NombreMes = new System.Collections.ArrayList(12);
		public System.Collections.ArrayList LetraDia = new System.Collections.ArrayList(6);


		/// <summary>
		/// Places the form above the parent, or below it when it would pass the top of the screen.
		/// When it would pass the right edge of the primary screen, it is shifted left so the right
		/// edges align. For example, with parent Top 50 and a 100-high image, y becomes Top plus
		/// Height.
		/// </summary>
		public Point Posicionar(Form Padre, Bitmap fondo)
		{
			Point pto;
			pto = new Point();
			int x = Padre.Left;
		
		
			int y;
			if (Padre.Top - fondo.Height < 0)
			{
				y = Padre.Top + Padre.Height;
			}
			else
			{
				y = Padre.Top - fondo.Height;

			}
			if (Padre.Left + fondo.Width > Screen.PrimaryScreen.Bounds.Width)
			{
				x = Padre.Left - (fondo.Width - Padre.Width);
			}

			pto.X = x;
			pto.Y = y;
			return (pto);
		}
		/// <summary>
		/// Places the form to the parent's left when it fits with x above 0, otherwise at the
		/// parent's right edge, always at the parent's top.
		/// </summary>
		public Point PosicionarLado(Form Padre, Bitmap fondo)
		{
			Point pto;
			pto = new Point();
			int x;
			int y = Padre.Top;
			if (Padre.Left - fondo.Width > 0)
			{
				x = Padre.Left - fondo.Width;
			}
			else
			{
				x = Padre.Left + Padre.Width;
			}

			pto.X = x;
			pto.Y = y;
			return (pto);
		}

		public Boolean SoloLetrasyNumeros(String s)
		{
			//Devuelve True si la cadena sólo tiene letras y números

			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				// Accepts only ASCII a-z, A-Z and 0-9, so accented letters fail, and an empty
				// string returns true.
				if ((c < 97 || c > 122) && (c < 65 || c > 90) && (c < 48 || c > 57))
				{
					return false;
				}
			}
			return true;
		}
		public bool CheckEmail(string email)
		{
			// The local part is either unquoted without special characters or a quoted string. The
			// domain is either a bracketed dotted IPv4 literal or dotted labels ending in two or
			// more letters.
			String pattern = "^(([^<>()[\\]\\\\.,;:\\s@\\\"]+(\\.[^<>()[\\]\\\\.,;:\\s@\\\"]+)*)|(\\\".+\\\"))@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\])|(([a-zA-Z\\-0-9]+\\.)+[a-zA-Z]{2,}))$";
			System.Text.RegularExpressions.Regex regex =
			   new System.Text.RegularExpressions.Regex(pattern);
			return regex.IsMatch(email);
		}
	}
}
