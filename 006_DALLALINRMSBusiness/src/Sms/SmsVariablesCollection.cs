/*
 * Builds the system-defined SMS variable list by reflecting over the public nested types of
 * SmsVariablesElement, instantiating each one and keeping the Info of those that are
 * SmsBase<SmsVariablesInfo>. Save passes the list to SmsRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.SMS;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.Sms
{
    public class SmsVariablesCollection : SmsBaseCollection<SmsVariablesInfo>
    {
        protected override List<SmsVariablesInfo> FindSystemDefine()
        {
            List<SmsVariablesInfo> list = new List<SmsVariablesInfo>();
            try
            {
                Type[] nestedTypes = typeof(SmsVariablesElement).GetNestedTypes();
                if (nestedTypes != null)
                {
                    foreach (Type type in nestedTypes.ToList())
                    {
                        // This needs a public parameterless constructor; a type that doesn't
                        // derive from SmsBase<SmsVariablesInfo> yields null and is skipped.
                        SmsBase<SmsVariablesInfo> sms = Activator.CreateInstance(type) as SmsBase<SmsVariablesInfo>;
                        if (sms != null)
                        {
                            list.Add(sms.Info);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception stops the scan, and the entries gathered before it are still
                // returned.
                LogUtil.Info("获取系统定义的变量出错：" + exp.ToString());
            }
            return list;
        }

        protected override void Save(List<SmsVariablesInfo> list)
        {
            SmsRepository.Instance.SaveVariables(list);
        }

    }
}
