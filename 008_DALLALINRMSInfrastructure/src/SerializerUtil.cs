/*
 * Serializes objects to and from JSON text, XML text and files, with all JSON going through
 * DefaultJsonSetting.GetDefaultSetting. When writing, the file helpers create missing folders.
 * When reading, they return default(T) for a missing or unreadable file, while the string helpers
 * let parse errors propagate. CreateSerializer exposes the same JSON and XML routines behind
 * ISerializer.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// JSON、XML 序列化，JSON 使用 DefaultJsonSetting 的默认设置
    /// </summary>
    public static class SerializerUtil
    {
        /// <summary>
        /// 设置 JsonConvert 的全局默认设置
        /// </summary>
        public static void InitJsonConvertSetting()
        {
            // This only affects JsonConvert calls made without explicit settings. The helpers
            // below pass the settings themselves, so they do not depend on this call.
            JsonConvert.DefaultSettings = () => DefaultJsonSetting.GetDefaultSetting();
        }

        /// <summary>
        /// 创建指定类型的序列化器
        /// </summary>
        public static ISerializer CreateSerializer(SerializerType type)
        {
            switch (type)
            {
                case SerializerType.Xml:
                    return new XmlSerializerImpl();
                case SerializerType.JSON:
                    return new JsonSerializerImpl();
                default:
                    // Each call returns a new serializer instance, and any other enum value
                    // throws.
                    throw new ArgumentOutOfRangeException("type", type, "不支持的序列化类型");
            }
        }

        #region JSON
        public static string SerializeWithJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj, DefaultJsonSetting.GetDefaultSetting());
        }

        public static T DeserializeWithJSON<T>(this string json)
        {
            // Null or whitespace JSON yields default(T), such as null for classes or 0 for int.
            // Malformed JSON throws.
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json, DefaultJsonSetting.GetDefaultSetting());
        }

        /// <summary>
        /// 序列化为 JSON 并写入文件（覆盖）
        /// </summary>
        public static void SerializeToFileWithJSON(object obj, string fileName)
        {
            CreateDirectory(fileName);
            // Overwrites the file. Encoding.UTF8 writes a byte order mark, which the UTF-8 reader
            // below accepts.
            File.WriteAllText(fileName, SerializeWithJSON(obj), Encoding.UTF8);
        }

        /// <summary>
        /// 从 JSON 文件反序列化；文件不存在或内容有误时返回默认值
        /// </summary>
        public static T DeserializeFormFileWithJSON<T>(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return default(T);
            }
            try
            {
                return DeserializeWithJSON<T>(File.ReadAllText(fileName, Encoding.UTF8));
            }
            catch (Exception ex)
            {
                // Read and parse failures are logged and turned into default(T), so a corrupt file
                // looks the same as a missing one to the caller.
                LogUtil.Error("读取JSON文件出错：" + fileName, ex);
                return default(T);
            }
        }
        #endregion

        #region XML
        /// <summary>
        /// 序列化为 XML 并写入文件（覆盖）
        /// </summary>
        public static void SerializeToFileWithXML(object obj, string fileName)
        {
            CreateDirectory(fileName);
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                // The serializer uses the runtime type of obj, while the readers use typeof(T), so
                // a file reads back when T is that type. A null obj throws.
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            }
        }

        /// <summary>
        /// 从 XML 文件反序列化；文件不存在或内容有误时返回默认值
        /// </summary>
        public static T DeserializeFormFileWithXML<T>(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return default(T);
            }
            try
            {
                using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("读取XML文件出错：" + fileName, ex);
                return default(T);
            }
        }
        #endregion

        private static void CreateDirectory(string fileName)
        {
            // Relative names resolve against the current directory; for example, cfg\a.xml creates
            // the cfg folder there.
            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        private class JsonSerializerImpl : ISerializer
        {
            public string Serialize(object obj)
            {
                return SerializeWithJSON(obj);
            }

            public T Deserialize<T>(string source)
            {
                // Shares DeserializeWithJSON, so blank input gives default(T) here as well.
                return DeserializeWithJSON<T>(source);
            }
        }

        private class XmlSerializerImpl : ISerializer
        {
            public string Serialize(object obj)
            {
                using (StringWriter writer = new StringWriter())
                {
                    // StringWriter is UTF-16, so the XML declaration it produces names utf-16.
                    new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                    return writer.ToString();
                }
            }

            public T Deserialize<T>(string source)
            {
                using (StringReader reader = new StringReader(source))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
        }
    }
}
