using System;
using System.Text;

namespace Widget
{
	/// <summary>
	/// Summary description for AlgDescifrado.
	/// </summary>
	public class AlgDescifrado
	{
	public AlgDescifrado()
	{
	}
		private static double prod = 6391.1936;
		private static double sn = 6232.3262;

		/// <summary>
		/// Returns "S" when the decoded value is a multiple of 83, else "N" when it is a multiple
		/// of 78, else null. Null also covers any exception: input shorter than 6 characters, a
		/// non-digit at index 5, or a digit larger than the remaining length.
		/// </summary>
		public static string Descifrar(string sNa)
		{
			//	NOTA: "S" licencia correcta pero servidor != maquina
			//	NOTA: "N" = Licencia NO correcta O caducada O BD CAIDA

			string Licencia_Valida = null;				
			try
			{
				// Asignamos el valor de la custodia.
				int resto = 5;

				// The single digit at index 5 gives how many trailing characters become the
				// fractional part. For example "1234526789" has '2' there, so the result is
				// "1234567,89".
				int custodia = Convert.ToInt32(sNa[resto].ToString());
				
				StringBuilder builder = new StringBuilder(sNa);
                builder.Remove(resto, 1);
                
				sNa = builder.ToString();
				
				// Devolvemos la licencia
				int diferencia = builder.Length;
				String licencia = null;
				builder = new StringBuilder(licencia);
                // With the example, 9 characters remain and 9 - 2 = 7 are kept as the integer
                // part.
                builder.Append(sNa.Substring(0, (diferencia - custodia)));
				
				licencia = builder.ToString();
				
				// Devolvemos el resto
				builder = new StringBuilder(sNa);
                // Every occurrence of the integer part is removed, which leaves the tail only when
                // the prefix does not reappear in it.
                builder.Replace(licencia, "");

				// Montamos la licecia completa
				licencia = licencia + "," + builder.ToString();
				
				// Procesamos la licencia(Algoritmo de desencriptado)
				// Primero dividimos entre prod
				double	multiplicacion	=	(Convert.ToDouble(licencia)) / prod;
				// Despues dividimos entre sn
				double division = multiplicacion / sn;
				// Convertimos double a long
				long longDivision = Convert.ToInt64(division);

				if (longDivision % 83 == 0)
				{
					Licencia_Valida = "S";
				}                
				else if (longDivision % 78 == 0)
				{
					Licencia_Valida = "N";
				}
			}
			catch
			{
				Licencia_Valida = null;
			}
			return Licencia_Valida;
		}

	}
}
