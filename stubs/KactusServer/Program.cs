// Stand-in del servidor de aplicaciones Kactus: un servicio WCF simple para IKNmPagnoWCF sobre net.tcp.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmPagnoBD.ServiceReference;
using KactusDiscovery;

namespace KactusServer
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class KactusServidor : IKNmPagnoWCF
	{
		private string usuario;
		private object empresa;
		private List<string> proveedores = new List<string>();

		public static ServiceHost Abrir(string direccion, string servicio)
		{
			var host = new ServiceHost(typeof(KactusServidor));
			var endpoint = host.AddServiceEndpoint(typeof(IKNmPagnoWCF), new NetTcpBinding(SecurityMode.Transport),
				"net.tcp://" + direccion + "/" + servicio);
			KnownTypesBehavior.Apply(endpoint.Contract);
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			Abrir(args[0], args[1]);
			Console.WriteLine("Escuchando en net.tcp://" + args[0] + "/" + args[1]);
			Thread.Sleep(Timeout.Infinite);
		}

		private static string Texto(object valor)
		{
			var arreglo = valor as object[];
			if (arreglo != null)
				return "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
			return valor == null ? "null" : valor.ToString();
		}

		//Escribe la llamada en la consola y exige la sesion iniciada
		private void Llamada(string operacion, params object[] argumentos)
		{
			Console.WriteLine(operacion + " " + string.Join(" ", argumentos.Select(Texto)));
			if (usuario == null)
				throw new FaultException("Sesion no iniciada");
		}

		private void Proveedor(string operacion, string ProviderName, params object[] argumentos)
		{
			Llamada(operacion, new object[] {ProviderName}.Concat(argumentos).ToArray());
			if (!proveedores.Contains(ProviderName))
				proveedores.Add(ProviderName);
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Console.WriteLine("ProgramLogin " + Texto(pDataIN));
			pDataOUT = null;
			pStError = "";
			if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) ||
				string.IsNullOrEmpty(pDataIN[1] as string))
			{
				pStError = "Usuario o clave no validos";
				return 1;
			}

			usuario = (string) pDataIN[0];
			pDataOUT = new object[] {usuario};
			return 0;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Llamada("Generic", (object) pDataIN);
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Llamada("BuscarFechaServidor");
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Llamada("ActualizarSalidas", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua,
			string pStCodUsua, out object[] pDataOUT)
		{
			Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			pDataOUT = pArrPrograma.Select(programa => (object) (programa + " " + pStParams)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			Llamada("GenerarRMT", (object) pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Llamada("AsignaEmpresa", (object) pDataIN);
			empresa = pDataIN[0];
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			Llamada("EjecutarSQL", (object) pDataIN);
			pDataOUT = null;
			pStError = "";
			if (string.IsNullOrEmpty(pDataIN[0] as string))
			{
				pStError = "Sentencia vacia";
				return 1;
			}

			pDataOUT = new object[] {empresa, pDataIN[0]};
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
			ref object OwnerData)
		{
			Proveedor("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
			string CommandText, ref object[] Params, ref object OwnerData)
		{
			Proveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
			RecsOut = Count;
			return new object[] {CommandText}.Concat(Params).ToArray();
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			Proveedor("AS_DataRequest", ProviderName, (object) Data);
			return Data;
		}

		public object AS_GetProviderNames()
		{
			Llamada("AS_GetProviderNames");
			return string.Join(",", proveedores);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Proveedor("AS_GetParams", ProviderName, OwnerData);
			return ProviderName;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			Proveedor("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			Proveedor("AS_Execute", ProviderName, CommandText, Params, OwnerData);
		}
	}
}
