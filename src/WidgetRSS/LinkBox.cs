/*
 * Shows one link line: a bullet picture, hidden by default, at the left and a LinkText label 14 px
 * to its right, which this control stretches to fill its width. Text, Url, ForeColor and LaunchUrl
 * pass through to the label, and setting Text shortens it to fit the label's current width using
 * RecortaTexto.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WidgetRSS
{
	public class LinkBox : UserControl
	{
		public System.Windows.Forms.PictureBox BulletPicture;
		private WidgetRSS.LinkText LabelLink;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the full text as last assigned, while the Text getter returns the shortened label
		/// text instead.
		/// </summary>
		private string _Text;

		public LinkBox()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			this.SizeChanged += new System.EventHandler(this.LinkBox_SizeChanged);
			this.Cursor = Cursors.Hand;
			this.BackColor = Color.Fuchsia;
			// The handler is attached first, so this resize fires it and the label becomes 240 -
			// 14 = 226 px wide.
			this.Size = new Size(240, 15);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.BulletPicture = new System.Windows.Forms.PictureBox();
			this.LabelLink = new LinkText();
			this.SuspendLayout();
			// 
			// BulletPicture
			// 
			this.BulletPicture.Location = new System.Drawing.Point(0, 4);
			this.BulletPicture.Name = "BulletPicture";
			this.BulletPicture.Size = new System.Drawing.Size(8, 8);
			this.BulletPicture.TabIndex = 2;
			this.BulletPicture.TabStop = false;
			this.BulletPicture.Visible = false;
			// 
			// LabelLink
			// 
			this.LabelLink.Location = new System.Drawing.Point(14, 0);
			this.LabelLink.Name = "LabelLink";
			this.LabelLink.Size = new System.Drawing.Size(344, 20);
			this.LabelLink.TabIndex = 3;
			this.LabelLink.Text = "LabelLink";
			// 
			// LinkBox
			// 
			this.Controls.Add(this.LabelLink);
			this.Controls.Add(this.BulletPicture);
			this.Name = "ControlVideo";
			this.Size = new System.Drawing.Size(386, 24);
			this.ResumeLayout(false);
		}
		#endregion

		public override string Text 
		{
			get {return LabelLink.Text;}
			set	
			{	
				// Truncation uses the label width at the moment of assignment; the text is not cut
				// again when the control is resized later.
				LabelLink.Text = RecortaTexto.Recorta (this.LabelLink, value);
				_Text = value;
			}
		}

		
		public string Url
		{
			get {return LabelLink.Url;}
			set	{LabelLink.Url = value;}
		}

		public void LaunchUrl()
		{
			LabelLink.LaunchUrl();
		}
		
		public override Color ForeColor
		{
			get {return LabelLink.ForeColor;}
			set	{LabelLink.ForeColor = value;}
		}

		public System.Drawing.Image Bullet
		{
			get {return BulletPicture.Image;}
			set {BulletPicture.Image = value; }
		}

		/// <summary>
		/// Calcula el ancho total en pixels de un objeto
		/// </summary>
		/// <returns>Ancho total en pixels</returns>
		public int TextSizePx()
		{
			int iWStr;
			Image img = new Bitmap(1,1);
			Graphics g = Graphics.FromImage(img);
			// Measures the displayed, possibly shortened, text, wrapped at the control width.
			iWStr = Convert.ToInt32(g.MeasureString(this.Text, this.Font, this.Width).Width);
			g.Dispose(); 
			img.Dispose();

			return iWStr;
		}
		
		private void LinkBox_SizeChanged(object sender, System.EventArgs e)
		{
			LabelLink.Width = this.Width - LabelLink.Location.X;
		}

	}

}
