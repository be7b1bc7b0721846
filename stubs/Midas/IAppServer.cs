// Stand-in for the IAppServer interface of Embarcadero's MIDAS type library (midas.dll),
// through which a Delphi TClientDataSet calls its application server. Only the members KNmMpfac implements.
using System;

namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData);
        object AS_DataRequest(string ProviderName, Object Data);
        object AS_GetProviderNames();
        object AS_GetParams(string ProviderName, ref Object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData);
    }
}
