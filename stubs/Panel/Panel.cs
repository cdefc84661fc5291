// Stand-in for the widget panel (the host program that starts the widgets): joins the channel
// CanalCom, prints every message it receives on a line of its own, and sends each line typed on its
// input, for example OCULTAR|WidgetRSS.exe*1.
using System;
using Common;

namespace Panel
{
	class Panel
	{
		static void Main()
		{
			CopyData copyData = new CopyData();
			copyData.Channels.Add("CanalCom");
			copyData.DataReceived += delegate (object sender, DataReceivedEventArgs e)
			{
				Console.WriteLine(((DataClass)e.Data).CommandLine);
			};
			string linea;
			while ((linea = Console.ReadLine()) != null)
				if (linea.Trim() != "")
					copyData.Channels["CanalCom"].Send(new DataClass(linea.Trim(), DateTime.Now));
		}
	}
}
