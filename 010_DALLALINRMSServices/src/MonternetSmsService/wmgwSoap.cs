namespace DALLALIN.RMS.Services.MonternetSmsService {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MonternetSmsService.wmgwSoap")]
    public interface wmgwSoap {
        
        // CODEGEN: 生成消息协定，因为操作没有包装样式
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MongateCsSpSendSmsNew", ReplyAction="*")]
        MongateCsSpSendSmsNewResponse MongateCsSpSendSmsNew(MongateCsSpSendSmsNewRequest request);
        
        // CODEGEN: 生成消息协定，因为操作没有包装样式
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MongateCsGetSmsExEx", ReplyAction="*")]
        MongateCsGetSmsExExResponse MongateCsGetSmsExEx(MongateCsGetSmsExExRequest request);
        
        // CODEGEN: 生成消息协定，因为操作没有包装样式
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MongateCsGetStatusReportExEx", ReplyAction="*")]
        MongateCsGetStatusReportExExResponse MongateCsGetStatusReportExEx(MongateCsGetStatusReportExExRequest request);
        
        // CODEGEN: 生成消息协定，因为操作没有包装样式
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MongateGetStatusReport", ReplyAction="*")]
        MongateGetStatusReportResponse MongateGetStatusReport(MongateGetStatusReportRequest request);
        
        // CODEGEN: 生成消息协定，因为操作没有包装样式
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MongateQueryBalance", ReplyAction="*")]
        MongateQueryBalanceResponse MongateQueryBalance(MongateQueryBalanceRequest request);
        
        // CODEGEN: 生成消息协定，因为操作没有包装样式
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MongateGetDeliver", ReplyAction="*")]
        MongateGetDeliverResponse MongateGetDeliver(MongateGetDeliverRequest request);
    }
}
