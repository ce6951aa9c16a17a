/*
 * Generates, compiles and calls a SOAP client proxy at runtime for a service whose URL and proxy
 * class name are supplied by subclasses. Construction runs CreateWebService, which downloads the
 * WSDL, imports it into a CodeDOM namespace and compiles it into a DLL named from the MD5 of the
 * URL. It skips all of that when the DLL already exists in the current directory.
 * GetResponseString goes through GetMethod, which on first use loads that DLL, creates a
 * ProxyClassName instance and points its Url at the service. GetMethod caches MethodInfo objects
 * in a static dictionary shared by all subclasses, and results come back as strings, with
 * non-string values serialized to JSON.
 */
using Garlavex.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Infrastructure;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;
using System.Xml.Serialization;

namespace DALLALIN.RMS.Services.ExternalSystems
{



    public abstract class BaseWebService
    {

        /// <summary>
        /// Keys join the proxy type's assembly-qualified name with the method name, so different
        /// services with the same method name get separate entries.
        /// </summary>
        private static Dictionary<string, MethodInfo> m_MethodDic = new Dictionary<string, MethodInfo>();
        protected abstract string ProxyClassName { get; }
        protected abstract string WebServiceUrl { get; }

        private string _outDllFileName = string.Empty;
        protected string OutputDllFileName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this._outDllFileName)) return this._outDllFileName;
                if(!string.IsNullOrWhiteSpace(WebServiceUrl))
                {
                    // Hashing the URL gives a stable file name per URL, so later runs find and
                    // reuse the same compiled proxy, and the name is computed only once per
                    // instance.
                    this._outDllFileName = SecurityUtil.ConvertToMD5(WebServiceUrl) + ".dll";
                    return this._outDllFileName;
                }
                // Reached when WebServiceUrl is null, empty or whitespace.
                throw new MessageException("错误的url");
            }
        }
        private object objInvoke = null;

        public BaseWebService()
        {
            CreateWebService();
        }

        public bool CreateWebService()
        {
            try
            {
                var Wsdladdress = WebServiceUrl + "?WSDL";

                var sourcelPath = Path.Combine(Environment.CurrentDirectory, OutputDllFileName);
                // An existing DLL skips the download and compilation, so a changed WSDL at the
                // same URL is not picked up while the file remains.
                if (File.Exists(sourcelPath))
                {
                    return true;
                }
                // Sets the process-wide protocol choice to allow TLS 1.0 to 1.2 before the WSDL is
                // fetched.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                using (WebClient wc = new WebClient())
                {
                    using (Stream stream = wc.OpenRead(Wsdladdress))
                    {
                        if (stream != null)
                        {
                            ServiceDescription sd = ServiceDescription.Read(stream);
                            ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
                            sdi.ProtocolName = "Soap";
                            sdi.Style = ServiceDescriptionImportStyle.Client;
                            sdi.CodeGenerationOptions = CodeGenerationOptions.GenerateNewAsync | CodeGenerationOptions.GenerateProperties;
                            sdi.AddServiceDescription(sd, null, null);
                            CodeNamespace nameSpace = new CodeNamespace();
                            CodeCompileUnit codeCompileUnit = new CodeCompileUnit();
                            codeCompileUnit.Namespaces.Add(nameSpace);
                            sdi.Import(nameSpace, codeCompileUnit);
                            CodeDomProvider codeDomProvider = CodeDomProvider.CreateProvider("CSharp");
                            CompilerParameters compilerParameters = new CompilerParameters();
                            compilerParameters.GenerateExecutable = false;
                            compilerParameters.OutputAssembly = this.OutputDllFileName;
                            compilerParameters.ReferencedAssemblies.Add("System.dll");
                            compilerParameters.ReferencedAssemblies.Add("System.XML.dll");
                            compilerParameters.ReferencedAssemblies.Add("System.Web.Services.dll");
                            compilerParameters.ReferencedAssemblies.Add("System.Data.dll");
                            // Compilation errors only yield false and are not logged, while
                            // exceptions from downloading or parsing the WSDL are logged and also
                            // end in false.
                            var res = codeDomProvider.CompileAssemblyFromDom(compilerParameters, codeCompileUnit);
                            if (res.Errors.HasErrors)
                            {
                                return false;
                            }
                            else
                                return true;

                        }
                        else
                        {
                            LogUtil.Error("打开WebServiceUrl失败,url=" + WebServiceUrl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建webservice错误", ex);
            }
            return false;
        }



        public string GetResponseString(string methodName, object[] para)
        {
            string returnStr = null;
            // The arguments in para must match the proxy method's parameters in order and type,
            // and exceptions thrown by Invoke propagate to the caller.
            var res = GetMethod(methodName).Invoke(this.objInvoke, para);
            if (res is string)
            {
                returnStr = res.ToString();
            }
            else
            {
                // Any non-string result, including complex SOAP return types, becomes JSON, and a
                // null result becomes the text "null".
                returnStr = JsonConvert.SerializeObject(res);
            }

            return returnStr;
        }

        public MethodInfo GetMethod(string methodName)
        {
            if (this.objInvoke == null)
            {
                // Loaded once per instance, and the relative file name is resolved against the
                // current directory.
                var assemblie = Assembly.LoadFrom(this.OutputDllFileName);
                var type = assemblie.GetType(this.ProxyClassName);
                this.objInvoke = Activator.CreateInstance(type);
                // Replaces the endpoint baked in from the WSDL with WebServiceUrl, which relies on
                // the generated proxy exposing a Url property.
                this.objInvoke.GetType().GetProperty("Url").SetValue(this.objInvoke, WebServiceUrl);
            }
            var methodKey = this.objInvoke.GetType().AssemblyQualifiedName + ":" + methodName;
            if (!m_MethodDic.ContainsKey(methodKey))
            {
                var method = this.objInvoke.GetType().GetMethod(methodName);
                if (method != null)
                {
                    m_MethodDic.Add(methodKey, method);
                }
            }
            // When the proxy has no public method of that name, nothing was cached and this lookup
            // throws KeyNotFoundException.
            return m_MethodDic[methodKey];
        }
    }
}
