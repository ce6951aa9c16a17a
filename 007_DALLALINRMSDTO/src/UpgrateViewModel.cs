/*
 * Decides whether a client must upgrade by comparing what the server publishes with what the
 * client reports. UpgrateViewModel holds one ServiceUpdateInfo and one ClientUpdateInfo built for
 * a given client type. NeedUpdate reads the server's version and per-client flags, then compares
 * the version strings. ServiceUpdateInfo can also render itself as a small XML document.
 */
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 升级模型
    /// </summary>
    public class UpgrateViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UpgrateViewModel(ClientType clientType)
        {
            // Filling both parts and HostUrl with non-null defaults lets NeedUpdate read them
            // without null checks, as long as callers do not assign null later. A fresh object
            // reports no update, because the server version starts empty.
            ServiceInfo =new ServiceUpdateInfo();
            ClientInfo = new ClientUpdateInfo(clientType);
            HostUrl = string.Empty;
        }

        /// <summary>
        /// 服务端升级信息
        /// </summary>
        public ServiceUpdateInfo ServiceInfo { get; set; }

        /// <summary>
        /// 客户端升级信息
        /// </summary>
        public ClientUpdateInfo ClientInfo { get; set; }

        /// <summary>
        /// 升级服务主机地址
        /// </summary>
        public string HostUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 是否需要升级
        /// </summary>
        public bool NeedUpdate {
            // Checks run in order: a blank server version means no update. POS, DCB, KitPrt and
            // ROMPrintService each also need their own server flag, and any other client type
            // skips the flags. Last, the lower-cased client version is compared with the server
            // version, which is not lower-cased, and any difference means an update. For example,
            // a POS client at 1.0.5 against a server at 1.0.6 with PosIsUpdate set gives true.
            get {
                //判断是否需要启用服务线程更新
                if (string.IsNullOrWhiteSpace(ServiceInfo.Version)) return false;
                //判断是否是客户端需要更新
                if (ClientInfo.ClientType == ClientType.POS && !ServiceInfo.PosIsUpdate) return false;
                //判断是否是厨打客户端需要更新
                if (ClientInfo.ClientType == ClientType.DCB && !ServiceInfo.DcbIsUpdate)return false;
                //判断是否是后厨打印需要更新
                if (ClientInfo.ClientType == ClientType.KitPrt && !ServiceInfo.KitPrtIsUpdate) return false;
                //判断是否是中间件打印需要更新
                if (ClientInfo.ClientType == ClientType.ROMPrintService && !ServiceInfo.PrintServiceIsUpdate) return false;
                //判断版本是否一致
                return ClientInfo.ClientVersion.ToLower() != ServiceInfo.Version.ToString();
            }
        }
    }

    /// <summary>
    /// 客户端升级模型
    /// </summary>
    public class ClientUpdateInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClientUpdateInfo(ClientType clientType)
        {
            ClientVersion = string.Empty;
            ClientRMSVersion = string.Empty;
            ClientType = clientType;
        }
        /// <summary>
        /// 客户端类型
        /// </summary>
        public ClientType ClientType { get; set; }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public string ClientVersion { get; set; }

        /// <summary>
        /// 客户端协议版本
        /// </summary>
        public string ClientRMSVersion { get; set; }
    }

    /// <summary>
    /// 服务端升级信息
    /// </summary>
    public class ServiceUpdateInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceUpdateInfo()
        {
            // All flags start false, so a client type that has a flag gets no update until the
            // server data sets it.
            Folder = string.Empty;
            Version = string.Empty;
            RMSVersion = string.Empty;
            Descption = string.Empty;
            PosIsUpdate = false;
            DcbIsUpdate = false;
            KitPrtIsUpdate=false;
            PrintServiceIsUpdate = false;
        }

        /// <summary>
        /// 路径
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// 服务端版本
        /// </summary>
        public string Version { get; set; }
    
        /// <summary>
        /// 服务端协议版本
        /// </summary>
        public string RMSVersion { get; set; }

        /// <summary>
        /// Pos 客户端是否需要更新
        /// </summary>
        public bool PosIsUpdate { get; set; }
        /// <summary>
        /// 后厨打印需要自动更新
        /// </summary>
        public bool KitPrtIsUpdate { get; set; }

        /// <summary>
        /// DCB客户端是否需要更新
        /// </summary>
        public bool DcbIsUpdate { get; set; }

        /// <summary>
        /// 中间件打印客户端是否需要更新
        /// </summary>
        public bool PrintServiceIsUpdate { get; set; }

        /// <summary>
        /// 更新描述
        /// </summary>
        public string Descption { get; set; }

        /// <summary>
        /// 返回xml 字符串
        /// </summary>
        /// <returns></returns>
        public string ToXmlString()
        {
            // Writes the fields in a fixed element order with CRLF breaks, and writes flags as 1
            // or 0. Folder, Version and RMSVersion are inserted as they are, so they must not hold
            // XML markup characters; only Descption is wrapped in CDATA.
            return ("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Update>\r\n  <Folder>" + Folder + "</Folder>\r\n  <Version>" + Version + "</Version>\r\n  <RMSVersion>" + RMSVersion + "</RMSVersion>\r\n  <PosIsUpdate>" + (PosIsUpdate ? 1 : 0).ToString() + "</PosIsUpdate>\r\n  <KitPrtIsUpdate>" + (KitPrtIsUpdate ? 1 : 0).ToString() + "</KitPrtIsUpdate>\r\n  <DcbIsUpdate>" + (DcbIsUpdate ? 1 : 0).ToString() + "</DcbIsUpdate>\r\n  <PrintServiceIsUpdate>" + (PrintServiceIsUpdate ? 1 : 0).ToString() + "</PrintServiceIsUpdate>\r\n  <Descption><![CDATA[" + Descption + "]]></Descption>\r\n</Update>");
        }
    }
}
