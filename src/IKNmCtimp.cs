using System;
using System.Runtime.InteropServices;
namespace KNmCtimpBD
{
    [ComVisible(true), Guid("62C64820-D115-409B-BA69-14EF3D017008")]

    public interface IKNmCtimp
    {
        /// <summary>
        /// Early-bound COM clients depend on this order and these signatures under the fixed GUID.
        /// Adding members anywhere but the end, or reordering them, breaks existing callers.
        /// </summary>
        void Set_Appserver(string host, string port);
        /// <summary>
        /// Its input must be an object[] variant, and the same input is replayed on reconnect.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int procesar(object pDataIn, out object pDataOut, out string pStError);
        int progreso(object pDataIn, out object pDataOut, out string pStError);
        int procjson(object pDataIn, out object pDataOut, out string pStError);
        int calculaRegi(object pDataIn, out object pDataOut, out string pStError);
    }
}
