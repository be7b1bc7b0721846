namespace KNmMpfacBD.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmMpfacWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmMpfacWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmMpfacWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmMpfacWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmMpfacWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmMpfacWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_GetParams", ReplyAction="http://kactus/IKNmMpfacWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmMpfacWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AS_Execute", ReplyAction="http://kactus/IKNmMpfacWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/ProgramLogin", ReplyAction="http://kactus/IKNmMpfacWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/Generic", ReplyAction="http://kactus/IKNmMpfacWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmMpfacWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmMpfacWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmMpfacWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/GenerarRMT", ReplyAction="http://kactus/IKNmMpfacWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmMpfacWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmMpfacWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmMpfacWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
