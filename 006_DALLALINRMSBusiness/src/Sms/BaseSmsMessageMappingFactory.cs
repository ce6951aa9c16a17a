/*
 * Builds the pieces of a configurable SMS message. GetTemplate looks up the template text stored
 * for the message's SMS type. GetVariablesMapping pairs each variable configured for that type
 * with the DTO property that supplies its value, keyed by the variable's display name. Both
 * methods go through the SmsBiz singleton, and subclasses can override GetTemplate and the
 * property discovery.
 */
using DALLALIN.RMS.DTO.SMS;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DALLALIN.RMS.Business.Sms {
    /// <summary>
    /// 个性化配置Sms变量模板
    /// </summary>
    public class BaseSmsMessageMappingFactory {
        public SmsType _smsType;
        public BaseSmsMessageMappingFactory(SmsType smsType) {
            this._smsType = smsType;
        }

        public virtual string GetTemplate() {
            // Both verification types return an empty string without any lookup, and so does a
            // type with no relation entry.
            if (this._smsType == SmsType.Verification || this._smsType == SmsType.VerificationCode) {
                return string.Empty;
            }
            var type = SmsBiz.Instance.GetRelationType(this._smsType);
            if (type == null) {
                return string.Empty;
            }
            return SmsRepository.Instance.GetTemplate(type.TypeId);
        }

        public Dictionary<string, PropertyInfo> GetVariablesMapping(ISmsDTO dto) {
            var dic = new Dictionary<string, PropertyInfo>();
            var vars = SmsBiz.Instance.FindVariables(this._smsType);
            var properties = this.FindDTOProperties(dto);
            vars.ForEach(v => {
                // A variable matches a property only when the property name equals VariablesFlagEn
                // exactly, case included; unmatched variables are logged and skipped, and a
                // repeated VariablesName keeps the last match.
                var info = properties.Find(o => o.Name.Equals(v.VariablesFlagEn));
                if (info == null) {
                    LogUtil.Info($"短信变量【{v.VariablesName}】没有映射关系！");
                    return;
                }
                dic[v.VariablesName] = info;
            });
            return dic;
        }

        protected virtual List<PropertyInfo> FindDTOProperties(ISmsDTO dto) {
            var p = new List<PropertyInfo>();
            var objProps = dto.GetType().GetProperties();
            p.AddRange(objProps);
            return p;
        }
    }
}
