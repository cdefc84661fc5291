// Stand-in for the panel's communication library (Common): RegWidget, the instance data of a
// widget in the registry, under HKLM\Software\BeonWidgets-3.0\<exe>\instancia-<n>, with the same
// keys and value names that the programs' WidLocation writes ("X" and "y").
using System;
using Microsoft.Win32;

namespace Common
{
	public class RegWidget
	{
		const string Raiz = @"Software\BeonWidgets-3.0";

		public string Nombre = "";
		public string Alias = "";
		public bool Oculta;
		public int X = -1;
		public int Y = -1;
		public int Instancia;
		bool cargado;

		static string Ruta(string exe, int instancia)
		{
			return Raiz + "\\" + exe + "\\instancia-" + instancia;
		}

		static string Leer(RegistryKey key, string nombre)
		{
			object valor = key == null ? null : key.GetValue(nombre);
			return valor == null ? "" : valor.ToString();
		}

		static int Numero(string texto)
		{
			int n;
			return int.TryParse(texto, out n) ? n : -1;
		}

		public static bool BeonExiste()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Raiz))
				return key != null;
		}

		public static string BeonGetSubKey(string nombre)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Raiz))
				return Leer(key, nombre);
		}

		public bool Existe(string exe)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Raiz + "\\" + exe))
				return key != null;
		}

		public bool InstanciaExiste(string exe, int instancia)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Ruta(exe, instancia)))
				return key != null;
		}

		public void Load(string exe, int instancia)
		{
			Nombre = exe;
			Instancia = instancia;
			cargado = true;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Ruta(exe, instancia)))
			{
				if (key == null)
					return;
				Alias = Leer(key, "Alias");
				Oculta = Leer(key, "Oculta") == "S";
				X = Numero(Leer(key, "X"));
				Y = Numero(Leer(key, "y"));
			}
		}

		/// <summary>
		/// Una instancia que no se cargó con Load recibe el primer número libre de su exe.
		/// </summary>
		public void Save()
		{
			if (!cargado)
			{
				Instancia = 1;
				while (InstanciaExiste(Nombre, Instancia))
					Instancia++;
				cargado = true;
			}
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Ruta(Nombre, Instancia)))
			{
				key.SetValue("Nombre", Nombre);
				key.SetValue("Alias", Alias);
				key.SetValue("Oculta", Oculta ? "S" : "N");
				key.SetValue("X", X.ToString());
				key.SetValue("y", Y.ToString());
			}
		}

		public string GetValor(string exe, int instancia, string nombre)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Ruta(exe, instancia)))
				return Leer(key, nombre);
		}

		public void AddValor(string exe, int instancia, string nombre, string valor)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Ruta(exe, instancia)))
				key.SetValue(nombre, valor);
		}
	}
}
