namespace DALLALIN.RMS.Services.IemsSmsService {
    using System.Xml.Serialization;
    using System;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ws.iems.net.cn/GeneralSMS/ws/SmsInterface", ConfigurationName="IemsSmsService.SmsInterface")]
    public interface SmsInterface {
        
        // CODEGEN: 由于消息协定不是 WS-I BP 兼容协定，因此正在从请求消息协定
        // 生成名为“out”的元素，以符合 WSDL 兼容性。
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        getUserInfoResponse getUserInfo(getUserInfoRequest request);
        
        // CODEGEN: 由于消息协定不是 WS-I BP 兼容协定，因此正在从请求消息协定
        // 生成名为“out”的元素，以符合 WSDL 兼容性。
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        setUserInfoResponse setUserInfo(setUserInfoRequest request);
        
        // CODEGEN: 由于消息协定不是 WS-I BP 兼容协定，因此正在从请求消息协定
        // 生成名为“out”的元素，以符合 WSDL 兼容性。
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        clusterSendResponse clusterSend(clusterSendRequest request);
        
        // CODEGEN: 由于消息协定不是 WS-I BP 兼容协定，因此正在从请求消息协定
        // 生成名为“out”的元素，以符合 WSDL 兼容性。
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        clusterSendForPortResponse clusterSendForPort(clusterSendForPortRequest request);
        
        // CODEGEN: 由于消息协定不是 WS-I BP 兼容协定，因此正在从请求消息协定
        // 生成名为“out”的元素，以符合 WSDL 兼容性。
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        getMoMsgResponse getMoMsg(getMoMsgRequest request);
        
        // CODEGEN: 由于消息协定不是 WS-I BP 兼容协定，因此正在从请求消息协定
        // 生成名为“out”的元素，以符合 WSDL 兼容性。
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(Style=System.ServiceModel.OperationFormatStyle.Rpc, SupportFaults=true, Use=System.ServiceModel.OperationFormatUse.Encoded)]
        getSendCountResponse getSendCount(getSendCountRequest request);
    }
}
