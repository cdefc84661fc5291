/*
 * Runs each widget program as its own mono process through Programa, which gives it a fresh
 * registry folder, its own CanalCom channel and the stub server as proxy. The tests then check the
 * lines the program sends on the channel and the values it stores for its instance. They drive it
 * with start arguments, with channel commands and with real pointer input from xdotool. Pointer
 * positions are offsets from the window corner, which Programa.Ventana reads back from the stored
 * X and y. Every check polls with a timeout, because the program writes its messages and registry
 * values on its own schedule. The xUnit collection makes these tests run one after another, so
 * they never share the pointer.
 */
using System.Drawing;
using Xunit;

namespace Widgets.Tests
{
	/// <summary>
	/// Los programas como los arranca el panel (S1), sus órdenes (S2) y el ratón de verdad sobre la
	/// ventana (xdotool): cierre (S3), arrastre (S4) y créditos.
	/// </summary>
	[Collection("Widgets")]
	public class ArranqueTests
	{
		/// <summary>
		/// Each row pairs a program with its window title, which Programa.Ventana searches for as
		/// an exact name.
		/// </summary>
		[Theory]
		[InlineData("WidgetGenerico", "wikiebox")]
		[InlineData("WidgetRSS", "Perita")]
		[InlineData("ValreBex", "Traductor")]
		public void BPanelRegistraLaInstanciaNuevaYDetenerLaCierra(string nombre, string titulo)
		{
			using (Programa p = new Programa(nombre))
			{
				// The assertion below expects instance 1, not 7, because this registry folder
				// starts empty.
				p.Iniciar("BPANEL=7");
				Assert.Equal("ADDINSTANCIA|" + p.Exe + "*1", p.Canal.Esperar("ADDINSTANCIA"));
				// El programa guarda el registro aparte: se espera a lo que se comprueba.
				Assert.True(Entorno.Esperar(() => p.Valor(1, "Oculta") == "N" &&
					int.TryParse(p.Valor(1, "X"), out int x) && x > 0 && int.TryParse(p.Valor(1, "y"), out int y) && y > 0));

				// Las órdenes del panel llegan a un widget ya a la vista, no a uno que arranca.
				p.Ventana(titulo, 1);
				p.Canal.Enviar("DETENER|" + p.Exe + "*1");
				Assert.Equal("MECIERRO|" + p.Exe + "*1", p.Canal.Esperar("MECIERRO"));
				Assert.True(p.Termina());
			}
		}

		/// <summary>
		/// The rows are a non-numeric BLOADER, an empty argument and an unknown key. In every case
		/// the program must exit without a window.
		/// </summary>
		[Theory]
		[InlineData("BLOADER=x")]
		[InlineData("")]
		[InlineData("OTRO=1")]
		public void SinArgumentoValidoNoHayVentana(string argumento)
		{
			using (Programa p = new Programa("WidgetGenerico"))
			{
				p.Iniciar(argumento);
				Assert.True(p.Termina());
				// The empty prefix matches any message, so null means nothing at all arrived
				// within 500 ms. Valor then gives null because no values.xml was written for
				// instance 1.
				Assert.Null(p.Canal.Esperar("", 500));
				Assert.Null(p.Valor(1, "X"));
			}
		}

		[Fact]
		public void BLoaderDeUnaInstanciaConocidaUsaSuPosicion()
		{
			using (Programa p = new Programa("WidgetRSS"))
			{
				// The name and value pairs store instance 4 as hidden at 120,80. A known instance
				// answers INICIADO instead of ADDINSTANCIA, keeps its stored position and has
				// Oculta set back to "N".
				p.Escribir(4, "Nombre", p.Exe, "Oculta", "S", "X", "120", "y", "80");
				p.Iniciar("BLOADER=4");
				Assert.Equal("INICIADO|WidgetRSS.exe*4", p.Canal.Esperar("INICIADO"));
				Assert.True(Entorno.Esperar(() => p.Valor(4, "X") == "120" && p.Valor(4, "y") == "80" && p.Valor(4, "Oculta") == "N"));
			}
		}

		[Fact]
		public void LaInstanciaNuevaRecibeElPrimerNumeroLibre()
		{
			using (Programa p = new Programa("ValreBex"))
			{
				// Instances 1 and 3 exist, so the search for a free number goes 1 (taken) then 2
				// (free) and stops. Instance 3 is never reached.
				p.Escribir(1, "Nombre", p.Exe, "X", "10", "y", "10");
				p.Escribir(3, "Nombre", p.Exe, "X", "10", "y", "10");
				p.Iniciar("BPANEL=9");
				Assert.Equal("ADDINSTANCIA|ValreBex.exe*2", p.Canal.Esperar("ADDINSTANCIA"));
				Assert.True(Entorno.Esperar(() => p.Valor(2, "X") != null));
			}
		}

		[Fact]
		public void OcultarMarcaOcultaYCierra()
		{
			using (Programa p = Programa.Arrancado("WidgetRSS"))
			{
				p.Ventana("Perita", 1);
				// OCULTAR leaves Oculta as "S", while DETENER in the next test leaves it as "N".
				p.Canal.Enviar("OCULTAR|WidgetRSS.exe*1");
				Assert.Equal("MECIERRO|WidgetRSS.exe*1", p.Canal.Esperar("MECIERRO"));
				Assert.True(p.Termina());
				Assert.Equal("S", p.Valor(1, "Oculta"));
			}
		}

		[Fact]
		public void DetenerDeOtraInstanciaNoLaCierra()
		{
			using (Programa p = Programa.Arrancado("ValreBex"))
			{
				p.Ventana("Traductor", 1);
				p.Canal.Enviar("DETENER|ValreBex.exe*2");
				// Instance 2 does not exist, so Termina(2000) returning false means the process
				// was still running after two seconds.
				Assert.False(p.Termina(2000));
				p.Canal.Enviar("DETENER|ValreBex.exe*1");
				Assert.Equal("MECIERRO|ValreBex.exe*1", p.Canal.Esperar("MECIERRO"));
				Assert.True(p.Termina());
				Assert.Equal("N", p.Valor(1, "Oculta"));
			}
		}

		[Fact]
		public void BeonCerrarCierraYPrimerPlanoNo()
		{
			using (Programa p = Programa.Arrancado("WidgetGenerico"))
			{
				p.Ventana("wikiebox", 1);
				p.Canal.Enviar("PRIMERPLANO|WidgetGenerico.exe*1");
				Assert.False(p.Termina(2000));
				// BEONCERRAR names only the exe with no instance number, yet instance 1 answers
				// MECIERRO.
				p.Canal.Enviar("BEONCERRAR|WidgetGenerico.exe");
				Assert.Equal("MECIERRO|WidgetGenerico.exe*1", p.Canal.Esperar("MECIERRO"));
				Assert.True(p.Termina());
			}
		}

		[Fact]
		public void ElAreaDeCierreOcultaYCierra()
		{
			using (Programa p = Programa.Arrancado("WidgetGenerico"))
			{
				Point w = p.Ventana("wikiebox", 1);
				// A click at 360,25 from the corner must behave like OCULTAR: MECIERRO is sent and
				// Oculta ends as "S".
				Programa.Xdotool("mousemove " + (w.X + 360) + " " + (w.Y + 25) + " click 1");
				Assert.Equal("MECIERRO|WidgetGenerico.exe*1", p.Canal.Esperar("MECIERRO"));
				Assert.True(p.Termina());
				Assert.Equal("S", p.Valor(1, "Oculta"));
			}
		}

		[Fact]
		public void AlSoltarElArrastreSeGuardaLaPosicion()
		{
			using (Programa p = Programa.Arrancado("ValreBex"))
			{
				Point w = p.Ventana("Traductor", 1);
				// The button goes down at 100,10 and moves twice by 30,20 before it is released at
				// 160,50, a total shift of 60,40. For a corner at 200,150, the saved X and y must
				// become 260 and 190.
				Programa.Xdotool("mousemove " + (w.X + 100) + " " + (w.Y + 10) + " mousedown 1 sleep 0.3 mousemove " +
					(w.X + 130) + " " + (w.Y + 30) + " sleep 0.3 mousemove " + (w.X + 160) + " " + (w.Y + 50) + " sleep 0.3 mouseup 1");
				Assert.True(Entorno.Esperar(() => p.Valor(1, "X") == (w.X + 60).ToString() && p.Valor(1, "y") == (w.Y + 40).ToString(), 5000));
			}
		}

		[Fact]
		public void CreditosDeWikieboxEnElIdiomaDelRegistro()
		{
			using (Programa p = new Programa("WidgetGenerico"))
			{
				// Instance 0 writes Lang under the BeonWidgets-3.0 key itself. That is why this
				// test builds the Programa directly instead of using Arrancado: the value must
				// exist before the program starts.
				p.Escribir(0, "Lang", "en");
				p.Iniciar("BPANEL=1");
				p.Canal.Esperar("ADDINSTANCIA");
				Point w = p.Ventana("wikiebox", 1);
				Programa.Xdotool("mousemove " + (w.X + 358) + " " + (w.Y + 93) + " click 1");
				Assert.Equal("VERCREDITOS|WidgetGenerico.exe*1|Wikiebox*3.0*Wikiebox is a little tool to search terms in Wikipedia.",
					p.Canal.Esperar("VERCREDITOS"));
			}
		}

		[Fact]
		public void CreditosYCierreDesdeLaPestanaDeWidgetRSS()
		{
			using (Programa p = Programa.Arrancado("WidgetRSS"))
			{
				Point w = p.Ventana("Perita", 1);
				Programa.Xdotool("mousemove " + (w.X + 100) + " " + (w.Y + 40) + " sleep 0.5 mousemove " + (w.X + 278) + " " + (w.Y + 88) + " sleep 0.5 click 1");
				Assert.Equal("VERCREDITOS|WidgetRSS.exe*1|Noticias RSS*1.0*Titulares del feed de noticias.example en tu escritorio.",
					p.Canal.Esperar("VERCREDITOS"));
				// A second click on the tab, at 277,41, closes the widget like the close area does
				// and leaves Oculta as "S".
				Programa.Xdotool("mousemove " + (w.X + 277) + " " + (w.Y + 41) + " sleep 0.3 click 1");
				Assert.Equal("MECIERRO|WidgetRSS.exe*1", p.Canal.Esperar("MECIERRO"));
				Assert.True(p.Termina());
				Assert.Equal("S", p.Valor(1, "Oculta"));
			}
		}

		[Fact]
		public void CreditosDeValreBexDesdeSuPestana()
		{
			using (Programa p = Programa.Arrancado("ValreBex"))
			{
				Point w = p.Ventana("Traductor", 1);
				Programa.Xdotool("mousemove " + (w.X + 100) + " " + (w.Y + 10) + " sleep 0.5 mousemove " + (w.X + 320) + " " + (w.Y + 55) + " sleep 0.5 click 1");
				Assert.Equal("VERCREDITOS|ValreBex.exe*1|Valrebex*3.0* Traduce textos y sitios web directamente en tu escritorio.",
					p.Canal.Esperar("VERCREDITOS"));
			}
		}
	}
}
