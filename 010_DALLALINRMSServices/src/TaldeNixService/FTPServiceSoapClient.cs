namespace DALLALIN.RMS.Services.TaldeNixService {
    
    
    /// <summary>
    /// FTPServiceSoap 服务的客户端，终结点配置名及地址由调用方传入
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class FTPServiceSoapClient : System.ServiceModel.ClientBase<FTPServiceSoap> {
        
        public FTPServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public bool TransAddForSC(string transStr) {
            return base.Channel.TransAddForSC(transStr);
        }
    }
}
