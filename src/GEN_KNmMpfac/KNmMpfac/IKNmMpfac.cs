/*
 * Defines the COM-visible contract, identified by a fixed GUID, through which COM clients reach
 * the remote service calls that KNmMpfac wraps. Most data travels as untyped Object values that
 * the implementation casts to object arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmMpfacBD
{
    [Guid("08572FF9-A8F7-455C-BD1A-FFB548F49D18")]
    [ComVisible(true)]
    public interface IKNmMpfac
    {
        void Set_Appserver(String server, String service);
        /// <summary>
        /// Returns 1 on failure, with the reason in p_txtError.
        /// </summary>
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);        
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
