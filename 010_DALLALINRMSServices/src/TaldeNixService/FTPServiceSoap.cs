namespace DALLALIN.RMS.Services.TaldeNixService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="TaldeNixService.FTPServiceSoap")]
    public interface FTPServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SysFTPData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataSet SysFTPData(System.Data.DataSet ds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TrasAdd", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TrasAdd(string transStr);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/TransAddForSC", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool TransAddForSC(string transStr);
    }
}
