// Stand-in for the outside RSS library (Rss): reads an RSS 2.0 feed fetched with HttpWebRequest.
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace Rss
{
	public class RssItem
	{
		public string Title = "";
		public Uri Link;
	}

	public class RssChannel
	{
		public readonly List<RssItem> Items = new List<RssItem>();
	}

	public class RssFeed
	{
		public readonly List<RssChannel> Channels = new List<RssChannel>();

		public static RssFeed Read(string url)
		{
			XmlDocument documento = new XmlDocument();
			documento.XmlResolver = null;
			HttpWebRequest peticion = (HttpWebRequest)WebRequest.Create(url);
			using (WebResponse respuesta = peticion.GetResponse())
				documento.Load(respuesta.GetResponseStream());

			RssFeed feed = new RssFeed();
			foreach (XmlNode nodoCanal in documento.SelectNodes("/rss/channel"))
			{
				RssChannel canal = new RssChannel();
				foreach (XmlNode nodoItem in nodoCanal.SelectNodes("item"))
				{
					RssItem item = new RssItem();
					item.Title = Texto(nodoItem, "title");
					Uri.TryCreate(Texto(nodoItem, "link"), UriKind.Absolute, out item.Link);
					canal.Items.Add(item);
				}
				feed.Channels.Add(canal);
			}
			return feed;
		}

		static string Texto(XmlNode nodo, string hijo)
		{
			XmlNode n = nodo.SelectSingleNode(hijo);
			return n == null ? "" : n.InnerText.Trim();
		}
	}
}
