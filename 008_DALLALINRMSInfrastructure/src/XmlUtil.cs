using System.Xml;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// XML 文件
    /// </summary>
    public static class XmlUtil
    {
        /// <summary>
        /// 加载 XML 文件
        /// </summary>
        public static XmlDocument LoadXmlFile(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            return doc;
        }
    }
}
