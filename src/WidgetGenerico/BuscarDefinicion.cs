/*
 * Fetches a Wikipedia search page on a worker thread, loads it as XML, strips page furniture and
 * raises HayDefinicion with an HTML fragment. Iniciar writes the URL into urlBuscar and then
 * starts a thread running GetURL. GetURL passes the loaded document, or null when a step throws,
 * to DelegateDatos, which is set to DatosBusqueda by the constructor. Subscribers receive either
 * the column-content markup or a connection-error page, and they are called on the worker thread.
 * Cerrar aborts that thread if it is still running.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text.RegularExpressions;

using System.Threading;

namespace WidgetGenerico
{
	public class BuscarDefinicion
	{
		/// <summary>
		/// Receives the parsed page, or null on failure; DelegateDatos is public, so callers can
		/// replace the default handler.
		/// </summary>
		public delegate void ThreadDelegateDatos(XmlDocument xml);
        DelegateHayDefinicion _delegateHayDefinicion;

        public event DelegateHayDefinicion HayDefinicion
        {
            // Synchronized accessors lock, so subscribing and unsubscribing from several threads
            // cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _delegateHayDefinicion += value; }


            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _delegateHayDefinicion -= value; }
        }

		public ThreadDelegateDatos DelegateDatos;

		/// <summary>
		/// Iniciar replaces &lt;IDIOMA&gt; with the language code, so "es" gives the
		/// es.wikipedia.org host.
		/// </summary>
		private string urlWikipedia = "http://<IDIOMA>.wikipedia.org/wiki/Special:Search?search=";
		
		/// <summary>
		/// Volatile because Iniciar writes it on the caller's thread and GetURL reads it on the
		/// search thread.
		/// </summary>
		private volatile string urlBuscar;

		/// <summary>
		/// Holds only the latest thread, because each Iniciar call overwrites it, so Cerrar reaches
		/// only that one.
		/// </summary>
		private Thread threadBuscar;
		
		public BuscarDefinicion()
		{
			DelegateDatos =  new ThreadDelegateDatos(DatosBusqueda);
		}
		
		public void Cerrar() 
		{
			if (threadBuscar != null)
            {
                if (threadBuscar.IsAlive)
                {
                    threadBuscar.Abort();
                }
            }
		}
		

		public void Iniciar(string strBusqueda, string idioma)
		{
            // For example, strBusqueda "C# & .NET" with idioma "en" gives
            // ...search=C%23%20%26%20.NET.
            string strUrlWikipedia = urlWikipedia.Replace("<IDIOMA>", idioma);
			// The term is a query value, so '&', '#' and '+' are escaped too.
			string url = Uri.EscapeDataString(strBusqueda);
            urlBuscar = strUrlWikipedia + url;
            Console.WriteLine("-->" + urlBuscar);

            // IsBackground is not set, so this thread keeps the process alive until the request
            // ends or Cerrar aborts it.
            threadBuscar = new Thread(new ThreadStart(GetURL));
            threadBuscar.Name = "Buscar";
            threadBuscar.Start();
		}
		
		private void GetURL()
		{
			XmlDocument xmldoc = null;
			HttpWebResponse httpResponse = null;

			try
			{
				HttpWebRequest httpRequest = (HttpWebRequest) WebRequest.Create(urlBuscar);

				httpRequest.UserAgent = "Mozilla/5.001 (windows; U; NT4.0; en-us) Gecko/25250101 quaverex MetaPedia (quaverex networks solutions)";
					
				httpResponse = (HttpWebResponse) httpRequest.GetResponse();			

				Stream responseStream = httpResponse.GetResponseStream();


				xmldoc = new XmlDocument();
				// With no resolver, external DTDs or entities named by the page are not fetched.
				xmldoc.XmlResolver = null;
				// Load needs well-formed XML; markup that does not parse throws and ends with
				// DelegateDatos(null).
				xmldoc.Load(responseStream);

				// The handler runs synchronously here, before the stream is closed.
				DelegateDatos(xmldoc);

				responseStream.Close ();
				httpResponse.Close ();
				
			}
			catch
			{
				// Closing the response also closes its stream.
				if (httpResponse != null)
					httpResponse.Close();
				DelegateDatos(null);
			}

		}
			

		private void DatosBusqueda (XmlDocument xmldoc)
		{
			string definicion = "";
			string page = "";
			XmlNode nodo = null;

			if (xmldoc == null)
			{
				page += "<CENTER><BR><BR><TABLE WIDTH=\"90%\" BORDER=\"0\"><TR><TD>";

				if (Start.idioma == "es")
				{
					page += "Se ha producido un error de conexión.<BR>";
					page += "No ha sido posible conectar a la Wikipedia, esto puede deberse a";
					page += "un error en la conexión a Internet o bien a un fallo temporal.<BR>";
					page += "Por favor vuelva a intentarlo en unos momentos.";
				}
				else
				{
					page += "Connection error.<br>";
					page += "Could no connect to Wikipedia.<BR> ";
					page += "Please check your internet connection and Wikipedia.org<BR>";
					page += "Try again later.";
				}

				page += "</TABLE></CENTER>";

				if (_delegateHayDefinicion != null)
                {
                    _delegateHayDefinicion(page);

                }



			}

			else
			{
				// Removing nodes first keeps them out of the extracted fragment.
				LimpiarArticulo(ref xmldoc);

				try
				{
					
					// If no element has this id, nodo is null and InnerXml throws, which gives the
					// Spanish error heading.
					nodo = xmldoc.SelectSingleNode ("//*[@id=\"column-content\"]");
					definicion = nodo.InnerXml;
					// Unwraps links to missing pages, so <a href="/x" class="new">Foo</a> becomes
					// Foo.
					definicion = Regex.Replace(definicion, "<a href[^>]*?class=\"new\"[^>]*?>(.*?)</a>" , "$1");
					// Unwraps in-page anchor links while keeping their text.
					definicion = Regex.Replace(definicion, "<a href=\"#[^>]*?>(.*?)</a>" , "$1");
					
				}
				catch
				{
					definicion = "<h1>Se ha producido un error</h1>";
				}
				
				if (_delegateHayDefinicion != null)
                {
                    _delegateHayDefinicion(definicion);
                }
            }

		}

		/// <summary>
		/// Each XPath compares whole attribute values, so class "thumb tright" matches only that
		/// exact string.
		/// </summary>
		private static void LimpiarArticulo(ref XmlDocument doc)
		{
			removeNodes (ref doc,"//*[@id=\"jump-to-nav\"]");
			removeNodes(ref doc, "//*[@class=\"editsection\"]");
			removeNodes(ref doc, "//*[@class=\"thumb tright\"]");
            removeNodes(ref doc, "//*[@class=\"thumb tleft\"]");
            removeNodes(ref doc, "//*[@id=\"siteSub\"]");
            removeNodes(ref doc, "//*[@class=\"messagebox cleanup\"]");
            removeNodes(ref doc, "//*[@class=\"tocnumber\"]");
            removeNodes(ref doc, "//*[@class=\"toc\"]");
            removeNodes(ref doc, "//*[@class=\"toccolours\"]");
            removeNodes(ref doc, "//*[@rules=\"all\"]");
            removeNodes(ref doc, "//*[@class=\"messagebox standard-talk\"]");
		}

		/// <summary>
		/// Errors are swallowed, so one failing pattern does not stop the later calls in
		/// LimpiarArticulo.
		/// </summary>
		private static void removeNodes(ref XmlDocument doc, string Xpath)
		{
			
			try
			{

                XmlNodeList nodos = doc.SelectNodes(Xpath);
                if (nodos != null)
				{
                    for (int nElementos = 0; nElementos < nodos.Count; nElementos++)
                    {
                        nodos.Item(nElementos).ParentNode.RemoveChild(nodos.Item(nElementos));
                    }
                }
 
			}
			catch {}

		}
	}
}
