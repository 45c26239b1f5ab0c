/*
 * COM-visible interface, fixed by its GUID, that declares the application operations KNmPagno
 * exposes besides the Midas ones. Array arguments arrive typed as object, and the class casts them
 * to object[] before forwarding them to the service.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPagnoBD
{
	[ComVisible(true)]
	[Guid("48678A9A-96AC-4124-A288-38F36C79274E")]
	public interface IKNmPagno
	{
		void Set_Appserver(string pStDireccion, string pStServicio);

		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

		int Generic(object pDataIN, out object pDataOUT);

		DateTime BuscarFechaServidor();

		void ActualizarSalidas(string pStCodProg);

		void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua,
			out object pDataOUT);

		int GenerarRMT(object pDataIN);

		void AsignaEmpresa(object pDataIN);

		int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
	}
}
