/*
 * Keeps name/code pairs in insertion order: the integer indexer returns the name at a position,
 * and Value scans linearly for a name and returns its code.
 */
using System.Collections;

namespace WidgetGenerico
{
	class ArrayIdiomas
	{		
		struct Node
		{
			public string Key;
			public string Value;
		}
		
		ArrayList arrNodes;
		
		public ArrayIdiomas ()
		{
			arrNodes = new ArrayList();
		}

		public void Add(string key, string value)
		{
			// Objeto eseleto
			Node nTmp = new Node();
			nTmp.Key = key;
			nTmp.Value = value;
			arrNodes.Add(nTmp); 
		}
	
		public string this[int i]
		{
			get { return ((Node) arrNodes[i]).Key; }
			set { Node nTmp = (Node) arrNodes[i];	}
		}
		
		public int Count()
		{
			return arrNodes.Count;
		}
		
		public string Value(string Key)
		{
			for (int i = 0; i < arrNodes.Count; i++)
			{
				Node nTmp = (Node) arrNodes[i];
				// On duplicate names the first match wins; an unmatched name falls through to the
				// empty result.
				if (nTmp.Key == Key) return nTmp.Value;
			}
			return "";
		}
	}
}
