/*
 * Shows a small fixed tool window holding a message and an accept button, placed over the center
 * of a parent form. The window disposes itself when the button is clicked or when the parent
 * closes, and it ignores double-clicks on its title bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

namespace ValreBex
{
	/// <summary>
	/// Descripción breve de WinAlerta.
	/// </summary>
	public class WinAlerta : System.Windows.Forms.Form
	{
		private Form Padre;
		private System.Windows.Forms.Label labTexto;
		private System.Windows.Forms.Button botCerrar;
		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.Container components = null;

		public WinAlerta(Form Padre, string Mensaje)
		{
			this.Padre = Padre;

			InitializeComponent();
			// The alert is disposed when its parent closes. Dispose takes the handler off Padre.
			this.Padre.Closed += new EventHandler(Padre_Closed);

			//Centrar la ventana
			StartPosition = FormStartPosition.Manual;
			// Example: a parent at Left 100 and Width 400 with a 200-wide alert gives left 200.
			int left = Padre.Left + (Padre.Width - this.Width) / 2;
			int top  = Padre.Top  + (Padre.Height - this.Height) / 2;
			Location = new Point(left, top);

			labTexto.Text = Mensaje;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				this.Padre.Closed -= new EventHandler(Padre_Closed);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WinAlerta));
			this.labTexto = new System.Windows.Forms.Label();
			this.botCerrar = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// labTexto
			// 
			this.labTexto.BackColor = System.Drawing.Color.Transparent;
			this.labTexto.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labTexto.ForeColor = System.Drawing.Color.Tomato;
			this.labTexto.Location = new System.Drawing.Point(12, 47);
			this.labTexto.Name = "labTexto";
			this.labTexto.Size = new System.Drawing.Size(176, 50);
			this.labTexto.TabIndex = 1;
			this.labTexto.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// botCerrar
			// 
			this.botCerrar.BackColor = System.Drawing.Color.Gray;
			this.botCerrar.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.botCerrar.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.botCerrar.ForeColor = System.Drawing.Color.White;
			this.botCerrar.Location = new System.Drawing.Point(61, 109);
			this.botCerrar.Name = "botCerrar";
			this.botCerrar.Size = new System.Drawing.Size(80, 20);
			this.botCerrar.TabIndex = 5;
			this.botCerrar.Text = "Aceptar";
			this.botCerrar.Click += new System.EventHandler(this.botCerrar_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Location = new System.Drawing.Point(85, 6);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(32, 32);
			this.panel1.TabIndex = 6;
			// 
			// WinAlerta
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(200, 140);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.botCerrar);
			this.Controls.Add(this.labTexto);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "WinAlerta";
			this.ResumeLayout(false);
		}
		#endregion

		private void Padre_Closed(object sender, EventArgs e)
		{
			// Dispose() routes to the Dispose(bool) override, which also unhooks this handler from
			// Padre.
			base.Dispose();
		}

		private void botCerrar_Click(object sender, EventArgs e)
		{
			base.Dispose();
		}

		// ignora el doble clic sobre el titulo de la ventana
		protected override void WndProc(ref Message m)
		{
			// Returning without calling base drops the message, so no default double-click action
			// occurs.
			if(m.Msg == 0xA3)
			{
				return;
			}
			base.WndProc(ref m);
		}
	}
}
