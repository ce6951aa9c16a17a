namespace DALLALIN.RMS.Services.AlneToService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AlneToService.FTPServiceSoap")]
    public interface FTPServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SysFTPData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet SysFTPData(System.Data.DataSet ds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SysFTPDataForOrUpdate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet SysFTPDataForOrUpdate(System.Data.DataSet ds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SysFTPDataForSum", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet SysFTPDataForSum(System.Data.DataSet ds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SysFTPDataForIDMALL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet SysFTPDataForIDMALL(System.Data.DataSet ds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SysFTPMediaData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet SysFTPMediaData(System.Data.DataSet ds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TrasAdd", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrasAdd(string transStr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TransAddForSC", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TransAddForSC(string transStr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TrasAddForSingle", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string TrasAddForSingle(string transJson);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TrasAddForMultiple", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string TrasAddForMultiple(string transJson);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TrasAddForPay", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string TrasAddForPay(string transJson);
    }
}
