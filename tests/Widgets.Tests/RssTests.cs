/*
 * Exercises the WidgetRSS Lanzador form against the local test server: loading ten headlines,
 * failing on a dead proxy, reloading from the tab button, extending to show every headline,
 * opening links, and staying blocked when a fake license server refuses it. Widget() builds and
 * shows a fresh form and returns only once the headline panel has children. Tests then click fixed
 * client coordinates and read private state by name through Entorno.Campo.
 * WebRequest.DefaultWebProxy and Start.idioma are process-wide statics, so each test sets the
 * values it depends on.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WidgetRSS;
using Xunit;

namespace Widgets.Tests
{
	/// <summary>WidgetRSS: carga (R1), recarga (R2), extender (R3), enlaces (R4) y licencia (R5).</summary>
	[Collection("Widgets")]
	[Trait("Programa", "WidgetRSS")]
	public class RssTests
	{
		/// <summary>
		/// xUnit creates a new instance per test, so Entorno.Preparar runs before every test here;
		/// the shared "Widgets" collection keeps these tests from running in parallel with others
		/// touching the same statics.
		/// </summary>
		public RssTests()
		{
			Entorno.Preparar();
		}

		static Form Widget()
		{
			Start.idioma = "es";
			Lanzador widget = new Lanzador("WidgetRSS.exe", 1, "es");
			Entorno.Mostrar(widget);
			// LastUpdate cambia antes de que el hilo del widget llene el panel: se esperan los titulares.
			Assert.True(Entorno.Esperar(() => Titulares(widget).Count > 0));
			return widget;
		}

		/// <summary>
		/// Each child of the widget's "panel" field is one headline, a LinkBox holding its text and
		/// Url.
		/// </summary>
		static Control.ControlCollection Titulares(Form widget)
		{
			return Entorno.Campo<Panel>(widget, "panel").Controls;
		}

		[Fact]
		public void AlCargarMuestraDiezTitularesYLaHora()
		{
			Entorno.UsarServidor();
			using (Form widget = Widget())
			{
				Assert.Equal(10, Titulares(widget).Count);
				Assert.StartsWith("Nueva línea de tren", ((LinkBox)Titulares(widget)[0]).Text);
				Assert.Equal("http://noticias.example/tren.html", ((LinkBox)Titulares(widget)[0]).Url);
				Assert.Equal("", ((Lanzador)widget).StatusMessage);
				// Only the date is compared, because LastUpdate is stamped at load time and the
				// exact time is not known.
				Assert.Equal(DateTime.Now.Date, ((Lanzador)widget).LastUpdate.Date);
			}
		}

		[Theory]
		[InlineData("es", "Error en la conexión")]
		[InlineData("en", "Connection error")]
		public void SinConexionQuedaElAvisoDeErrorYParaElEngranaje(string idioma, string aviso)
		{
			Entorno.UsarServidor();
			using (Form widget = Widget())
			{
				// Sends every default-proxied request to a free port with no listener, so the
				// reload started below fails.
				WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Entorno.PuertoLibre());
				// Changing the language after the first load shows that the error text is chosen
				// when the failure happens, in the language current at that moment.
				Start.idioma = idioma;
				((Lanzador)widget).BeginActualizarRss();
				Assert.True(Entorno.Esperar(() => ((Lanzador)widget).StatusMessage == aviso));
				Assert.True(Entorno.Esperar(() => !Entorno.Campo<bool>(widget, "Cargando")));
			}
		}

		[Fact]
		public void ElBotonDeLaPestanaRecargaElFeed()
		{
			Entorno.UsarServidor();
			using (Form widget = Widget())
			{
				DateTime antes = ((Lanzador)widget).LastUpdate;
				// The pause makes a fresh LastUpdate strictly later than the captured one.
				Thread.Sleep(50);
				Entorno.Mover(widget, 100, 40);
				Entorno.Pulsar(widget, 278, 65);
				Assert.True(Entorno.Esperar(() => ((Lanzador)widget).LastUpdate > antes && Titulares(widget).Count > 0));
				Assert.Equal(10, Titulares(widget).Count);
			}
		}

		[Fact]
		public void ExtenderMuestraTodosLosTitularesYVuelve()
		{
			Entorno.UsarServidor();
			using (Form widget = Widget())
			{
				Entorno.Pulsar(widget, 247, 94);
				Assert.True(Entorno.Esperar(() => Entorno.Campo<bool>(widget, "Extendido")));
				Assert.Equal(265, widget.ClientSize.Height);
				// El décimo titular está pintado en su línea (y 60 + 9 * 16).
				Bitmap fondo = ((Lanzador)widget).beonWidget_Fondo();
				Color texto = Color.FromArgb(0x1F, 0x3A, 0x5C);
				bool pintado = false;
				// Scans x 11 to 199 and y 204 to 219, the tenth line's band, for one pixel exactly
				// in the headline colour; exact ARGB equality ignores blended edge pixels.
				for (int x = 11; x < 200 && !pintado; x++)
					for (int y = 204; y < 220 && !pintado; y++)
						pintado = fondo.GetPixel(x, y).ToArgb() == texto.ToArgb();
				Assert.True(pintado);

				Entorno.Pulsar(widget, 245, 248);
				Assert.True(Entorno.Esperar(() => !Entorno.Campo<bool>(widget, "Extendido")));
				Assert.Equal(110, widget.ClientSize.Height);
			}
		}

		[Fact]
		public void UnTitularYElLogoAbrenElNavegador()
		{
			Entorno.UsarServidor();
			using (Form widget = Widget())
			{
				Entorno.Pulsar(widget, 40, 68);
				Assert.True(Entorno.Abierta("http://noticias.example/tren.html"));
				Entorno.Pulsar(widget, 202, 96);
				Assert.True(Entorno.Abierta(Global.logoURL));
			}
		}

		[Fact]
		public void SiElServidorDeLicenciasNoLoPermiteQuedaBloqueado()
		{
			// Servidor de licencias de la prueba: a todo responde que no.
			TcpListener licencias = new TcpListener(IPAddress.Loopback, 0);
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
			// the proxy.
			licencias.Start();
			new Thread(delegate ()
			{
				using (TcpClient cliente = licencias.AcceptTcpClient())
				{
					NetworkStream red = cliente.GetStream();
					red.Read(new byte[4096], 0, 4096);
					// The hash gives 32 lowercase hex digits, so "ab" plus the hash is 34 bytes,
					// matching Content-Length.
					string md5 = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("abnopermitido"))).Replace("-", "").ToLower();
					byte[] respuesta = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 34\r\nConnection: close\r\n\r\nab" + md5);
					red.Write(respuesta, 0, respuesta.Length);
				}
			}) { IsBackground = true }.Start();
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)licencias.LocalEndpoint).Port);

			Start.idioma = "es";
			try
			{
				// Built directly rather than through Widget(), which would wait for headlines that
				// a blocked widget never shows.
				using (Lanzador widget = new Lanzador("WidgetRSS.exe", 1, "es"))
				{
					Entorno.Mostrar(widget);
					Assert.True(Global.Bloqueado);
					Assert.Equal("RSS bloqueado", widget.StatusMessage);
					Assert.Equal(0, Titulares(widget).Count);
				}
			}
			finally
			{
				// Global.Bloqueado is static, so it is cleared here for the later tests in the
				// process.
				Global.Bloqueado = false;
				licencias.Stop();
			}
		}
	}
}
