/*
 * Exposes a COM object that passes every Midas IAppServer call and every application operation to
 * a WCF service channel held in one shared field. Set_Appserver must run first to build that
 * channel. ProgramLogin then records its input, so InicializaServer can rebuild the channel and
 * log in again. On CommunicationException or TimeoutException some methods reconnect and retry
 * once, while the rest throw at once. Every failure reaches the COM caller as a COMException,
 * except where a cast or a retry throws outside the guarded code. Dispose closes the channel, or
 * aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using KNmPagnoBD.ServiceReference;
using KactusDiscovery;

namespace KNmPagnoBD
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("1A5A5042-BE72-4EF4-9F0D-B9C3C05F1257")]
	[ProgId("KNmPagnoBD.KNmPagno")]
	public class KNmPagno : IKNmPagno, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// Text reported in place of the exception's own message when a call times out or loses the
		/// connection without retrying.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Null until Set_Appserver runs. A call made before that throws NullReferenceException,
		/// which each method's general catch turns into a COMException.
		/// </summary>
		private IKNmPagnoWCF com;
		/// <summary>
		/// Login input saved by ProgramLogin so that InicializaServer can replay it after a
		/// reconnect.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Receives the output of the replayed login. Nothing else reads it.
		/// </summary>
		private object g_data_out;
		/// <summary>
		/// Error text from the replayed login. It becomes the COMException message when that login
		/// returns 1.
		/// </summary>
		private string g_Txterror;
		/// <summary>
		/// Address and service saved by Set_Appserver so the channel can be rebuilt with the same
		/// endpoint.
		/// </summary>
		private string g_direccion;
		private string g_servicio;

		public KNmPagno()
		{
		}

		/// <summary>
		/// Forwards the update delta. A null result is returned as DBNull.Value so the COM caller
		/// gets a null variant. Both connection loss and timeout trigger one reconnect and retry.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
			ref object OwnerData)
		{
			object result;

			try
			{
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null)
					return DBNull.Value;
				return result;
			}
			catch (System.ServiceModel.FaultException ex)
			{
				// FaultException derives from CommunicationException, so it must be caught first.
				// A fault reported by the service is passed on without reconnecting.
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex) //Se cayo el server
			{
				// The retry runs inside the catch block, so if it fails too, its exception leaves
				// the method unwrapped rather than as a COMException.
				InicializaServer();
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null)
					return DBNull.Value;
				return result;
			}
			catch (TimeoutException ex)
			{
				InicializaServer();
				result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (result == null)
					return DBNull.Value;
				return result;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Normalises the COM arguments into the shapes the service contract expects before
		/// forwarding.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
			string CommandText, ref object Params, ref object OwnerData)
		{
			if (CommandText == null)
				CommandText = "";

			// A DBNull Params becomes "" and is then wrapped below. For example, DBNull gives
			// {""}, 5 gives {5}, and an existing object[] is passed through as it is.
			if (Params is DBNull)
				Params = "";

			object[] paramsArray;
			if (Params is object[] && !(Params is DBNull))
				paramsArray = (object[]) Params;
			else
				paramsArray = new object[1] {Params};

			object result;

			try
			{
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsArray, ref OwnerData);
				// The caller's Params always comes back as "" rather than the array the service
				// returns by reference.
				Params = "";
				return result;
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex) //Se cayo el server
			{
				InicializaServer();
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsArray, ref OwnerData);
				Params = "";
				return result;
			}
			catch (TimeoutException ex)
			{
				InicializaServer();
				result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsArray, ref OwnerData);
				Params = "";
				return result;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Data that is not DBNull must already be an object[]. The cast sits outside the try, so
		/// any other type reaches the caller as an InvalidCastException.
		/// </summary>
		public object AS_DataRequest(string ProviderName, object Data)
		{
			object[] datain;

			if (!(Data is DBNull))
				datain = (object[]) Data;
			else
				datain = new object[1] {""};

			try
			{
				return com.AS_DataRequest(ProviderName, datain);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex) //Se cayo el server
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, datain);
			}
			catch (TimeoutException ex)
			{
				// Unlike connection loss, a timeout here is not retried and is reported with the
				// inactivity text.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Retries once after reconnecting on connection loss only. A timeout is reported with the
		/// inactivity text.
		/// </summary>
		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex) //Se cayo el server
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Same handling as AS_GetProviderNames: one reconnect and retry on connection loss, and no
		/// retry on timeout.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex) //Se cayo el server
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Same handling as AS_GetParams, forwarding the row and request type unchanged.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex) //Se cayo el server
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Never reconnects. A connection failure is turned into a COMException carrying its own
		/// message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Rebuilds the channel and replays the saved login. Only a return of 1 raises an error. A
		/// transport failure during the login makes ProgramLogin return 0, so the caller's retry
		/// still goes ahead.
		/// </summary>
		private void InicializaServer()
		{
			Set_Appserver(g_direccion, g_servicio);
			if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
				throw new COMException(g_Txterror);
		}

		public void Set_Appserver(string pStDireccion, string pStServicio)
		{
			g_direccion = pStDireccion;
			g_servicio = pStServicio;

			// Replaces any earlier channel with a new one for the given endpoint.
			com = new ServiceWrapper<IKNmPagnoWCF>(pStDireccion, pStServicio).Channel;
		}

		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				// Stored before the cast, so even input that fails the cast is kept for later
				// replays.
				g_data_in = p_data_in;
				// A value that is not an object[] throws here, and the general catch reports it as
				// a COMException.
				var specData = (object[]) p_data_in;
				object[] sData_out;
				var retVal = com.ProgramLogin(specData, out sData_out, out p_txtError);
				p_data_out = sData_out;
				return retVal;
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				// On transport failure or timeout no exception is thrown. The method returns 0,
				// with a boxed 0 as output and the exception message as error text.
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch (TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message);
			}
		}

		private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// DBNull input is sent as {""}. Other input is cast outside the try, so a non-array fails
		/// with an unwrapped InvalidCastException. Connection loss and timeout are not retried.
		/// </summary>
		public int Generic(object pDataIN, out object pDataOUT)
		{
			object[] dataIn;

			if (pDataIN is DBNull)
				dataIn = new object[1] {""};
			else
				dataIn = (object[]) pDataIN;

			try
			{
				object[] sDataOut;
				var retVal = com.Generic(dataIn, out sDataOut);
				pDataOUT = sDataOut;
				return retVal;
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Returns the service's date unchanged. Failure messages here and below separate the type
		/// name from the text with two spaces.
		/// </summary>
		public DateTime BuscarFechaServidor()
		{
			try
			{
				return com.BuscarFechaServidor();
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		/// <summary>
		/// Sends the program code to the service and returns nothing. Every failure becomes a
		/// COMException.
		/// </summary>
		public void ActualizarSalidas(string pStCodProg)
		{
			try
			{
				com.ActualizarSalidas(pStCodProg);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,
			string pStCodUsua, out object pDataOUT)
		{
			try
			{
				// This cast is inside the try, so a non-array argument is reported as a
				// COMException.
				var pData = (object[]) pArrPrograma;
				object[] pDataOut;
				com.BuscarPathProgramaArreglo(pData, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
				pDataOUT = pDataOut;
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		/// <summary>
		/// Returns the service's integer result unchanged. There is no retry on any failure.
		/// </summary>
		public int GenerarRMT(object pDataIN)
		{
			try
			{
				var datain = (object[]) pDataIN;
				return com.GenerarRMT(datain);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		/// <summary>
		/// Casts the input inside the try and forwards it. There is no retry on any failure.
		/// </summary>
		public void AsignaEmpresa(object pDataIN)
		{
			try
			{
				var datain = (object[]) pDataIN;
				com.AsignaEmpresa(datain);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		/// <summary>
		/// Like AS_ApplyUpdates, this retries once after reconnecting on both connection loss and
		/// timeout. pStError is then taken from the retried call.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
		{
			try
			{
				var pData = (object[]) pDataIN;
				object[] pDataOut;
				var retVal = com.EjecutarSQL(pData, out pDataOut, out pStError);
				pDataOUT = pDataOut;
				return retVal;
			}
			catch (System.ServiceModel.FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				InicializaServer();
				// The input is cast again because the variable from the try block is not in scope
				// inside the catch.
				var pData = (object[]) pDataIN;
				object[] pDataOut;
				var retVal = com.EjecutarSQL(pData, out pDataOut, out pStError);
				pDataOUT = pDataOut;
				return retVal;
			}
			catch (TimeoutException ex)
			{
				InicializaServer();
				var pData = (object[]) pDataIN;
				object[] pDataOut;
				var retVal = com.EjecutarSQL(pData, out pDataOut, out pStError);
				pDataOUT = pDataOut;
				return retVal;
			}
			catch (Exception ex)
			{
				throw new COMException(ex.GetType().FullName + "  " + ex.Message);
			}
		}

		//Implementacion y Liberacion de objetos
		public void Dispose()
		{
			// The else binds to the inner if, so a null channel is skipped entirely. A faulted
			// channel is aborted because closing a faulted WCF channel throws.
			if (com != null)
			if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
				((System.ServiceModel.IClientChannel)com).Abort();
			else
				((System.ServiceModel.IClientChannel)com).Close();
		}
	}
}
