/*
 * Drives the ValreBex translator form with the local test server: translating text, failing
 * without a server, collapsing, opening address translations and the logo, the shared edit menu
 * and the one-time help popup. The extern alias keeps ValreBex's WidgetRSS.Global apart from the
 * type of the same name used by the RSS tests. Widget(instancia) starts the server and shows the
 * Lanzador for that instance number. Traducir fills txtOrigen and clicks the translate spot, after
 * which tests poll txtDestino, Extendido and Cargando through Entorno.Campo. RegWidget values are
 * keyed by program and instance, so the help test can configure instance 2 on its own.
 */
extern alias valrebex;
using System.Windows.Forms;
using valrebex::ValreBex;
using Xunit;
using Common;
using Global = valrebex::WidgetRSS.Global;

namespace Widgets.Tests
{
	/// <summary>ValreBex: traducir un texto (V1) o una página (V2), el menú de edición (V3), la
	/// ayuda (V4) y recoger el widget (V5).</summary>
	[Collection("Widgets")]
	[Trait("Programa", "ValreBex")]
	public class ValreBexTests
	{
		public ValreBexTests()
		{
			Entorno.Preparar();
		}

		static Form Widget(int instancia)
		{
			Entorno.UsarServidor();
			Start.idioma = "es";
			Lanzador widget = new Lanzador("ValreBex.exe", instancia, "es");
			Entorno.Mostrar(widget);
			return widget;
		}

		/// <summary>
		/// The point (200,100) is where hovering shows the "Traducir" help, so this click lands on
		/// the translate control.
		/// </summary>
		static void Traducir(Form widget, string texto)
		{
			Entorno.Campo<RichTextBox>(widget, "txtOrigen").Text = texto;
			Entorno.Pulsar(widget, 200, 100);
		}

		/// <summary>Traduce con los accesos entre hilos vigilados y espera el resultado y el fin de la
		/// carga.</summary>
		static void TraducirConControlDeHilos(Form widget, string texto, string resultado)
		{
			// With this flag on, WinForms throws InvalidOperationException when a control is
			// touched from a thread other than the one that created it, so an off-thread update of
			// txtDestino would break the wait. The finally turns it off again for later tests.
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				Traducir(widget, texto);
				Assert.True(Entorno.Esperar(() => Entorno.Campo<RichTextBox>(widget, "txtDestino").Text == resultado));
				Assert.True(Entorno.Esperar(() => !Entorno.Campo<bool>(widget, "Cargando")));
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
			}
		}

		[Fact]
		public void TraduceElTextoYSeExtiende()
		{
			using (Form widget = Widget(1))
			{
				Assert.True(Global.HayConexion);
				Traducir(widget, "the cat is big");
				Assert.True(Entorno.Esperar(() => Entorno.Campo<RichTextBox>(widget, "txtDestino").Text == "el gato es grande"));
				Assert.True(Entorno.Campo<bool>(widget, "Extendido"));
				Assert.True(Entorno.Campo<RichTextBox>(widget, "txtDestino").Visible);

				// Otra vez, ya extendido: los controles solo se tocan en su hilo y el alto no crece.
				int alto = Entorno.Campo<System.Drawing.Rectangle>(widget, "Lienzo").Height;
				TraducirConControlDeHilos(widget, "the dog is small", "el perro es pequeño");
				Assert.Equal(alto, Entorno.Campo<System.Drawing.Rectangle>(widget, "Lienzo").Height);
			}
		}

		[Fact]
		public void SinServidorSeAvisaDelFalloYParaElEngranaje()
		{
			using (Form widget = Widget(1))
			{
				// Routes default-proxied requests to loopback port 1, so the translation cannot
				// reach the server.
				System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("127.0.0.1", 1);
				Traducir(widget, "the cat is big");
				Assert.True(Entorno.Esperar(() => Entorno.Campo<RichTextBox>(widget, "txtDestino").Text == "[Translation failed]"));
				Assert.False(Entorno.Campo<bool>(widget, "Cargando"));

				// An address goes down the page path and reports its own failure text, different
				// from the plain-text one above.
				TraducirConControlDeHilos(widget, "http://www.example.com/", "[Translation Failure]");
			}
		}

		[Fact]
		public void RecogerVuelveALaAlturaInicial()
		{
			using (Form widget = Widget(1))
			{
				Traducir(widget, "hello world");
				Assert.True(Entorno.Esperar(() => Entorno.Campo<bool>(widget, "Extendido")));
				Entorno.Pulsar(widget, 165, 195);
				Assert.True(Entorno.Esperar(() => !Entorno.Campo<bool>(widget, "Extendido")));
				// 132 is the collapsed client height, and txtDestino is hidden again.
				Assert.Equal(132, widget.ClientSize.Height);
				Assert.False(Entorno.Campo<RichTextBox>(widget, "txtDestino").Visible);
			}
		}

		[Fact]
		public void UnaDireccionSeAbreTraducidaEnElNavegadorYElLogoTambien()
		{
			using (Form widget = Widget(1))
			{
				Traducir(widget, "http://www.example.com/");
				// An address is opened in the browser as a page-translation request,
				// percent-encoded (for example "://" becomes "%3A%2F%2F") and with from=en and
				// to=es.
				Assert.True(Entorno.Abierta("http://powerbox.widgets.example/traducir?url=http%3A%2F%2Fwww.example.com%2F&from=en&to=es"));
				Entorno.Pulsar(widget, 270, 105);
				Assert.True(Entorno.Abierta(Global.logoURL));
			}
		}

		[Fact]
		public void CopiarPegarYSeleccionarTodo()
		{
			using (Form widget = Widget(1))
			{
				RichTextBox origen = Entorno.Campo<RichTextBox>(widget, "txtOrigen");
				RichTextBox destino = Entorno.Campo<RichTextBox>(widget, "txtDestino");
				ContextMenu menu = Entorno.Campo<ContextMenu>(widget, "contextMenu");
				origen.Text = "hola mundo";
				destino.Text = "adiós";

				// Con el portapapeles vacío el menú se abre, sin Pegar.
				Clipboard.Clear();
				// The menu is shared. Raising OnEnter on a box makes it the menu's target, and
				// items 0, 1 and 2 act as Copy, Paste and Select all.
				Entorno.Llamar(origen, "OnEnter", System.EventArgs.Empty);
				Entorno.Llamar(menu, "OnPopup", System.EventArgs.Empty);
				Assert.False(menu.MenuItems[1].Enabled);
				menu.MenuItems[2].PerformClick();
				Assert.Equal("hola mundo", origen.SelectedText);
				menu.MenuItems[0].PerformClick();
				Assert.Equal("hola mundo", Clipboard.GetText());
				Entorno.Llamar(menu, "OnPopup", System.EventArgs.Empty);
				Assert.True(menu.MenuItems[1].Enabled);

				Entorno.Llamar(destino, "OnEnter", System.EventArgs.Empty);
				menu.MenuItems[2].PerformClick();
				Assert.Equal("adiós", destino.SelectedText);
				menu.MenuItems[1].PerformClick();
				// Pasting into txtDestino leaves "adiós" unchanged, and Paste stays disabled there
				// even with text on the clipboard.
				Assert.Equal("adiós", destino.Text);
				Entorno.Llamar(menu, "OnPopup", System.EventArgs.Empty);
				Assert.False(menu.MenuItems[1].Enabled);

				Entorno.Llamar(origen, "OnEnter", System.EventArgs.Empty);
				origen.Select(4, 0);
				menu.MenuItems[1].PerformClick();
				// Paste inserts at the caret: "hola" + "hola mundo" + " mundo" gives "holahola
				// mundo mundo".
				Assert.Equal("holahola mundo mundo", origen.Text);
			}
		}

		[Fact]
		public void LaAyudaSaleUnaVezSobreTraducirSalvoQueMostrarAyudaSeaN()
		{
			// La de otra prueba, que el cursor pudo abrir.
			Form anterior;
			// Each Dispose drops the form from OpenForms, so the loop ends once no form named
			// ToolTip remains.
			while ((anterior = Application.OpenForms["ToolTip"]) != null)
				anterior.Dispose();
			using (Form widget = Widget(1))
			{
				Assert.Equal("S", new RegWidget().GetValor("ValreBex.exe", 1, "MostrarAyuda"));
				Entorno.Mover(widget, 200, 100);
				Form ayuda = Entorno.Campo<Form>(widget, "toolTip");
				Assert.Equal("ToolTip", ayuda.Name);
				Assert.True(ayuda.Visible);
				Assert.Contains("Traducir", ayuda.Controls[0].Text);
				Entorno.Mover(widget, 201, 101);
				// Moving one pixel over the same control keeps the same help form instead of
				// opening another.
				Assert.Same(ayuda, Entorno.Campo<Form>(widget, "toolTip"));
				Entorno.Pulsar(widget, 100, 120);
				// Clicking elsewhere closes the help; the wait polls for up to 3000 ms.
				Assert.True(Entorno.Esperar(() => ayuda.IsDisposed, 3000));
			}

			// Set before instance 2 is created, so hovering the same spot on that widget leaves
			// toolTip null.
			new RegWidget().AddValor("ValreBex.exe", 2, "MostrarAyuda", "N");
			using (Form widget = Widget(2))
			{
				Entorno.Mover(widget, 200, 100);
				Assert.Null(Entorno.Campo<Form>(widget, "toolTip"));
			}
		}
	}
}
