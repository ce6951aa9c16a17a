/*
 * Describes one entry of a page's function menu: its numeric Name, shortcut, enabled flag, groups
 * and children. Children live either in a fixed-size array, once ItemCount is set positive, or in
 * a growable list; the FuncList and GroupList setters both copy what they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 菜单功能
    /// </summary>
    [Serializable]
    public class FuncItem
    {
        private bool _isForceEnable;

        private FuncItem[] _funcItems;
        private List<FuncItem> _funcList;
        private List<int> _groupList;
        /// <summary>
        /// forceEnable fixes IsEnable at true for the item's lifetime; Name starts at -1, which
        /// blank padding items keep.
        /// </summary>
        public FuncItem(bool forceEnable)
        {
            _isForceEnable = forceEnable;
            Name = -1;
        }
        /// <summary>
        /// 菜单名
        /// </summary>
        public int Name { get; set; }

        /// <summary>
        /// 异形屏链接描述文本
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public string ShortcutKey { get; set; }

        private bool _isEnable = true;
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnable
        {
            get { return _isEnable; }
            // A forced item ignores the assigned value, so setting false on it has no effect.
            set { _isEnable = _isForceEnable ? true : value; }
        }

        /// <summary>
        /// 父级方法
        /// </summary>
        public FuncItem Parent { get; set; }

        /// <summary>
        /// 当前项子项数量
        /// </summary>
        public int ItemCount
        {
            get { return _funcItems == null ? 0 : _funcItems.Length; }
            set
            {
                // A positive value allocates a new empty array of that length, discarding any
                // children already held; zero or less only clears the fixed flag.
                IsFixedItemCount = value > 0;
                if (IsFixedItemCount)
                {
                    _funcItems = new FuncItem[value];
                }
            }
        }

        public bool IsFixedItemCount { get; private set; }

        /// <summary>
        /// 当前项子项
        /// </summary>
        public List<FuncItem> FuncList
        {
            get
            {
                if (IsFixedItemCount)
                {
                    for (var i = 0; i < ItemCount; i++)
                    {
                        // Empty slots are filled in place with blank items so the getter never
                        // yields nulls; the returned list is a copy, so adding to it leaves the
                        // slots unchanged.
                        _funcItems[i] = _funcItems[i] == null ? new FuncItem(false) : _funcItems[i];
                    }
                    return _funcItems.ToList();
                }
                else
                {
                    return _funcList ?? new List<FuncItem>();
                }
            }
            set
            {
                if (IsFixedItemCount)
                {
                    for (int i = 0; i < ItemCount; i++)
                    {
                        // Copies references slot by slot: elements beyond ItemCount are ignored
                        // and missing ones become blank items.
                        if (value.Count >= i + 1)
                        {
                            _funcItems[i] = value[i];
                        }
                        else
                        {
                            _funcItems[i] = new FuncItem(false);
                        }
                    }
                }
                else
                {
                    // A new list is taken when value is the held list itself, since otherwise
                    // Clear would empty the source before AddRange reads it.
                    _funcList = _funcList == null || ReferenceEquals(_funcList, value) ? new List<FuncItem>() : _funcList;
                    _funcList.Clear();
                    _funcList.AddRange(value);
                }
            }
        }

        /// <summary>
        /// 功能组列表，用于判断某个功能需要在那些组合下可见，可在IsNewUIFromConfig具备任一组合时，功能显示可用
        /// </summary>
        public List<int> GroupList
        {
            get { return _groupList ?? new List<int>(); }
            set
            {
                _groupList = _groupList == null || ReferenceEquals(_groupList, value) ? new List<int>() : _groupList;
                _groupList.Clear();
                // A null or empty value leaves the group list empty instead of failing.
                if (value != null && value.Count > 0)
                {
                    value.ForEach(v => { _groupList.Add(v); });
                }
            }
        }

        /// <summary>
        /// 功能图标
        /// </summary>
        public System.Drawing.Image Icon { get; set; }
    }
}
