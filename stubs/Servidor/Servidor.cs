// Stand-in for the outside servers that the widgets talk to: one HTTP server on 127.0.0.1, given to
// the programs as http_proxy, that answers by the host asked for:
//  - <lang>.wikipedia.org/wiki/Special:Search?search=<term>: the stored article
//    datos/wikipedia/<lang>/<term>.xhtml, or a "no results" page;
//  - the translation server at powerbox.widgets.example:8082 (MetaClient): CONECTAR, TRADUCE word by
//    word from datos/glosario/<from>-<to>.txt (unknown words kept, unknown pair "ERROR"), TRADUCEURL;
//  - any other host: the file datos/sitios/<host><path> (the RSS feed), else 404.
// Usage: Servidor.exe [port]; the port is also read from SERVIDOR_PUERTO (default 8099).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace Servidor
{
	class Servidor
	{
		const string HostTraductor = "powerbox.widgets.example";
		const int PuertoTraductor = 8082;
		static string datos;

		static void Main(string[] args)
		{
			string puerto = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVIDOR_PUERTO");
			if (string.IsNullOrEmpty(puerto))
				puerto = "8099";
			datos = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos");
			TcpListener escucha = new TcpListener(IPAddress.Loopback, int.Parse(puerto));
			escucha.Start();
			Console.WriteLine("Servidor en http://127.0.0.1:" + puerto + "/");
			while (true)
			{
				TcpClient cliente = escucha.AcceptTcpClient();
				new Thread(delegate () { Atender(cliente); }) { IsBackground = true }.Start();
			}
		}

		static void Atender(TcpClient cliente)
		{
			using (cliente)
			{
				try
				{
					NetworkStream red = cliente.GetStream();
					string[] peticion = LeerLinea(red).Split(' ');
					if (peticion.Length < 2)
						return;
					Dictionary<string, string> cabeceras = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					string linea;
					while ((linea = LeerLinea(red)) != "")
					{
						int dosPuntos = linea.IndexOf(':');
						if (dosPuntos > 0)
							cabeceras[linea.Substring(0, dosPuntos).Trim()] = linea.Substring(dosPuntos + 1).Trim();
					}
					string largo;
					byte[] cuerpo = new byte[cabeceras.TryGetValue("Content-Length", out largo) ? int.Parse(largo) : 0];
					for (int leidos = 0; leidos < cuerpo.Length;)
						leidos += red.Read(cuerpo, leidos, cuerpo.Length - leidos);

					string destino = peticion[1];
					if (!destino.StartsWith("http://"))
						destino = "http://" + cabeceras["Host"] + destino;
					Uri url = new Uri(destino);
					int estado = 200;
					string tipo = "text/html; charset=utf-8";
					string respuesta = Responder(url, Encoding.UTF8.GetString(cuerpo), ref estado, ref tipo);
					Console.WriteLine(estado + " " + peticion[0] + " " + url);

					byte[] datosRespuesta = Encoding.UTF8.GetBytes(respuesta);
					byte[] cabecera = Encoding.ASCII.GetBytes("HTTP/1.0 " + estado + (estado == 200 ? " OK" : " Not Found") +
						"\r\nContent-Type: " + tipo + "\r\nContent-Length: " + datosRespuesta.Length + "\r\nConnection: close\r\n\r\n");
					red.Write(cabecera, 0, cabecera.Length);
					red.Write(datosRespuesta, 0, datosRespuesta.Length);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error: " + e.Message);
				}
			}
		}

		static string LeerLinea(Stream red)
		{
			StringBuilder linea = new StringBuilder();
			int c;
			while ((c = red.ReadByte()) != -1 && c != '\n')
				if (c != '\r')
					linea.Append((char)c);
			return linea.ToString();
		}

		static string Responder(Uri url, string cuerpo, ref int estado, ref string tipo)
		{
			if (url.Host.EndsWith(".wikipedia.org") && url.AbsolutePath == "/wiki/Special:Search")
				return Wikipedia(url.Host.Split('.')[0], Parametro(url.Query, "search"));

			if (url.Host == HostTraductor && url.Port == PuertoTraductor)
			{
				tipo = "text/plain; charset=utf-8";
				return Traductor(url.AbsolutePath.Trim('/'), cuerpo);
			}

			string raiz = Path.GetFullPath(Path.Combine(datos, "sitios"));
			string archivo = Path.GetFullPath(Path.Combine(raiz, url.Host + Uri.UnescapeDataString(url.AbsolutePath)));
			if (archivo.StartsWith(raiz + Path.DirectorySeparatorChar) && File.Exists(archivo))
			{
				tipo = archivo.EndsWith(".xml") ? "application/rss+xml; charset=utf-8" : "text/plain; charset=utf-8";
				return File.ReadAllText(archivo);
			}
			estado = 404;
			return "<html><body><h1>404</h1></body></html>";
		}

		static string Parametro(string consulta, string nombre)
		{
			foreach (string par in consulta.TrimStart('?').Split('&'))
			{
				string[] partes = par.Split('=');
				if (partes[0] == nombre && partes.Length > 1)
					return Uri.UnescapeDataString(partes[1].Replace('+', ' '));
			}
			return "";
		}

		static string Wikipedia(string idioma, string termino)
		{
			string nombre = termino.Trim().ToLowerInvariant().Replace(' ', '_');
			string archivo = Path.Combine(datos, "wikipedia", idioma, nombre + ".xhtml");
			// A stored article is returned at once with status 200, unlike Wikipedia, which
			// answers an exact title match on Special:Search with a redirect to the article page.
			if (nombre != "" && nombre.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && !nombre.StartsWith(".") && File.Exists(archivo))
				return File.ReadAllText(archivo);
			return "<html><head><title>Search</title></head><body><div id=\"column-content\"><h1>Search results</h1>" +
				"<p>There were no results matching the query <b>" + System.Security.SecurityElement.Escape(termino) + "</b>.</p></div></body></html>";
		}

		static string Traductor(string comando, string xml)
		{
			if (comando == "CONECTAR")
				return "OK";
			XmlDocument documento = new XmlDocument();
			try
			{
				documento.LoadXml(xml);
			}
			catch (XmlException)
			{
				return "ERROR";
			}
			XmlElement orden = documento.DocumentElement;
			string desde = orden.GetAttribute("from"), hacia = orden.GetAttribute("to");
			if (comando == "TRADUCEURL")
				return "http://" + HostTraductor + "/traducir?url=" + Uri.EscapeDataString(orden.GetAttribute("url")) + "&from=" + desde + "&to=" + hacia;
			string glosario = Path.Combine(datos, "glosario", desde + "-" + hacia + ".txt");
			if (comando != "TRADUCE" || desde.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || hacia.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(glosario))
				return "ERROR";

			Dictionary<string, string> palabras = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string linea in File.ReadAllLines(glosario))
			{
				string[] par = linea.Split('=');
				if (par.Length == 2)
					palabras[par[0].Trim()] = par[1].Trim();
			}
			string[] texto = orden.GetAttribute("word").Split(' ');
			for (int i = 0; i < texto.Length; i++)
			{
				string traduccion;
				if (palabras.TryGetValue(texto[i], out traduccion))
					texto[i] = traduccion;
			}
			return string.Join(" ", texto);
		}
	}
}
