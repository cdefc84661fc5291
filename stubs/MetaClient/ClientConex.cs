// Stand-in for the maker's client library (MetaClient): ClientConex speaks HTTP to
// http://Host:Port/<comando> through the default proxy (http_proxy), with the XML as the body.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace MetaClient
{
	public class ClientConex
	{
		public static string ACTIVATIONKEY;
		public static string CONNECTIONKEY;
		public static string Host;
		public static int Port;
		public static string Organizacion;

		bool conectado;

		public bool Conectado
		{
			get { return conectado; }
		}

		public void Conectar()
		{
			conectado = Enviar("CONECTAR", "") == "OK";
		}

		/// <summary>
		/// La respuesta del servidor, o null si no se pudo hablar con él.
		/// </summary>
		public string Enviar(string comando, string xml)
		{
			try
			{
				HttpWebRequest peticion = (HttpWebRequest)WebRequest.Create("http://" + Host + ":" + Port + "/" + comando);
				peticion.Method = "POST";
				peticion.ContentType = "text/xml; charset=utf-8";
				peticion.Headers["X-Activation-Key"] = ACTIVATIONKEY;
				peticion.Headers["X-Connection-Key"] = CONNECTIONKEY;
				peticion.Headers["X-Organizacion"] = Organizacion;
				byte[] cuerpo = Encoding.UTF8.GetBytes(xml);
				peticion.ContentLength = cuerpo.Length;
				using (Stream salida = peticion.GetRequestStream())
					salida.Write(cuerpo, 0, cuerpo.Length);
				using (HttpWebResponse respuesta = (HttpWebResponse)peticion.GetResponse())
				using (StreamReader lector = new StreamReader(respuesta.GetResponseStream(), Encoding.UTF8))
					return lector.ReadToEnd();
			}
			catch (WebException)
			{
				return null;
			}
		}
	}
}
