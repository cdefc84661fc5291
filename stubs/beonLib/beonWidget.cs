// Stand-in for the widget library (beonLib) that every Lanzador derives from: a small working
// replacement in plain Windows Forms, with only the members that the widgets call. The widget is a
// borderless form whose surface is a bitmap; a press on it closes, clicks an area or drags.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace beonLib
{
	public class Delegates
	{
		public delegate void WidgetBeforeCloseHandler();
		public delegate void WidgetAfterMoveLocation(int x, int y);
		public delegate void WidgetMouseEventHandler(Message m);
		public delegate void WidgetAreaClick(string nombre);
	}

	public class beonWidget : Form
	{
		// Guardada tal cual: nada la comprueba aquí.
		public static string LICENCIA;

		// Área de cierre, en píxeles relativos al widget.
		public int CerrarX1, CerrarY1, CerrarX2, CerrarY2;

		public event Delegates.WidgetBeforeCloseHandler beonWidget_BeforeClose;
		public event Delegates.WidgetAfterMoveLocation beonWidget_AfterMoveLocation;
		public event Delegates.WidgetMouseEventHandler beonWidget_MouseEvent;
		public event Delegates.WidgetAreaClick beonWidget_AreaClick;

		const int WM_NCLBUTTONDOWN = 0xA1;
		const int WM_NCMOUSEMOVE = 0xA0;

		Bitmap fondo;
		readonly Dictionary<string, Rectangle> areas = new Dictionary<string, Rectangle>();
		bool arrastrando, movido;
		Point cursorInicial, posicionInicial;

		public beonWidget()
		{
			AutoScale = false;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			BackgroundImageLayout = ImageLayout.None;
			DoubleBuffered = true;
		}

		// El widget es un mapa de bits al píxel: sus controles no se escalan con la fuente, ni por
		// AutoScale (en el constructor) ni por AutoScaleMode.
		protected override bool ScaleChildren
		{
			get { return false; }
		}

		protected override void OnLoad(EventArgs e)
		{
			// Sin fondo propio todavía, la imagen del diseñador es la superficie.
			if (fondo == null && BackgroundImage != null)
				beonWidget_CambiarFondo((Bitmap)BackgroundImage);
			base.OnLoad(e);
		}

		public void beonWidget_CambiarFondo(Bitmap bitmap)
		{
			if (bitmap == null)
				return;
			fondo = new Bitmap(bitmap);
			BackgroundImage = fondo;
			ClientSize = fondo.Size;
			Invalidate();
		}

		public Bitmap beonWidget_Fondo()
		{
			return fondo ?? (Bitmap)BackgroundImage;
		}

		public void beonWidget_DrawImage(Bitmap imagen, int x, int y)
		{
			if (fondo == null)
				beonWidget_CambiarFondo(new Bitmap(ClientSize.Width, ClientSize.Height));
			using (Graphics g = Graphics.FromImage(fondo))
				g.DrawImage(imagen, x, y, imagen.Width, imagen.Height);
			Invalidate();
		}

		public Bitmap beonWidget_Capture()
		{
			Bitmap captura = new Bitmap(ClientSize.Width, ClientSize.Height);
			DrawToBitmap(captura, new Rectangle(Point.Empty, ClientSize));
			return captura;
		}

		public Form beonWidget_FormRef(string nombre)
		{
			foreach (Form form in Application.OpenForms)
				if (form.Name == nombre)
					return form;
			return null;
		}

		public void beonWidget_TopMost(bool arriba)
		{
			TopMost = arriba;
		}

		public void beonWidget_HideFromTaskList()
		{
			ShowInTaskbar = false;
		}

		public void beonWidget_AddAreaClick(string nombre, int x1, int y1, int x2, int y2)
		{
			areas[nombre] = Rectangle.FromLTRB(x1, y1, x2, y2);
		}

		public void beonWidget_RemoveAreaClick(string nombre)
		{
			areas.Remove(nombre);
		}

		public void Cerrar()
		{
			if (beonWidget_BeforeClose != null)
				beonWidget_BeforeClose();
		}

		void AvisarRaton(int mensaje)
		{
			if (beonWidget_MouseEvent != null)
				beonWidget_MouseEvent(Message.Create(Handle, mensaje, IntPtr.Zero, IntPtr.Zero));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			AvisarRaton(WM_NCLBUTTONDOWN);
			// El manejador pudo cerrar el programa.
			if (IsDisposed)
				return;
			Point p = e.Location;
			if (p.X >= CerrarX1 && p.X <= CerrarX2 && p.Y >= CerrarY1 && p.Y <= CerrarY2)
			{
				Cerrar();
				return;
			}
			foreach (KeyValuePair<string, Rectangle> area in areas)
			{
				if (p.X >= area.Value.Left && p.X <= area.Value.Right && p.Y >= area.Value.Top && p.Y <= area.Value.Bottom)
				{
					if (beonWidget_AreaClick != null)
						beonWidget_AreaClick(area.Key);
					return;
				}
			}
			arrastrando = true;
			movido = false;
			cursorInicial = Cursor.Position;
			posicionInicial = Location;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (arrastrando)
			{
				Point cursor = Cursor.Position;
				Location = new Point(posicionInicial.X + cursor.X - cursorInicial.X, posicionInicial.Y + cursor.Y - cursorInicial.Y);
				movido = true;
			}
			AvisarRaton(WM_NCMOUSEMOVE);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (!arrastrando)
				return;
			arrastrando = false;
			if (movido && beonWidget_AfterMoveLocation != null)
				beonWidget_AfterMoveLocation(Left, Top);
		}
	}
}
