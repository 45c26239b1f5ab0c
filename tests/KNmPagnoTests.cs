using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusServer;
using KNmPagnoBD;
using Xunit;

namespace Tests
{
	//Cada prueba llama a KNmPagno como el cliente COM, contra el stand-in del servidor abierto en el proceso
	public class KNmPagnoTests : IDisposable
	{
		private const string Direccion = "127.0.0.1:8091";
		private const string Servicio = "KNmPagno";
		/// <summary>
		/// xUnit creates a new class instance for each test, so every test opens its own host here.
		/// </summary>
		private ServiceHost host = KactusServidor.Abrir(Direccion, Servicio);
		private KNmPagno pagno = new KNmPagno();

		public void Dispose()
		{
			host.Abort();
		}

		private void Entrar()
		{
			object datos;
			string error;
			pagno.Set_Appserver(Direccion, Servicio);
			Assert.Equal(0, pagno.ProgramLogin(new object[] {"ana", "secreto"}, out datos, out error));
			Assert.Equal(new object[] {"ana"}, datos);
		}

		private void Reiniciar()
		{
			host.Abort();
			host = KactusServidor.Abrir(Direccion, Servicio);
		}

		[Fact]
		public void ProgramLogin_AceptaUsuarioYRechazaClaveVacia()
		{
			Entrar();
			object datos;
			string error;
			Assert.Equal(1, pagno.ProgramLogin(new object[] {"ana", ""}, out datos, out error));
			Assert.Equal("Usuario o clave no validos", error);
		}

		[Fact]
		public void Generic_DevuelveElArregloYEnviaDBNullComoVacio()
		{
			Entrar();
			object datos;
			Assert.Equal(2, pagno.Generic(new object[] {"a", 7}, out datos));
			Assert.Equal(new object[] {"a", 7}, datos);
			// The server echoes the array and returns its length, so this expects DBNull.Value to
			// arrive as the one-element array {""}.
			Assert.Equal(1, pagno.Generic(DBNull.Value, out datos));
			Assert.Equal(new object[] {""}, datos);
		}

		[Fact]
		public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
		{
			Entrar();
			// Client and server share one process clock, so the server's DateTime.Now should fall
			// within a minute of the test's.
			Assert.InRange(pagno.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		}

		[Fact]
		public void ActualizarSalidas_LlegaAlServidor()
		{
			Entrar();
			var consola = Console.Out;
			var salida = new StringWriter();
			// The server logs each call with Console.WriteLine in this same process, so
			// redirecting Console.Out captures its line. The finally restores the console even if
			// the call throws.
			Console.SetOut(salida);
			try
			{
				pagno.ActualizarSalidas("NMPAGNO");
			}
			finally
			{
				Console.SetOut(consola);
			}
			Assert.Contains("ActualizarSalidas NMPAGNO", salida.ToString());
		}

		[Fact]
		public void BuscarPathProgramaArreglo_DevuelveUnPathPorPrograma()
		{
			Entrar();
			object datos;
			pagno.BuscarPathProgramaArreglo(new object[] {"P1", "P2"}, "-x", "A", "ana", out datos);
			Assert.Equal(new object[] {"P1 -x", "P2 -x"}, datos);
		}

		[Fact]
		public void GenerarRMT_DevuelveLaCantidad()
		{
			Entrar();
			Assert.Equal(3, pagno.GenerarRMT(new object[] {1, 2, 3}));
		}

		[Fact]
		public void EjecutarSQL_UsaLaEmpresaAsignadaYRechazaSentenciaVacia()
		{
			Entrar();
			object datos;
			string error;
			pagno.AsignaEmpresa(new object[] {"EMP1"});
			Assert.Equal(0, pagno.EjecutarSQL(new object[] {"select 1"}, out datos, out error));
			Assert.Equal(new object[] {"EMP1", "select 1"}, datos);
			Assert.Equal(1, pagno.EjecutarSQL(new object[] {""}, out datos, out error));
			Assert.Equal("Sentencia vacia", error);
		}

		[Fact]
		public void LecturasDelProveedor()
		{
			Entrar();
			int recs;
			object owner = "o";
			object parametros = new object[] {1, "b"};
			// The server returns CommandText followed by the Params items and echoes Count as
			// RecsOut. The test also expects parametros to come back as an empty string.
			Assert.Equal(new object[] {"cmd", 1, "b"}, pagno.AS_GetRecords("pA", 5, out recs, 0, "cmd", ref parametros, ref owner));
			Assert.Equal(5, recs);
			Assert.Equal("", parametros);
			parametros = 9;
			// A scalar 9 is expected to reach the server as {9}, and DBNull.Value below is
			// expected to reach it as {""}.
			Assert.Equal(new object[] {"cmd", 9}, pagno.AS_GetRecords("pA", 5, out recs, 0, "cmd", ref parametros, ref owner));
			parametros = DBNull.Value;
			Assert.Equal(new object[] {"cmd", ""}, pagno.AS_GetRecords("pA", 5, out recs, 0, "cmd", ref parametros, ref owner));
			Assert.Equal("pB", pagno.AS_GetParams("pB", ref owner));
			Assert.Equal("fila", pagno.AS_RowRequest("pC", "fila", 0, ref owner));
			Assert.Equal(new object[] {""}, pagno.AS_DataRequest("pD", DBNull.Value));
			// The server adds a provider name only on its first use, so pA, used three times
			// above, appears once, in first-use order.
			Assert.Equal("pA,pB,pC,pD", pagno.AS_GetProviderNames());
		}

		[Fact]
		public void EscriturasDelProveedor()
		{
			Entrar();
			int errores;
			object owner = "o";
			Assert.Equal(DBNull.Value, pagno.AS_ApplyUpdates("pA", "delta", 0, out errores, ref owner));
			object parametros = new object[] {1, "b"};
			pagno.AS_Execute("pA", "cmd", ref parametros, ref owner);
			Assert.Equal(new object[] {1, "b"}, parametros);
		}

		[Fact]
		public void Reconecta_CuandoElServidorSeCae()
		{
			Entrar();
			object datos;
			string error;
			int recs;
			object owner = "o";
			object parametros = "x";
			Assert.Equal(1, pagno.Generic(new object[] {"a"}, out datos));
			// After a restart the new server session has no user, so these calls can succeed only
			// if the client logs in again. After the third restart, the call below is expected to
			// fail with the inactivity message.
			Reiniciar();
			Assert.Equal(new object[] {"cmd", "x"}, pagno.AS_GetRecords("pA", 1, out recs, 0, "cmd", ref parametros, ref owner));
			Reiniciar();
			Assert.Equal(0, pagno.EjecutarSQL(new object[] {"select 1"}, out datos, out error));
			Reiniciar();
			var ex = Assert.Throws<COMException>(() => pagno.Generic(new object[] {"a"}, out datos));
			Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
		}

		[Fact]
		public void Errores_LleganComoCOMException()
		{
			object datos;
			pagno.Set_Appserver(Direccion, Servicio);
			// Before login, the server throws the Sesion no iniciada fault, and the test expects
			// it as a COMException that carries that text.
			Assert.Contains("Sesion no iniciada", Assert.Throws<COMException>(() => pagno.Generic(new object[] {"a"}, out datos)).Message);
			Entrar();
			// A string passed where an array is expected should surface as a COMException whose
			// message names InvalidCastException.
			Assert.Contains("System.InvalidCastException", Assert.Throws<COMException>(() => pagno.GenerarRMT("texto")).Message);
		}

		[Fact]
		public void Dispose_CierraElCanal()
		{
			Entrar();
			pagno.Dispose();
			Assert.Throws<COMException>(() => pagno.BuscarFechaServidor());
		}
	}
}
