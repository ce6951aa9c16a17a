/*
 * Maps error codes to display text read from Data\ErrorMessages.xml under the application base
 * directory, once, by the static constructor on first use of the class. A missing or unreadable
 * file leaves the table empty or partly filled; GetErrorMessage and its BusinessException
 * overload, which looks up ex.Message, only read the table afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure
{
    public static class ErrorHandler
    {
        static Dictionary<String, String> _errorMessages = null;

        const String ERROR_FILE_NAME = "ErrorMessages.xml";
        const String ERROR_FILE_DIR = "Data";

        static ErrorHandler()
        {
            _errorMessages = new Dictionary<string, string>();
            LoadErrorMessage();
        }

        static void LoadErrorMessage()
        {
            String errorFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ERROR_FILE_DIR, ERROR_FILE_NAME);

            if (! File.Exists(errorFile))
            {
                return;
            }
            try
            {
                XmlDocument doc = XmlUtil.LoadXmlFile(errorFile);

                XmlNodeList nodes = doc.SelectNodes("//Error");

                foreach (XmlNode node in nodes)
                {
                    try
                    {
                        // Keys come from each <Error> element's code attribute; a duplicate code
                        // keeps its first text, and an element without the attribute throws and is
                        // skipped.
                        string key = node.Attributes["code"].Value;
                        string value = node.InnerText;

                        if (!_errorMessages.ContainsKey(key))
                        {
                            _errorMessages.Add(key, value);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }
        public static String GetErrorMessage(String code)
        {
            if (!_errorMessages.ContainsKey(code))
            {
                // Codes not in the table come back unchanged, except those containing
                // DataAccessException, which map to a fixed database message; a null code throws.
                if (code.IndexOf("DataAccessException") >= 0)
                    return "数据库异常，请检查数据库设置与链接情况！";
                else
                    return code;
            }

            return _errorMessages[code];

        }
        public static String GetErrorMessage(BusinessException ex)
        {
            return GetErrorMessage(ex.Message);
        }
    }
}
