using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 短信变量分组：一个短信类型（或其子类型）及挂在它下面的模板变量
    /// </summary>
    public class SmsVariablesViewModel
    {
        /// <summary>
        /// 变量所属的短信类型
        /// </summary>
        public SmsRelationTypeInfo VariablesType { get; set; }

        /// <summary>
        /// 该类型下的模板变量
        /// </summary>
        public List<SmsVariablesInfo> ListVariables { get; set; } = new List<SmsVariablesInfo>();
    }
}
