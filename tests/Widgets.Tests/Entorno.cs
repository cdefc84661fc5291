using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Common;

namespace Widgets.Tests
{
	/// <summary>
	/// Entorno de las pruebas: el registro (MONO_REGISTRY_PATH) y los canales en carpetas temporales,
	/// los programas cargados desde bin/&lt;programa&gt;/ (donde está su Complementos.dll), el servidor
	/// de stubs/ como proxy y un xdg-open que apunta cada URL en un archivo.
	/// </summary>
	public static class Entorno
	{
		public static readonly string Raiz;
		public static readonly string Temporal;
		public static readonly string Abiertas;
		static int puertoServidor;

		/// <summary>Lo llaman las clases de pruebas al construirse, antes de que se compile una prueba
		/// que nombra tipos de los programas.</summary>
		public static void Preparar()
		{
		}

		static Entorno()
		{
			Raiz = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Entorno).Assembly.Location), "..", ".."));
			Temporal = Path.Combine(Path.GetTempPath(), "widgets-pruebas-" + Process.GetCurrentProcess().Id);
			Directory.CreateDirectory(Temporal);
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temporal, "registro"));
			AppDomain.CurrentDomain.AssemblyResolve += delegate (object s, ResolveEventArgs e)
			{
				string nombre = new AssemblyName(e.Name).Name;
				string exe = Path.Combine(Raiz, "bin", nombre, nombre + ".exe");
				return File.Exists(exe) ? Assembly.LoadFrom(exe) : null;
			};

			string bin = NuevaCarpeta("bin");
			Abiertas = Path.Combine(Temporal, "abiertas.txt");
			File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + Abiertas + "'\n");
			Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public static string NuevaCarpeta(string nombre)
		{
			string carpeta = Path.Combine(Temporal, nombre + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
			Directory.CreateDirectory(carpeta);
			return carpeta;
		}

		public static int PuertoLibre()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return puerto;
		}

		/// <summary>El servidor de stubs/, arrancado una vez para todas las pruebas.</summary>
		public static int Servidor()
		{
			if (puertoServidor == 0)
			{
				int puerto = PuertoLibre();
				ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Raiz, "bin", "Servidor", "Servidor.exe") + "\" " + puerto);
				psi.UseShellExecute = false;
				psi.RedirectStandardOutput = true;
				Process servidor = Process.Start(psi);
				AppDomain.CurrentDomain.ProcessExit += delegate { servidor.Kill(); };
				servidor.BeginOutputReadLine();
				Esperar(delegate
				{
					try { new TcpClient("127.0.0.1", puerto).Close(); return true; }
					catch (SocketException) { return false; }
				});
				puertoServidor = puerto;
			}
			return puertoServidor;
		}

		/// <summary>Lo que haría http_proxy: todas las peticiones van al servidor de stubs/.</summary>
		public static void UsarServidor()
		{
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Servidor());
		}

		/// <summary>Bombea los mensajes de la ventana hasta que se cumpla la condición.</summary>
		public static bool Esperar(Func<bool> condicion, int milisegundos = 15000)
		{
			Stopwatch reloj = Stopwatch.StartNew();
			while (!condicion())
			{
				if (reloj.ElapsedMilliseconds > milisegundos)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		public static bool Abierta(string url)
		{
			return Esperar(() => File.Exists(Abiertas) && Array.IndexOf(File.ReadAllLines(Abiertas), url) >= 0, 5000);
		}

		public static T Campo<T>(object objeto, string nombre)
		{
			return (T)objeto.GetType().GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(objeto);
		}

		public static object Llamar(object objeto, string metodo, params object[] argumentos)
		{
			for (Type t = objeto.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (m != null)
					return m.Invoke(objeto, argumentos);
			}
			throw new MissingMethodException(metodo);
		}

		/// <summary>El ratón sobre el widget: el cursor se pone en el punto y el formulario recibe el
		/// evento como se lo da Windows Forms.</summary>
		public static void Mover(Form widget, int x, int y)
		{
			Cursor.Position = new Point(widget.Left + x, widget.Top + y);
			Llamar(widget, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
		}

		public static void Pulsar(Form widget, int x, int y)
		{
			Cursor.Position = new Point(widget.Left + x, widget.Top + y);
			Llamar(widget, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
			if (!widget.IsDisposed)
				Llamar(widget, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		public static void Mostrar(Form widget)
		{
			widget.StartPosition = FormStartPosition.Manual;
			widget.Location = new Point(100, 100);
			widget.Show();
			Esperar(() => false, 300);
		}
	}

	/// <summary>Un miembro del canal CanalCom, como el panel, en una carpeta propia.</summary>
	public class Canal
	{
		public readonly string Carpeta = Entorno.NuevaCarpeta("canal");
		readonly BlockingCollection<string> recibidos = new BlockingCollection<string>();
		readonly CopyData copyData = new CopyData();

		public Canal()
		{
			Environment.SetEnvironmentVariable("COPYDATA_DIR", Carpeta);
			copyData.Channels.Add("CanalCom");
			copyData.DataReceived += delegate (object s, Common.DataReceivedEventArgs e) { recibidos.Add(((DataClass)e.Data).CommandLine); };
		}

		public void Enviar(string mensaje)
		{
			copyData.Channels["CanalCom"].Send(new DataClass(mensaje, DateTime.Now));
		}

		/// <summary>El primer mensaje que empieza por el prefijo, o null.</summary>
		public string Esperar(string prefijo, int milisegundos = 20000)
		{
			string hallado = null;
			Entorno.Esperar(delegate
			{
				string m;
				while (recibidos.TryTake(out m))
					if (m.StartsWith(prefijo))
					{
						hallado = m;
						return true;
					}
				return false;
			}, milisegundos);
			return hallado;
		}
	}

	/// <summary>Un programa arrancado como lo arranca el panel, con su registro y su canal propios.</summary>
	public class Programa : IDisposable
	{
		public readonly string Nombre;
		public readonly string Exe;
		public readonly string Registro = Entorno.NuevaCarpeta("registro");
		public readonly Canal Canal = new Canal();
		public Process Proceso;

		public Programa(string nombre)
		{
			Nombre = nombre;
			Exe = nombre + ".exe";
		}

		/// <summary>Arrancado desde el panel (BPANEL=1) como instancia nueva, la 1.</summary>
		public static Programa Arrancado(string nombre)
		{
			Programa p = new Programa(nombre);
			p.Iniciar("BPANEL=1");
			if (p.Canal.Esperar("ADDINSTANCIA") != "ADDINSTANCIA|" + p.Exe + "*1")
				throw new InvalidOperationException(nombre + " no arrancó");
			return p;
		}

		public void Iniciar(string argumento)
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Entorno.Raiz, "bin", Nombre, Exe) + "\" " + argumento);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registro;
			psi.EnvironmentVariables["COPYDATA_DIR"] = Canal.Carpeta;
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			psi.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + Entorno.Servidor() + "/";
			Proceso = Process.Start(psi);
			Proceso.BeginOutputReadLine();
			Proceso.BeginErrorReadLine();
		}

		string Carpeta(int instancia)
		{
			string carpeta = Path.Combine(Registro, "LocalMachine", "software", "beonwidgets-3.0");
			return instancia == 0 ? carpeta : Path.Combine(carpeta, Exe.ToLowerInvariant(), "instancia-" + instancia);
		}

		/// <summary>Escribe valores en el registro del programa (instancia 0: la clave BeonWidgets-3.0).</summary>
		public void Escribir(int instancia, params string[] nombresYValores)
		{
			Directory.CreateDirectory(Carpeta(instancia));
			XmlDocument valores = new XmlDocument();
			valores.AppendChild(valores.CreateElement("values"));
			for (int i = 0; i < nombresYValores.Length; i += 2)
			{
				XmlElement valor = valores.CreateElement("value");
				valor.SetAttribute("name", nombresYValores[i]);
				valor.SetAttribute("type", "string");
				valor.InnerText = nombresYValores[i + 1];
				valores.DocumentElement.AppendChild(valor);
			}
			valores.Save(Path.Combine(Carpeta(instancia), "values.xml"));
		}

		public string Valor(int instancia, string nombre)
		{
			string archivo = Path.Combine(Carpeta(instancia), "values.xml");
			if (!File.Exists(archivo))
				return null;
			XmlDocument valores = new XmlDocument();
			try
			{
				valores.Load(archivo);
			}
			catch (Exception)
			{
				// El programa lo está escribiendo.
				return null;
			}
			XmlNode valor = valores.SelectSingleNode("/values/value[@name='" + nombre + "']");
			return valor == null ? null : valor.InnerText;
		}

		public bool Termina(int milisegundos = 15000)
		{
			return Proceso.WaitForExit(milisegundos);
		}

		/// <summary>Espera a que la ventana del widget esté a la vista y devuelve su esquina.</summary>
		public Point Ventana(string titulo, int instancia)
		{
			ProcessStartInfo psi = new ProcessStartInfo("xdotool", "search --sync --onlyvisible --name ^" + titulo + "$");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			Process xdotool = Process.Start(psi);
			if (!xdotool.WaitForExit(15000))
				xdotool.Kill();
			Thread.Sleep(500);
			int x = 0, y = 0;
			Entorno.Esperar(() => int.TryParse(Valor(instancia, "X"), out x) && int.TryParse(Valor(instancia, "y"), out y));
			return new Point(x, y);
		}

		public static void Xdotool(string argumentos)
		{
			Process.Start("xdotool", argumentos).WaitForExit(10000);
		}

		public void Dispose()
		{
			if (Proceso != null && !Proceso.HasExited)
				Proceso.Kill();
		}
	}
}
