/*
 * Tests the Wikiebox search widget against the local test server. Buscar runs BuscarDefinicion
 * without a form and blocks until its HayDefinicion event hands back the HTML, so the cleanup of
 * fetched pages and the error page can be checked directly. Form tests click fixed client points
 * for the search button, minimize and logo. They read fields such as buscando, widgetEstirado and
 * htmlDefinicion by name. They also call webBrowser_Navigating with hand-made event arguments to
 * check how each kind of link is routed.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using WidgetGenerico;
using Xunit;

namespace Widgets.Tests
{
	/// <summary>WidgetGenerico (Wikiebox): búsqueda (G1), idioma (G2), minimizar (G3), enlaces (G4, G5).</summary>
	[Collection("Widgets")]
	[Trait("Programa", "WidgetGenerico")]
	public class WikieboxTests
	{
		public WikieboxTests()
		{
			Entorno.Preparar();
		}

		static string Buscar(string termino, string idioma)
		{
			// definicion stays null until HayDefinicion fires, which is what the wait below polls
			// for.
			string definicion = null;
			BuscarDefinicion buscar = new BuscarDefinicion();
			buscar.HayDefinicion += delegate (string d) { definicion = d; };
			buscar.Iniciar(termino, idioma);
			Assert.True(Entorno.Esperar(() => definicion != null));
			return definicion;
		}

		static Form Widget()
		{
			Entorno.UsarServidor();
			Start.idioma = "es";
			Lanzador widget = new Lanzador("WidgetGenerico.exe", 1, "es");
			Entorno.Mostrar(widget);
			return widget;
		}

		static void Crecer(Form widget, string termino)
		{
			Entorno.Campo<TextBox>(widget, "txtBuscar").Text = termino;
			Entorno.Pulsar(widget, 347, 43);
			// buscando is already set when the click returns, before the page arrives; the wait
			// then covers the asynchronous growth.
			Assert.True(Entorno.Campo<bool>(widget, "buscando"));
			Assert.True(Entorno.Esperar(() => Entorno.Campo<bool>(widget, "widgetEstirado")));
		}

		[Fact]
		public void LaDefinicionLlegaSinElDesorden()
		{
			Entorno.UsarServidor();
			string definicion = Buscar("gato", "es");
			Assert.Contains("gato doméstico", definicion);
			Assert.DoesNotContain("siteSub", definicion);
			Assert.DoesNotContain("jump-to-nav", definicion);
			Assert.DoesNotContain("editsection", definicion);
			Assert.DoesNotContain("tocnumber", definicion);
			Assert.DoesNotContain("thumb tright", definicion);
			Assert.DoesNotContain("class=\"new\"", definicion);
			Assert.Contains("9500 años", definicion);
			// Links to anchors within the page are stripped, while wiki paths and external links
			// are kept.
			Assert.DoesNotContain("href=\"#", definicion);
			Assert.Contains("href=\"/wiki/Felidae\"", definicion);
			Assert.Contains("href=\"http://www.gatos.example/\"", definicion);
			// El término llega entero aunque lleve '&', '#' o '+'.
			Assert.Contains("<b>C++ &amp; C#</b>", Buscar("C++ & C#", "es"));
		}

		[Theory]
		[InlineData("es", "Se ha producido un error de conexión")]
		[InlineData("en", "Connection error")]
		public void SinConexionLaPaginaDeErrorVaEnElIdiomaDelWidget(string idioma, string texto)
		{
			// Nothing listens on the free port, so the fetch fails; the error page follows
			// Start.idioma, not the "es" passed as the search language.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Entorno.PuertoLibre());
			Start.idioma = idioma;
			Assert.Contains(texto, Buscar("gato", "es"));
		}

		[Fact]
		public void ElBotonBuscaSoloConTextoYElWidgetCrece()
		{
			using (Form widget = Widget())
			{
				// Ningún control tapa el botón: quedan donde los puso el diseñador.
				Assert.Null(widget.GetChildAtPoint(new Point(347, 43)));
				int controles = widget.Controls.Count;
				TextBox texto = Entorno.Campo<TextBox>(widget, "txtBuscar");
				Entorno.Pulsar(widget, 347, 43);
				Entorno.Llamar(texto, "OnKeyDown", new KeyEventArgs(Keys.Return));
				// With an empty search box, neither the button nor Return starts a search or adds
				// a control.
				Assert.False(Entorno.Campo<bool>(widget, "buscando"));
				Assert.Equal(controles, widget.Controls.Count);

				// Intro, con una búsqueda en marcha, no lanza otra.
				texto.Text = "Gato";
				Entorno.Llamar(texto, "OnKeyDown", new KeyEventArgs(Keys.Return));
				Assert.True(Entorno.Campo<bool>(widget, "buscando"));
				Entorno.Llamar(texto, "OnKeyDown", new KeyEventArgs(Keys.Return));
				// The second Return comes while buscando is still true and adds nothing, so the
				// search adds exactly one control.
				Assert.Equal(controles + 1, widget.Controls.Count);
				Assert.True(Entorno.Esperar(() => Entorno.Campo<bool>(widget, "widgetEstirado")));
				Assert.Contains("gato doméstico", Entorno.Campo<string>(widget, "htmlDefinicion"));
				// 310 is the stretched client height; minimizing brings it back to 130.
				Assert.Equal(310, widget.ClientSize.Height);
			}
		}

		[Fact]
		public void ElMenuDeIdiomasCambiaElIdiomaDeLaBusqueda()
		{
			using (Form widget = Widget())
			{
				ContextMenu menu = Entorno.Campo<ContextMenu>(widget, "menuIdioma");
				Assert.Equal("Español", menu.MenuItems[0].Text);
				Assert.Equal("Inglés", menu.MenuItems[1].Text);
				// Choosing Inglés updates labIdioma and makes the next search return the English
				// definition.
				menu.MenuItems[1].PerformClick();
				Assert.Equal("Inglés", Entorno.Campo<Label>(widget, "labIdioma").Text);

				Crecer(widget, "cat");
				Assert.Contains("small carnivorous", Entorno.Campo<string>(widget, "htmlDefinicion"));
			}
		}

		[Fact]
		public void MinimizarDevuelveElTamanoRecogido()
		{
			using (Form widget = Widget())
			{
				Crecer(widget, "gato");
				Entorno.Pulsar(widget, 190, 266);
				Assert.True(Entorno.Esperar(() => !Entorno.Campo<bool>(widget, "widgetEstirado")));
				Assert.Equal(130, widget.ClientSize.Height);
			}
		}

		[Fact]
		public void UnEnlaceInternoBuscaYUnoExternoAbreElNavegador()
		{
			using (Form widget = Widget())
			{
				// A wiki link relative to the loaded document arrives as "about:/wiki/Felidae";
				// the handler cancels it, puts "Felidae" in txtBuscar and searches for it.
				WebBrowserNavigatingEventArgs interno = new WebBrowserNavigatingEventArgs(new Uri("about:/wiki/Felidae"), "");
				Entorno.Llamar(widget, "webBrowser_Navigating", widget, interno);
				Assert.True(interno.Cancel);
				Assert.Equal("Felidae", Entorno.Campo<TextBox>(widget, "txtBuscar").Text);
				Assert.True(Entorno.Esperar(() => Entorno.Campo<string>(widget, "htmlDefinicion").Contains("félidos")));

				WebBrowserNavigatingEventArgs externo = new WebBrowserNavigatingEventArgs(new Uri("http://www.gatos.example/"), "");
				Entorno.Llamar(widget, "webBrowser_Navigating", widget, externo);
				// External links are cancelled inside the widget and opened outside it instead.
				Assert.True(externo.Cancel);
				Assert.True(Entorno.Abierta("http://www.gatos.example/"));

				WebBrowserNavigatingEventArgs documento = new WebBrowserNavigatingEventArgs(new Uri("about:blank"), "");
				Entorno.Llamar(widget, "webBrowser_Navigating", widget, documento);
				// about:blank is let through, since setting a WebBrowser's document text navigates
				// to it.
				Assert.False(documento.Cancel);
			}
		}

		[Fact]
		public void ElLogoAbreLaWebEnElNavegador()
		{
			using (Form widget = Widget())
			{
				Entorno.Pulsar(widget, 50, 92);
				Assert.True(Entorno.Abierta(Global.logoURL));
			}
		}
	}
}
