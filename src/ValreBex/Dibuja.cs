/*
 * Draws onto caller-supplied bitmaps with GDI+: images, filled squares and rectangles, and text
 * with an optional drop shadow. Each method modifies the bitmap it receives and returns that same
 * object. PonCuadrado, PonRectangulo and PonTexto turn six-digit hex strings into Color values
 * through ColorRGB. PosX and PosY act as a drawing cursor that Posicionar sets and PonCuadrado and
 * PonTexto read. The two bold fonts are rebuilt from Fuente and Tamano on each text call or
 * measurement.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace ValreBex
{
	/// <summary>
	/// Summary description for Dibuja.
	/// </summary>

	public class Dibuja
	{
	public string   Fuente;
	public string   ColorFuente;
	public int      Tamano;
	public bool     Sombra;
	public int      PosX;
	public int      PosY;
	public Font     drawFont;
	public Font     drawSFont;
  /// <summary>
  /// When true, PonTexto replaces PosX with a centered value, so the cursor stays moved for later
  /// calls.
  /// </summary>
  public bool Center;
  public int OffSetX;
  public bool Wrap;

    
    
		// Constricción
		public Dibuja()
		{
			this.Fuente = "Arial";
			this.Tamano = 12;
			this.ColorFuente = "FFFFFF";
			this.Sombra = true;
      this.Center = false;
			this.PosX = 10;
			this.PosY = 10;
      this.OffSetX = 0;
      this.Wrap = false;
		
			drawSFont   = new Font(this.Fuente, this.Tamano, FontStyle.Bold); 
		  drawFont    = new Font(this.Fuente, this.Tamano, FontStyle.Bold); 
		}
	
		// Convierte cadena con color hexadecimal a RGB
		public Color ColorRGB(string txtColor)
		{
			try
				{
					Color visColor;
					// Any parse or length failure in these three lines is rethrown as
					// InvalidCastException. For example, "FF8000" gives R=255, G=128, B=0, and
					// characters past the sixth are ignored.
					int   R = (int) Convert.ToUInt32(txtColor.Substring(0,2), 16);
					int   G = (int) Convert.ToUInt32(txtColor.Substring(2,2), 16);
					int   B = (int) Convert.ToUInt32(txtColor.Substring(4,2), 16);
					visColor  = Color.FromArgb(R,G,B);
					
					return visColor;
				}
				catch
				{
					throw new System.InvalidCastException("Color RGB no valido");
				}
		}


		// Pone una imagen sobre el Bitmap 
		public Bitmap PonImagen(Bitmap BitBase, Bitmap BitImagen, int PosX, int PosY)
		{
			Graphics   drawGraph = Graphics.FromImage(BitBase);

			drawGraph.DrawImage(BitImagen, PosX, PosY, BitImagen.Width, BitImagen.Height);
			
			drawGraph.Dispose();
			return BitBase;				
		}
		
		// Pone un cuadrado sobre el Bitmap 
		public Bitmap PonCuadrado(Bitmap BitBase, string color)
		{
			Graphics drawGraph = Graphics.FromImage(BitBase);

			Color		clrColor = ColorRGB(color);

			Pen			myPen   = new Pen(clrColor);
			SolidBrush	myBrush = new SolidBrush(ColorRGB(color));

			// The square is 15 by 15 pixels, drawn 5 pixels right of the cursor.
			drawGraph.FillRectangle(myBrush, PosX+5, PosY, 15, 15);

			myPen.Dispose();
			myBrush.Dispose();
			drawGraph.Dispose();
			return BitBase;				
		}

    // Pone un rectangulo sonbre el Bitmap
    public Bitmap PonRectangulo (Bitmap BitBase, string color, int iniX, int iniY, int finX, int finY)
    {
      Graphics drawGraph = Graphics.FromImage(BitBase);

			Color		clrColor  = ColorRGB(color);

			Pen			myPen     = new Pen(clrColor);
			SolidBrush	myBrush   = new SolidBrush(ColorRGB(color));

      // The last two arguments reach FillRectangle as width and height, so finX and finY are sizes
      // measured from iniX and iniY.
      drawGraph.FillRectangle(myBrush, iniX, iniY, finX, finY);
    
      myPen.Dispose();
      myBrush.Dispose();
      drawGraph.Dispose();
      return BitBase;				
    }

    //Posiciona el cursor
    public void Posicionar(int X, int Y)
    {
      this.PosX = X;
      this.PosY = Y;
    }

		// Pincha el texto en el Bitmap 
		public Bitmap PonTexto(Bitmap BitBase, string Texto)
		{
			Color   clrColorF  = ColorRGB(this.ColorFuente);

			Graphics   drawGraph = Graphics.FromImage(BitBase);
			drawGraph.SmoothingMode = SmoothingMode.HighQuality;

			// The fonts are rebuilt on every call, so changes to Fuente or Tamano made after
			// construction take effect. The previous ones are released first.
			drawSFont.Dispose();
			drawFont.Dispose();
			drawSFont   = new Font(this.Fuente, this.Tamano, FontStyle.Bold); 
			drawFont    = new Font(this.Fuente, this.Tamano, FontStyle.Bold); 
				
      SizeF tam;
      int anchoTexto;

      if (this.Center)
      {
        tam = this.AnchoFuente(BitBase, Texto); 
        anchoTexto = (int)tam.Width;
        // Centers on the bitmap width and adds half of OffSetX: a 200-pixel bitmap with 120-pixel
        // text and OffSetX 10 gives 40 + 5 = 45.
        this.PosX = ((BitBase.Width - anchoTexto)/2) + this.OffSetX/2;
      }
            

			if (this.Sombra)
				{
					
					// The shadow is drawn first, one pixel down and right in a translucent grey,
					// so the main text is painted over it.
					SolidBrush shadowBrush  = new SolidBrush(Color.FromArgb(205,107,107,109));
					StringFormat shadowFormat = new StringFormat();
          shadowFormat.FormatFlags = StringFormatFlags.NoWrap;
					drawGraph.DrawString(Texto, this.drawSFont, shadowBrush, this.PosX+1, this.PosY+1,shadowFormat);
					shadowBrush.Dispose();
					shadowFormat.Dispose();
				}

			SolidBrush		fontBrush  = new SolidBrush(clrColorF);

			StringFormat fontFormat = new StringFormat();

      if(!this.Wrap)
      {
      fontFormat.FormatFlags = StringFormatFlags.NoWrap;
      drawGraph.DrawString(Texto, this.drawFont, fontBrush, this.PosX, this.PosY, fontFormat);
			}
      else
      {
        // Wrapped text is laid out in a fixed 240 by 30 box at the cursor, and text beyond that
        // box is clipped.
        RectangleF rect = new RectangleF(new Point(this.PosX, this.PosY), new SizeF(new Point(240,30)));  
        drawGraph.DrawString(Texto, this.drawFont, fontBrush, rect, fontFormat);
      }
				
			fontBrush.Dispose();
			fontFormat.Dispose();
			drawGraph.Dispose();
			return BitBase;				
		}

    // Retorna el ancho de la fuente
    public SizeF AnchoFuente(Bitmap bitmap, string texto)
    {
      drawSFont.Dispose();
      drawFont.Dispose();
      // Measuring with a font rebuilt from the current Fuente and Tamano keeps the width in step
      // with what PonTexto draws.
      drawSFont   = new Font(this.Fuente, this.Tamano, FontStyle.Bold); 
			drawFont    = new Font(this.Fuente, this.Tamano, FontStyle.Bold);
      SizeF size;
      Graphics   drawGraph = Graphics.FromImage(bitmap);
      size = drawGraph.MeasureString(texto, this.drawSFont);
      drawGraph.Dispose();
      return size;
    }

    
	}
}
