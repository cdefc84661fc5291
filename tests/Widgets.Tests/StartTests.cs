using System.Windows.Forms;
using Common;
using WidgetGenerico;
using Xunit;

namespace Widgets.Tests
{
	/// <summary>Las llamadas públicas de Start (S5), con el programa en marcha en este proceso.</summary>
	[Collection("Widgets")]
	[Trait("Programa", "WidgetGenerico")]
	public class StartTests
	{
		public StartTests()
		{
			Entorno.Preparar();
		}

		[Fact]
		public void PonerAliasYRefreshMenuLleganAlPanel()
		{
			Canal canal = new Canal();
			Start.instancia = 5;
			using (Form start = new Start())
			{
				start.Show();
				Assert.Equal("INICIADO|WidgetGenerico.exe*5", canal.Esperar("INICIADO"));

				Start.PonerAlias("Cocina");
				Assert.Equal("PONERALIAS|WidgetGenerico.exe*5", canal.Esperar("PONERALIAS"));
				RegWidget reg = new RegWidget();
				reg.Load("WidgetGenerico.exe", 5);
				Assert.Equal("Cocina", reg.Alias);

				Start.RefreshMenu();
				Assert.Equal("REFRESH|Menu", canal.Esperar("REFRESH"));
				Start.startLanzador.Dispose();
			}
		}
	}

	/// <summary>La comprobación de licencias de la librería Widget (L1): solo códigos que rechaza o
	/// que no puede leer.</summary>
	public class AlgDescifradoTests
	{
		[Theory]
		[InlineData(null, null)]
		[InlineData("", null)]
		[InlineData("abcdefgh", null)]
		[InlineData("12345", null)]
		[InlineData("31068096259", "N")]
		public void DescifrarRechazaONoLee(string codigo, string esperado)
		{
			Assert.Equal(esperado, Widget.AlgDescifrado.Descifrar(codigo));
		}
	}
}
