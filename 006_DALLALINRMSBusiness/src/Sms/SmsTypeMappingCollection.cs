/*
 * Supplies the built-in links between SMS types and their variables. FindSystemDefine copies the
 * entries that SmsTypeMappingElement.Instance reports into a new list and then sets that static
 * Instance to null. Save passes a list to SmsRepository.SaveTypeMappings.
 */
using DALLALIN.RMS.DTO.SMS;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business.Sms
{
    /// <summary>
    /// 短信类型与变量的关系集合
    /// </summary>
    public class SmsTypeMappingCollection : SmsBaseCollection<SmsRelationTypeVariablesMappingInfo>
    {
        /// <summary>
        /// 获取系统定义的类型与变量的关系
        /// </summary>
        /// <returns></returns>
        protected override List<SmsRelationTypeVariablesMappingInfo> FindSystemDefine()
        {
            List<SmsRelationTypeVariablesMappingInfo> list = new List<SmsRelationTypeVariablesMappingInfo>();
            list.AddRange(SmsTypeMappingElement.Instance.FindSystemDefine());
            // This runs only after AddRange has copied the entries, so the returned list still
            // holds them.
            SmsTypeMappingElement.Instance = null;
            return list;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="list"></param>
        protected override void Save(List<SmsRelationTypeVariablesMappingInfo> list)
        {
            SmsRepository.Instance.SaveTypeMappings(list);
        }
    }

}
