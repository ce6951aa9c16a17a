using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 短信类型与变量的内置对应：CategoryId为1时ParentId是模板类型、Id是变量组类型；为2时ParentId是变量组类型、Id是变量ID
    /// </summary>
    [Serializable]
    public class SmsRelationTypeVariablesMappingInfo
    {
        /// <summary>
        /// 对应的变量组类型或变量ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 上级（模板类型或变量组类型）
        /// </summary>
        public int ParentId { get; set; }

        /// <summary>
        /// 对应分类
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// 短信类型ID
        /// </summary>
        public int TypeId { get; set; }

        /// <summary>
        /// 变量ID
        /// </summary>
        public int VariablesId { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex { get; set; }
    }
}
