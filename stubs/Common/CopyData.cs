// Stand-in for the panel's communication library (Common): CopyData, a channel between processes
// on this machine. Each member of a channel listens on a loopback port and is registered as a file
// named by that port in <folder>/<channel>; the folder is COPYDATA_DIR, or CopyData in the temp
// folder. Send delivers to every other member before it returns; members that have gone away are
// skipped. DataReceived is raised on the thread of the window whose handle was assigned; the handle
// itself is not subclassed (under Mono that would break Control.FromHandle of the window).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;

namespace Common
{
	public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);

	public class DataReceivedEventArgs : EventArgs
	{
		public readonly object Data;

		public DataReceivedEventArgs(object data)
		{
			Data = data;
		}
	}

	[Serializable]
	public class DataClass
	{
		public readonly string CommandLine;
		public readonly DateTime Fecha;

		public DataClass(string commandLine, DateTime fecha)
		{
			CommandLine = commandLine;
			Fecha = fecha;
		}
	}

	public class CopyData : NativeWindow
	{
		public event DataReceivedEventHandler DataReceived;
		public readonly CopyDataChannels Channels;
		Control ventana;

		public CopyData()
		{
			Channels = new CopyDataChannels(this);
		}

		public new void AssignHandle(IntPtr handle)
		{
			ventana = Control.FromHandle(handle);
		}

		internal void Recibido(object dato)
		{
			DataReceivedEventArgs e = new DataReceivedEventArgs(dato);
			if (ventana != null && !ventana.IsDisposed)
				ventana.BeginInvoke(new MethodInvoker(delegate { Avisar(e); }));
			else
				Avisar(e);
		}

		void Avisar(DataReceivedEventArgs e)
		{
			if (DataReceived != null)
				DataReceived(this, e);
		}
	}

	public class CopyDataChannels
	{
		readonly CopyData owner;
		readonly Dictionary<string, CopyDataChannel> canales = new Dictionary<string, CopyDataChannel>();

		internal CopyDataChannels(CopyData owner)
		{
			this.owner = owner;
		}

		public void Add(string channelName)
		{
			if (!canales.ContainsKey(channelName))
				canales[channelName] = new CopyDataChannel(owner, channelName);
		}

		public CopyDataChannel this[string channelName]
		{
			get { return canales[channelName]; }
		}
	}

	public class CopyDataChannel
	{
		readonly CopyData owner;
		readonly string nombre;
		readonly string carpeta;
		readonly TcpListener escucha;
		readonly int puerto;

		internal CopyDataChannel(CopyData owner, string nombre)
		{
			this.owner = owner;
			this.nombre = nombre;
			string raiz = Environment.GetEnvironmentVariable("COPYDATA_DIR");
			if (string.IsNullOrEmpty(raiz))
				raiz = Path.Combine(Path.GetTempPath(), "CopyData");
			carpeta = Path.Combine(raiz, nombre);
			Directory.CreateDirectory(carpeta);

			escucha = new TcpListener(IPAddress.Loopback, 0);
			escucha.Start();
			puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
			Thread hilo = new Thread(Escuchar);
			hilo.IsBackground = true;
			hilo.Name = "CopyData " + nombre;
			hilo.Start();

			string registro = Path.Combine(carpeta, puerto.ToString());
			File.WriteAllText(registro, System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
			AppDomain.CurrentDomain.ProcessExit += delegate { File.Delete(registro); };
		}

		public void Send(object data)
		{
			MemoryStream datos = new MemoryStream();
			new BinaryFormatter().Serialize(datos, data);
			byte[] mensaje = datos.ToArray();
			foreach (string miembro in Directory.GetFiles(carpeta))
			{
				int otro;
				if (!int.TryParse(Path.GetFileName(miembro), out otro) || otro == puerto)
					continue;
				try
				{
					using (TcpClient cliente = new TcpClient())
					{
						cliente.Connect(IPAddress.Loopback, otro);
						cliente.ReceiveTimeout = 5000;
						NetworkStream red = cliente.GetStream();
						red.Write(BitConverter.GetBytes(mensaje.Length), 0, 4);
						red.Write(mensaje, 0, mensaje.Length);
						red.ReadByte();
					}
				}
				catch (SocketException)
				{
					// Ese miembro ya no está: se olvida.
					File.Delete(miembro);
				}
				catch (IOException)
				{
				}
			}
		}

		void Escuchar()
		{
			while (true)
			{
				try
				{
					using (TcpClient cliente = escucha.AcceptTcpClient())
					{
						NetworkStream red = cliente.GetStream();
						byte[] largo = Leer(red, 4);
						byte[] mensaje = Leer(red, BitConverter.ToInt32(largo, 0));
						red.WriteByte(1);
						owner.Recibido(new BinaryFormatter().Deserialize(new MemoryStream(mensaje)));
					}
				}
				catch (Exception)
				{
				}
			}
		}

		static byte[] Leer(Stream red, int cuantos)
		{
			byte[] buffer = new byte[cuantos];
			int leidos = 0;
			while (leidos < cuantos)
			{
				int n = red.Read(buffer, leidos, cuantos - leidos);
				if (n <= 0)
					throw new IOException("Mensaje incompleto");
				leidos += n;
			}
			return buffer;
		}
	}
}
