/*
 * Keeps a per-system XML record of each settlement's posting outcome, and resends or archives
 * entries based on that record. PostSuccess and PostFailed both go through Write. Write updates
 * the Consumption element whose SerialNumber matches, or appends a new one, and then saves the
 * whole document. GetPostFailureList rebuilds settlements from elements marked Failed so they can
 * be resent. TransferData4PostStatusChange moves elements marked Success into the daily archive
 * kept by xmlTransfer. The in-memory xDoc, the xElements list and the file are kept in step, and
 * saveLock guards loading and saving the file.
 */
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using System.Xml.Linq;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class DefaultPostStatusHandleWithXml : DefaultPostStatusHandle
    {
        /// <summary>
        /// In-memory copy of the record file, loaded once in Init and saved in full after every
        /// change.
        /// </summary>
        private XDocument xDoc;
        /// <summary>
        /// Serializes Init and the locking form of Save, so two saves never write the file at the
        /// same time.
        /// </summary>
        private object saveLock = new object();
        /// <summary>
        /// This is a snapshot of the root's children taken in Init. Write also adds every node it
        /// appends later, so those nodes are retried and archived as well.
        /// </summary>
        private List<XElement> xElements = new List<XElement>();
        /// <summary>
        /// Set in Init to RootFilePath\ExternalSysName\XMLFileName.
        /// </summary>
        string xmlFileFullPath = string.Empty;
        public DefaultPostStatusHandleWithXml()
        {
            // Init runs from the constructor, so subclass overrides of ExternalSysName and
            // XMLFileName are used before any subclass constructor body runs; those overrides must
            // not rely on subclass instance fields.
            this.Init();
        }

        #region protected  虚属性
        /// <summary>
        /// Default folder name. Subclasses override it, and it also names the archive folder used
        /// by xmlTransfer.
        /// </summary>
        protected virtual string ExternalSysName
        {
            get
            {
                return "KKMALL";
            }
        }
        protected virtual string XMLFileName
        {
            get { return "Transactions.xml"; }
        }
        #endregion
        /// <summary>
        /// Status is stored as the enum's integer text, so it is matched as a string. Every element
        /// must carry a Status attribute, or the lookups here throw.
        /// </summary>
        public override void TransferData4PostStatusChange()
        {
            string successFlag = ((int)PostStatus.Success).ToString();
            // The archive is written first, so if this throws, nothing has yet been removed from
            // the record.
            xmlTransfer.Instance.Save(xElements.FindAll(t => t.Attribute("Status").Value.Equals(successFlag)), this.ExternalSysName);
            // Detaches the successful elements from xDoc so they are dropped from the file on the
            // next save.
            xElements.FindAll(t => t.Attribute("Status").Value.Equals(successFlag)).ForEach(t => t.Remove());
            // Also drops them from the list, so they are neither resent nor archived a second
            // time.
            xElements.RemoveAll(t => t.Attribute("Status").Value.Equals(successFlag));

            this.Save();
        }

        /// <summary>
        /// Loads the record file, or starts an empty Transactions root if the file is absent. The
        /// file itself is not created until the first Save.
        /// </summary>
        private void Init()
        {
            lock (this.saveLock)
            {
                this.xmlFileFullPath = Path.Combine(RootFilePath, ExternalSysName, XMLFileName);
                if (this.xDoc != null)
                {
                    // Passes false because saveLock is already held here.
                    this.Save(false);
                }
                if (File.Exists(this.xmlFileFullPath))
                {
                    this.xDoc = XDocument.Load(this.xmlFileFullPath);
                }
                else
                {
                    this.xDoc = new XDocument();
                    XElement newEle = new XElement("Transactions");
                    this.xDoc.Add(newEle);
                }
                // Mirrors the root's current children. Later additions are kept in sync by Write.
                xElements = xDoc.Root.Elements().ToList<XElement>();
            }
        }

        /// <summary>
        /// Any failure, including a missing or non-numeric SendCount, is logged and rethrown as a
        /// BusinessException with a fixed message. The original exception is not passed on.
        /// </summary>
        private void Write(ConsumptionSettlement consumption, PostStatus status)
        {
            try
            {
                XElement node = null;
                // The match is by SerialNumber only. Elements without that attribute are ignored
                // here.
                if (xElements.Count > 0 && xElements.Exists(t => t.Attribute("SerialNumber") != null && t.Attribute("SerialNumber").Value == consumption.SerialNumber))
                {
                    node = xElements.Find(t => t.Attribute("SerialNumber").Value == consumption.SerialNumber);

                    // SetXmlAttrVal skips attributes the element lacks, so an older element is
                    // never given new attributes. MapId is not updated on an existing element.
                    this.SetXmlAttrVal(node.Attribute("ConsumptionId"), consumption.ConsumptionId);
                    this.SetXmlAttrVal(node.Attribute("SerialNumber"), consumption.SerialNumber);
                    this.SetXmlAttrVal(node.Attribute("TotalAmount"), consumption.TotalAmount);
                    this.SetXmlAttrVal(node.Attribute("CashAmount"), consumption.CashAmount);
                    this.SetXmlAttrVal(node.Attribute("BankAmount"), consumption.BankAmount);
                    this.SetXmlAttrVal(node.Attribute("TicketAmount"), consumption.TicketAmount);
                    this.SetXmlAttrVal(node.Attribute("OtherAmount"), consumption.OtherAmount);
                    this.SetXmlAttrVal(node.Attribute("SaleDate"), consumption.SaleDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    this.SetXmlAttrVal(node.Attribute("BusinessDate"), consumption.BusinessDate.ToString("yyyy-MM-dd"));
                    this.SetXmlAttrVal(node.Attribute("Status"), ((int)status).ToString());
                    this.SetXmlAttrVal(node.Attribute("LastSendTime"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    XAttribute sendCountAttr = node.Attribute("SendCount");
                    // Counts each send. For example, "3" becomes 4.
                    sendCountAttr.SetValue(int.Parse(sendCountAttr.Value) + 1);
                }
                else
                {
                    // A first-time record starts with SendCount 1. Its dates use fixed patterns
                    // that ReadXmlAttrVal2DateTime parses back.
                    node = new XElement("Consumption");

                    XAttribute mapIdAttr = new XAttribute("MapId", consumption.MapId);
                    XAttribute conIdAttr = new XAttribute("ConsumptionId", consumption.ConsumptionId);
                    XAttribute serNumAttr = new XAttribute("SerialNumber", consumption.SerialNumber);
                    XAttribute totalAmountAttr = new XAttribute("TotalAmount", consumption.TotalAmount);
                    XAttribute cashAmountAttr = new XAttribute("CashAmount", consumption.CashAmount);
                    XAttribute bankAmountAttr = new XAttribute("BankAmount", consumption.BankAmount);
                    XAttribute ticketAmountAttr = new XAttribute("TicketAmount", consumption.TicketAmount);
                    XAttribute otherAmountAttr = new XAttribute("OtherAmount", consumption.OtherAmount);
                    XAttribute saleDateAttr = new XAttribute("SaleDate", consumption.SaleDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    XAttribute businessDateAttr = new XAttribute("BusinessDate", consumption.BusinessDate.ToString("yyyy-MM-dd"));
                    XAttribute statusAttr = new XAttribute("Status", (int)status);
                    XAttribute lastSendTimeAttr = new XAttribute("LastSendTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    XAttribute sendCountAttr = new XAttribute("SendCount", 1);

                    node.Add(mapIdAttr, conIdAttr, serNumAttr, totalAmountAttr, cashAmountAttr, bankAmountAttr, ticketAmountAttr, otherAmountAttr, saleDateAttr, businessDateAttr, statusAttr, lastSendTimeAttr, sendCountAttr);

                    // The node is added to both the document and the list, so the next retry pass
                    // and the next archive pass both see it.
                    xDoc.Root.Add(node);
                    xElements.Add(node);
                }

                this.Save();
            }
            catch
            {
                string err = "Transactions.xml 文件有误日志记录失败";
                LogUtil.Error(err);
                throw new BusinessException(err);
            }
        }
        /// <summary>
        /// Creates the folder if needed. needLock is false only for a caller that already holds
        /// saveLock.
        /// </summary>
        public void Save(bool needLock = true)
        {
            string dir = Path.GetDirectoryName(this.xmlFileFullPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            if (!needLock)
            {
                this.xDoc.Save(this.xmlFileFullPath);
                return;
            }
            lock (this.saveLock)
            {
                this.xDoc.Save(this.xmlFileFullPath);
            }
        }

        /// <summary>
        /// A missing attribute is left alone rather than created.
        /// </summary>
        private void SetXmlAttrVal(XAttribute attr, object val)
        {
            if (attr == null)
            {
                return;
            }
            attr.Value = Convert.ToString(val);
        }
        private string ReadXmlAttrVal2Str(XAttribute attr)
        {
            if (attr == null)
            {
                return string.Empty;
            }
            return attr.Value;
        }
        /// <summary>
        /// Blank text gives 0 directly. Otherwise TryConvertUtil is given 0 as its fallback.
        /// </summary>
        private decimal ReadXmlAttrVal2Decimal(XAttribute attr)
        {
            string valStr = ReadXmlAttrVal2Str(attr);
            if (string.IsNullOrWhiteSpace(valStr))
            {
                return 0;
            }
            return TryConvertUtil.ToDecimal(valStr, 0);
        }

        /// <summary>
        /// Blank text, or a fallback from the converter, yields 1900-01-01.
        /// </summary>
        private DateTime ReadXmlAttrVal2DateTime(XAttribute attr)
        {
            string valStr = ReadXmlAttrVal2Str(attr);
            if (string.IsNullOrWhiteSpace(valStr))
            {
                return new DateTime(1900, 1, 1);
            }
            return TryConvertUtil.ToDateTime(valStr, new DateTime(1900, 1, 1));
        }

        /// <summary>
        /// Only the settlement fields are rebuilt; Status, SendCount and LastSendTime are not
        /// carried over. A missing attribute becomes an empty string, 0 or 1900-01-01.
        /// </summary>
        public override List<ConsumptionSettlement> GetPostFailureList()
        {
            List<ConsumptionSettlement> rs = new List<ConsumptionSettlement>();
            this.xElements.FindAll(t => t.Attribute("Status").Value.Equals(((int)PostStatus.Failed).ToString())).ForEach(t =>
            {
                rs.Add(new ConsumptionSettlement()
                {
                    MapId = ReadXmlAttrVal2Str(t.Attribute("MapId")),
                    ConsumptionId = ReadXmlAttrVal2Str(t.Attribute("ConsumptionId")),
                    SerialNumber = ReadXmlAttrVal2Str(t.Attribute("SerialNumber")),
                    TotalAmount = ReadXmlAttrVal2Decimal(t.Attribute("TotalAmount")),
                    CashAmount = ReadXmlAttrVal2Decimal(t.Attribute("CashAmount")),
                    BankAmount = ReadXmlAttrVal2Decimal(t.Attribute("BankAmount")),
                    TicketAmount = ReadXmlAttrVal2Decimal(t.Attribute("TicketAmount")),
                    OtherAmount = ReadXmlAttrVal2Decimal(t.Attribute("OtherAmount")),
                    SaleDate = ReadXmlAttrVal2DateTime(t.Attribute("SaleDate")),
                    BusinessDate = ReadXmlAttrVal2DateTime(t.Attribute("BusinessDate"))
                });
            });
            return rs;
        }
        public override void PostSuccess(ConsumptionSettlement consumption)
        {
            Write(consumption, PostStatus.Success);
        }
        public override void PostFailed(ConsumptionSettlement consumption)
        {
            Write(consumption, PostStatus.Failed);
        }
    }
}
