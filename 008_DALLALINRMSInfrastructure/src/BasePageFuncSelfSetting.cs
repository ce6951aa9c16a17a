/*
 * Holds one screen's tree of function items, applies a saved layout to it, and lets a settings
 * screen reorder items and assign shortcut keys. The tree has top-level areas, and each area holds
 * its child items in FuncList. A subclass supplies the default tree through InitFunc, and Recover
 * copies it into _funcList. DataSouce flattens the tree into _dataSouce and sets each child's
 * Parent. MoveUp, MoveDown, SetShortcutKey and CheckValidate work only on that flat list, so
 * DataSouce must be read before them and again after each move. For MenuPageFuncSelfSetting and
 * NewFloorPageFuncSelfSetting, _dataSouce is the same list as _funcList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 功能自定义基类
    /// </summary>
    public abstract class BasePageFuncSelfSetting
    {
        /// <summary>
        /// Both lists must exist before Recover runs, because Recover clears _funcList. Recover
        /// calls the abstract InitFunc from here, so a subclass's InitFunc runs before that
        /// subclass's own constructor body and cannot rely on state that constructor sets.
        /// </summary>
        public BasePageFuncSelfSetting()
        {
            _funcList = new List<FuncItem>();
            _dataSouce = new List<FuncItem>();
            Recover();
        }

        /// <summary>
        /// Working tree of top-level areas and their children. Recover and the SettingData setter
        /// clear and refill it, so the list object itself never changes.
        /// </summary>
        protected List<FuncItem> _funcList;
        /// <summary>
        /// Flat list read by the move, shortcut and validation methods. It stays empty until
        /// DataSouce is read, so those methods return early or return false before then.
        /// </summary>
        private List<FuncItem> _dataSouce;

        /// <summary>
        /// 数据源
        /// <remarks>用户设置界面设置始终显示设置前的</remarks> 
        /// </summary>
        public List<FuncItem> DataSouce
        {
            get
            {
                // For these screens the data source is _funcList itself. For the others it
                // is rebuilt on every get as the children of all areas, with Parent set to the
                // owning area.
                if (this is MenuPageFuncSelfSetting || this is NewFloorPageFuncSelfSetting)
                {
                    // Sharing the reference means any swap done on _dataSouce reorders _funcList
                    // directly.
                    _dataSouce = _funcList;
                    return _dataSouce;
                }
                // Cleared and refilled in place, so the list keeps the same object while its
                // contents follow the current tree.
                _dataSouce.Clear();
                _dataSouce.AddRange(FindDataSourceList(_funcList));
                return _dataSouce;
            }
        }

        /// <summary>
        /// 设置值
        /// <remarks>从用户设置界面传过来的，可能与当前需求不同，所以要应用设置并生成新的列表，并复制排序</remarks>
        /// </summary>
        public virtual List<FuncItem> SettingData
        {
            get
            {
                // Clears the Parent link that DataSouce set on each child, so the returned tree
                // has no child-to-area references. Outside the two flat screens, moves then fail
                // in CheckCanMove until DataSouce is read again.
                _funcList.ForEach(o =>
                {
                    if (o.FuncList != null && o.FuncList.Count > 0)
                    {
                        o.FuncList.ForEach(f =>
                        {
                            f.Parent = null;
                        });
                    }
                });
                return _funcList;
            }
            set
            {
                // Starts from the defaults, so a saved setting can only reorder and re-flag known
                // items. A null or empty value leaves the plain default tree.
                Recover();
                if (value == null || value.Count == 0)
                {
                    return;
                }

                // The pool of known items is DataSouce's flat children, with Parent set, plus
                // every top-level item not already among them. DataSouce returns _dataSouce
                // itself, so this AddRange also adds to _dataSouce. On the two flat screens the
                // pool is _funcList, so nothing new is added.
                var dataSource = DataSouce;
                dataSource.AddRange(_funcList.FindAll(f =>
                {
                    return !dataSource.Exists(d => d.Name == f.Name);
                }));

                // Rebuilds the tree in the saved order, using items from the pool and copying the
                // saved ShortcutKey and IsEnable onto them. Saved names that are not in the pool
                // are dropped.
                var newList = ApplySetting(value, dataSource);

                // Flattening the rebuilt tree lists every item that the saved setting placed as a
                // child, and resets its Parent to its new area.
                var oldDataSouce = FindDataSourceList(newList);

                // Known items missing from the saved children are put back. Example on the cash
                // screen: if the saved More area lacks CheckUpgrade (45), that item still has
                // Parent More from the pool. If More is at top level in the new tree, the item is
                // appended to the end of More's FuncList. Items with no Parent are appended at top
                // level when missing there.
                dataSource.FindAll(d => !oldDataSouce.Exists(v => v.Name == d.Name)).ForEach(n =>
                {
                    if (n.Parent == null)
                    {
                        if (!newList.Exists(l => l.Name == n.Name))
                        {
                            newList.Add(n);
                        }
                    }
                    else
                    {
                        // The owning area is looked up by Name among the new top-level items. If
                        // it is not found, the item is left out.
                        var parent = newList.Find(l => l.Name == n.Parent.Name);
                        if (parent != null && !parent.FuncList.Exists(l => l.Name == n.Name))
                        {
                            parent.FuncList.Add(n);
                        }
                    }
                });
                // Refilled in place so that _dataSouce, which is this same list on the two flat
                // screens, stays in step.
                _funcList.Clear();
                _funcList.AddRange(newList);
            }
        }

        protected readonly int extendMinValue = 10000;

        /// <summary>
        /// Position in _dataSouce of the item that CheckCanMove last checked, or -1 when that item
        /// cannot move. MoveUp and MoveDown read it right after the check.
        /// </summary>
        protected int _currentMoveFuncIndex = -1;

        /// <summary>
        /// Builds the screen's default tree of top-level areas. It is called through Recover on
        /// construction and on every reset.
        /// </summary>
        protected abstract List<FuncItem> InitFunc();

        /// <summary>
        /// Walks the saved tree depth-first and returns items taken from dataSource, not the saved
        /// objects. A saved Name of -1 becomes a new FuncItem(false) placeholder in that position.
        /// Any other name missing from dataSource is skipped together with its saved children.
        /// </summary>
        private List<FuncItem> ApplySetting(List<FuncItem> list, List<FuncItem> dataSource)
        {
            List<FuncItem> newList = new List<FuncItem>();
            list.ForEach(o =>
            {
                var item = o.Name == -1 ? null : dataSource.Find(f => f.Name == o.Name);
                if (item != null)
                {
                    item.ShortcutKey = o.ShortcutKey;
                    item.IsEnable = o.IsEnable;
                    newList.Add(item);
                    // Replaces the found item's own FuncList with its saved children, rebuilt the
                    // same way.
                    item.FuncList = ApplySetting(o.FuncList, dataSource);
                }
                else if (o.Name == -1)
                {
                    newList.Add(new FuncItem(false));
                }
            });
            return newList;
        }

        /// <summary>
        /// Flattens one level only: it returns the children of each top-level item in order and
        /// sets each child's Parent to that item. Grandchildren are not included. An item listed
        /// under two parents keeps the later parent. Null or empty input gives an empty list.
        /// </summary>
        private List<FuncItem> FindDataSourceList(List<FuncItem> funcList)
        {
            List<FuncItem> list = new List<FuncItem>();
            if (funcList != null && funcList.Count > 0)
            {
                funcList.ForEach(o =>
                {
                    if (o.FuncList != null && o.FuncList.Count > 0)
                    {
                        o.FuncList.ForEach(f =>
                        {
                            f.Parent = o;
                            list.Add(f);
                        });
                    }
                });
            }
            return list;
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="name"></param>
        public void Remove(int name)
        {
            if (_funcList == null || _funcList.Count == 0)
            {
                return;
            }

            // Removes matching top-level items and matching children one level down; deeper levels
            // are not searched. The same object can be both a top-level area and a child, so both
            // references are removed.
            _funcList.RemoveAll(f => f.Name == name);

            _funcList.ForEach(f =>
            {
                if (f.FuncList != null && f.FuncList.Count > 0)
                {
                    f.FuncList.RemoveAll(l => l.Name == name);
                }
            });
        }

        /// <summary>
        /// 恢复
        /// </summary>
        public virtual void Recover()
        {
            // Discards every applied setting and move. _dataSouce keeps its old contents until
            // DataSouce is read again.
            _funcList.Clear();
            _funcList.AddRange(InitFunc());
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool MoveUp(FuncItem func)
        {
            // Returns false with no change when the item cannot move or is already first in
            // _dataSouce. Throws BusinessException when a move into another area is refused.
            bool can = CheckCanMove(func);
            if (!can)
            {
                return can;
            }
            can = _currentMoveFuncIndex > 0;
            if (!can)
            {
                return can;
            }

            // cur is the item just above in the flat list. That is the previous item in the same
            // area, or, for an area's first child, the last child of the area before it.
            var cur = _dataSouce[_currentMoveFuncIndex - 1];
            if (this is MenuPageFuncSelfSetting || this is NewFloorPageFuncSelfSetting)
            {
                // The flat screens swap the two entries in _dataSouce, which is _funcList itself.
                var funcIndex = _dataSouce.FindIndex(f => f.Name == func.Name);
                _dataSouce[funcIndex - 1] = func;
                _dataSouce[funcIndex] = cur;
                return true;
            }

            // Works on copies of both areas' lists and assigns them back, so each affected
            // FuncList is replaced by a new list rather than edited in place.
            var pre = cur.Parent;
            List<FuncItem> preList = new List<FuncItem>();
            preList.AddRange(pre.FuncList);

            var newParent = func.Parent;
            List<FuncItem> newList = new List<FuncItem>();
            newList.AddRange(newParent.FuncList);

            // Flat neighbours that share a parent are also neighbours in that parent's FuncList,
            // so the swap uses index minus one there. Example on the cash screen: moving
            // ShiftExchange (2) up swaps it with FindOrders (1) inside Navigation.
            if (cur.Parent.Name == func.Parent.Name)
            {
                var funcIndex = newList.FindIndex(f => f.Name == func.Name);
                newList[funcIndex - 1] = func;
                newList[funcIndex] = cur;


                newParent.FuncList = newList;
            }
            else
            {
                // A fixed-count area can take the item only if it has a Name -1 placeholder to
                // give up.
                if (pre.IsFixedItemCount)
                {
                    var emptyIndex = preList.FindIndex(o => o.Name == -1);
                    if (emptyIndex == -1)
                    {
                        can = false;
                        throw new BusinessException(string.Format("上一个区域是固定行并已满项，不能上移！"));
                    }
                }

                // A non-empty GroupList names the areas the item may enter; an empty one allows
                // any area.
                if (func.GroupList.Count > 0)
                {
                    var exit = func.GroupList.Exists(g => g == pre.Name);
                    if (!exit)
                    {
                        throw new BusinessException($"当前项不能移动到上一个区域！");
                    }
                }

                // The last placeholder is dropped and the item is appended. The item therefore
                // lands at the end of the area above, and that area's count is unchanged when it
                // had a slot.
                var index = preList.FindLastIndex(g => g.Name == -1);
                if (index >= 0)
                {
                    preList.RemoveAt(index);
                }
                preList.Add(func);
                pre.FuncList = preList;

                // Neither func.Parent nor _dataSouce is updated here. Read DataSouce again before
                // the next move so both reflect the new layout.
                newList.RemoveAll(o => o.Name == func.Name);
                newParent.FuncList = newList;
            }
            return can;
        }

        /// <summary>
        /// 当前移动项索引
        /// </summary>
        public int CurrentMoveFuncIndex
        {
            get => _currentMoveFuncIndex;
        }

        protected virtual bool CheckCanMove(FuncItem func)
        {
            // Resets the index first so a failed check never leaves a stale value. Placeholders
            // (Name -1) cannot move, and outside the two flat screens neither can items with no
            // Parent. The position is found by Name.
            _currentMoveFuncIndex = -1;
            bool can = false;
            can = func != null && func.Parent != null && _dataSouce != null && _dataSouce.Count > 0 && func.Name >= 0;
            if (this is MenuPageFuncSelfSetting || this is NewFloorPageFuncSelfSetting)
            {
                can = func != null && _dataSouce != null && _dataSouce.Count > 0 && func.Name >= 0;
            }
            if (can)
            {
                _currentMoveFuncIndex = _dataSouce.FindIndex(f => f.Name == func.Name);
                can = _currentMoveFuncIndex != -1;
            }
            return can;
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        public bool MoveDown(FuncItem func)
        {
            // Mirrors MoveUp. It refuses the last item, and a move across areas puts the item at
            // the front of the next area.
            bool can = CheckCanMove(func);
            if (!can)
            {
                return can;
            }

            can = _currentMoveFuncIndex < _dataSouce.Count - 1;
            if (!can)
            {
                return can;
            }

            // cur is the next flat item. For an area's last child, it is the first child of the
            // following area.
            var cur = _dataSouce[_currentMoveFuncIndex + 1];
            if (this is MenuPageFuncSelfSetting || this is NewFloorPageFuncSelfSetting)
            {
                var funcIndex = _dataSouce.FindIndex(f => f.Name == func.Name);
                _dataSouce[funcIndex + 1] = func;

                _dataSouce[funcIndex] = cur;

                return true;
            }

            var pre = cur.Parent;
            List<FuncItem> preList = new List<FuncItem>();
            preList.AddRange(pre.FuncList);

            var newParent = func.Parent;
            List<FuncItem> newList = new List<FuncItem>();
            newList.AddRange(newParent.FuncList);

            if (cur.Parent.Name == func.Parent.Name)
            {
                var funcIndex = newList.FindIndex(f => f.Name == func.Name);
                newList[funcIndex + 1] = func;

                newList[funcIndex] = cur;
                newParent.FuncList = newList;
            }
            else
            {
                if (pre.IsFixedItemCount)
                {
                    var emptyIndex = preList.FindIndex(o => o.Name == -1);
                    if (emptyIndex == -1)
                    {
                        can = false;
                        throw new BusinessException(string.Format("下一个区域是固定行并已满项，不能下移！"));
                    }
                }
                if (func.GroupList.Count > 0)
                {
                    var exit = func.GroupList.Exists(g => g == pre.Name);
                    if (!exit)
                    {
                        throw new BusinessException($"当前项不能移动到下一个区域！");
                    }
                }

                // Drops the first placeholder and inserts at index 0, so the item opens the area
                // below.
                var index = preList.FindIndex(g => g.Name == -1);
                if (index >= 0)
                {
                    preList.RemoveAt(index);
                }
                preList.Insert(0, func);
                pre.FuncList = preList;

                newList.RemoveAll(o => o.Name == func.Name);
                newParent.FuncList = newList;
            }

            return can;
        }

        /// <summary>
        /// 设置快捷键
        /// </summary>
        /// <param name="func"></param>
        /// <param name="newShortcutKey"></param>
        /// <returns></returns>
        public Result SetShortcutKey(FuncItem func, string newShortcutKey)
        {
            // A null Message means the key was set or nothing needed doing. Message is set only
            // when another item in _dataSouce already uses the key.
            Result result = new Result();
            if (_dataSouce == null || _dataSouce.Count == 0 || func == null)
            {
                return result;
            }

            // Outside the two flat screens, an item with no ShortcutKey cannot be given one.
            if (!(this is MenuPageFuncSelfSetting || this is NewFloorPageFuncSelfSetting) && func.ShortcutKey == null)
            {
                return result;
            }
            if (func.ShortcutKey != null && func.ShortcutKey.Equals(newShortcutKey))
            {
                return result;
            }

            // The clash check is an ordinal, case-sensitive match. It skips the item itself and
            // items with blank keys, so an empty new key never clashes.
            var list = _dataSouce.FindAll(d => d.Name != func.Name && !string.IsNullOrWhiteSpace(d.ShortcutKey) && d.ShortcutKey.Equals(newShortcutKey));
            if (list.Count > 0)
            {
                result.Message = "快捷键已存在！";
                return result;
            }

            func.ShortcutKey = newShortcutKey;
            return result;
        }

        /// <summary>
        /// 设置后的检查
        /// </summary>
        public void CheckValidate()
        {
            if (_dataSouce == null || _dataSouce.Count == 0)
            {
                return;
            }
            // Null or blank keys may repeat. The first non-blank key held by two or more items
            // raises BusinessException naming that key; for example, two items both keyed "5"
            // fail.
            var groups = _dataSouce.GroupBy(o => o.ShortcutKey).ToList();
            var first = groups.Find(o => !string.IsNullOrWhiteSpace(o.Key) && o.Count() > 1);
            if (first != null)
            {
                throw new BusinessException($"快捷键{first.Key}重复！");
            }
        }

        /// <summary>
        /// Adds a DownloadBaseData item (Name 37, key "37") to area 5 of the given list on the
        /// floor screen, or to the More area on the cash screen. Other FuncUI values change
        /// nothing. There is no check for an existing 37, so each call adds another.
        /// </summary>
        public void LoadDownloadBaseData(FuncUI ui, List<FuncItem> dataSource)
        {
            if (ui == FuncUI.Floor)
            {
                var floor = dataSource.Find(o => o.Name == 5);
                if (floor != null)
                {
                    floor.FuncList.Add(new FuncItem(true)
                    {
                        Name = 37,
                        ShortcutKey = 37.ToString(),
                        GroupList = new List<int>() { 999, 0, 5 }
                    });
                }
            }
            else if (ui == FuncUI.Cash)
            {
                var cashier = dataSource.Find(o => o.Name == (int)CashPageFuncSelfSetting.CashFuncType.More);
                if (cashier != null)
                {
                    cashier.FuncList.Add(new FuncItem(true)
                    {
                        Name = (int)CashPageFuncSelfSetting.CashFuncType.DownloadBaseData,
                        ShortcutKey = ((int)CashPageFuncSelfSetting.CashFuncType.DownloadBaseData).ToString(),
                        GroupList = new List<int>() { 999, 0, (int)CashPageFuncSelfSetting.CashFuncType.More }
                    });
                }
            }
        }
    }
}
