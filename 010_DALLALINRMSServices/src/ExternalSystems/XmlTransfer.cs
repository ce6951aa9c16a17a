/*
 * Shared singleton that archives elements into a per-day file, Transactions\{system}\yyyyMMdd.xml,
 * under the base directory. Each public Save reloads that file, appends the given elements and
 * writes it back, all under one lock, so calls on the same day accumulate. The file name uses the
 * current date at the time of the call, not the dates in the records.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    class xmlTransfer
    {
        private static xmlTransfer _instance;
        private static object obj = new object();
        private XDocument xDoc;

        /// <summary>
        /// Double-checked locking, so only one instance is ever created.
        /// </summary>
        public static xmlTransfer Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj) //线程安全
                    {
                        if (_instance == null)
                        {
                            _instance = new xmlTransfer();
                        }
                    }
                }
                return _instance;

            }
        }
        /// <summary>
        /// xPath and xDoc are overwritten on every call and are only meaningful inside the public
        /// Save's lock.
        /// </summary>
        string xPath = string.Empty;
        private object saveLock = new object();
        private xmlTransfer()
        {
        }

        private void Load()
        {
            if (File.Exists(xPath))
            {
                this.xDoc = XDocument.Load(xPath);
            }
            else
            {
                this.xDoc = new XDocument();
                XElement newEle = new XElement("Transactions");
                this.xDoc.Add(newEle);
            }
        }
        private void Write(List<XElement> elements)
        {
            try
            {
                // Elements that already belong to another document are added as copies, so the
                // caller can still remove its originals.
                xDoc.Root.Add(elements);
            }
            catch
            {
                string err = xPath + " 文件有误";
                LogUtil.Error(err);
                throw new BusinessException(err);
            }
        }

        private void Save()
        {
            string dir = Path.GetDirectoryName(xPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            xDoc.Save(this.xPath);
        }
        /// <summary>
        /// An empty list still creates or rewrites the day's file, leaving an empty Transactions
        /// root if nothing was archived before.
        /// </summary>
        public void Save(List<XElement> elements, string externalSysName)
        {
            lock (this.saveLock)
            {
                this.xPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", externalSysName, DateTime.Now.ToString("yyyyMMdd") + ".xml");
                this.Load();
                this.Write(elements);
                this.Save();
            }
        }
    }
}
