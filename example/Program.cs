using System;
using KNmPagnoBD;

namespace Example
{
	//Hace la parte del cliente COM (Delphi MIDAS): servidor, servicio, usuario, clave y una sentencia SQL opcional
	public static class Program
	{
		public static int Main(string[] args)
		{
			var pagno = new KNmPagno();
			// Needs at least four arguments (server, service, user, password), or indexing throws;
			// a fifth, if given, is sent as SQL.
			pagno.Set_Appserver(args[0], args[1]);
			object datos;
			string error;
			// A result of 1 means failure, with the message in error.
			if (pagno.ProgramLogin(new object[] {args[2], args[3]}, out datos, out error) == 1)
			{
				Console.WriteLine(error);
				return 1;
			}

			Console.WriteLine("Login: " + string.Join(", ", (object[]) datos));
			Console.WriteLine("Fecha del servidor: " + pagno.BuscarFechaServidor());
			if (args.Length > 4)
			{
				if (pagno.EjecutarSQL(new object[] {args[4]}, out datos, out error) == 1)
					Console.WriteLine(error);
				else
					Console.WriteLine("Respuesta: " + string.Join(", ", (object[]) datos));
			}

			pagno.Dispose();
			return 0;
		}
	}
}
