/*
 * A serializable tree node describing a function button on the settlement page. It holds a module
 * name, an enable flag that defaults to true, a module type that defaults to Function, and a list
 * of child items that point back to their parent.
 */
using System;
using System.Collections.Generic;
using DALLALIN.RMS.Infrastructure.Definitions;

namespace DALLALIN.RMS.WinControls.POS
{
    /// <summary>
    /// 用于结算页面，功能按钮描述
    /// </summary>
    [Serializable]
    public class ModuleItem
    {
        private List<ModuleItem> _subs;
        private bool _isEnable;
        private ModuleType _type;
        public ModuleItem()
        {
            _subs = new List<ModuleItem>();
            _type = ModuleType.Function;
            _isEnable = true;
        }
        /// <summary>
        /// 功能名称
        /// </summary>
        public POSModuleNames ModuleName { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
            }
        }
        /// <summary>
        /// 功能模块对象
        /// </summary>
        public ModuleType ModelType
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// 父模式
        /// </summary>
        public ModuleItem ParentModule { get; set; }
        /// <summary>
        /// 子模式集合
        /// </summary>
        public List<ModuleItem> SubModules
        {
            get
            {
                // Parent links are reassigned on every read. Items added straight into the
                // returned list therefore get ParentModule only when SubModules is read again.
                _subs.ForEach(o => o.ParentModule = this);
                return _subs;
            }
            set
            {
                // The setter copies the elements into the existing list instead of keeping the
                // caller's list. Null or an empty list just clears it.
                _subs.Clear();
                if (value != null && value.Count > 0)
                    _subs.AddRange(value);
            }
        }
    }
}
