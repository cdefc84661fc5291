/*
 * Shortens text to fit a width, ending it with "..." when it is cut.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace WidgetRSS
{
	/// <summary>
	/// Recorta texto
	/// </summary>
	public class RecortaTexto
	{
		public RecortaTexto()
		{}

		public static string Recorta(Control c, string unString)
		{
			return Recorta(c.Width, c.Height, c.Font, unString);
		}

		public static string Recorta(int boxWidth, int boxHeight, Font unaFont, string s)
		{
			Image img = new Bitmap(1,1);
			Graphics g = Graphics.FromImage(img);

			// Medimos el string
			int idx = 1;
			// Grows the prefix until it measures at least boxWidth - 20 px or covers the whole
			// string; empty input skips both steps.
			while (idx < s.Length && (Convert.ToInt32(g.MeasureString(s.Substring(0, idx), unaFont, boxWidth).Width) < (boxWidth - 20))) 
				idx++;

			g.Dispose(); 
			img.Dispose();

			if (idx < s.Length)
			{
				String[] words = s.Substring(0, idx).Split(' ');
				// The last, possibly partial, word becomes "...", so a cut at "Hola mun" gives
				// "Hola ...".
				words[words.Length - 1] = "...";
				s = String.Join(" ", words);
			}
			return s;
		}
	}
}
