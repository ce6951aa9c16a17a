/*
 * Extends the base print item with a description, a join type and a list of detail rows held in a
 * backing field.
 */
using DALLALIN.RMS.DTO;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.PrintModel.ROM
{
    /// <summary>
    /// 自定义打印项目
    /// </summary>
    public class PrtCustomItemViewModel: PrtItemViewModel
    {
        /// <summary>
        /// 模板描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 拼接类型
        /// </summary>
        public CustomJoinType Type { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<PrtCustomItemDetailViewModel> Details
        {
            get { return this._details; }
            set { this._details = value; }
        }

        /// <summary>
        /// Starts as an empty list, so Details on a new object can be added to at once; assigning
        /// null through the setter stores null.
        /// </summary>
        private List<PrtCustomItemDetailViewModel> _details = new List<PrtCustomItemDetailViewModel>();
    }
}
