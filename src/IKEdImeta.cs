using System;
using System.ServiceModel;
using System.Runtime.InteropServices;

namespace KEdImetaBD
{
    /// <summary>
    /// Define el conjunto de operaciones que se pueden utilizar 
    /// para obtener, actualizar y administrar los datos en un objeto de datos.
    /// </summary>
    [ComVisible(true)]
    [Guid("76923DB6-1ECD-4D10-B7E7-A26E7D5E3D8E")]
    public interface IKEdImeta     
    {
        /// <summary>
        /// This must be called first. It creates the service channel, and its values are kept for
        /// automatic reconnection.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// Metodos Kactus
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        /// <summary>
        /// A DBNull input is accepted and sent as a single empty string. Every other input must be
        /// an object array.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma,string pStParams,string pStTipUsua,string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn,out object pDataOut,out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
        
    }
}
