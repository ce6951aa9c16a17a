/*
 * Defines the snack ordering page's function buttons and shortcuts, and keeps their split into
 * three areas (middle, more, settle) editable. Each button is a FuncItem whose Name holds an
 * SnackOrderDishFunType value as an int, while the three area wrappers use the negative constants
 * as their Name. InitFunc builds the default layout and SettingData loads a saved layout, filling
 * in any missing areas or default buttons. The add, remove and move methods then edit the same
 * live area lists in place. MoveUp and MoveDown rely on CheckCanMove first setting
 * _currentMoveFuncIndex.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DALLALIN.RMS.Infrastructure
{
    #region 业务类型枚举
    /// <summary>
    /// Holds the three area lists in private fields. The rules for which area a function may sit in
    /// come from the static sets SettleFuncTypes and MoreFuncTypes.
    /// </summary>
    public class NewSnackPageFuncSelfSetting:BasePageFuncSelfSetting
    {
        /// <summary>
        /// Every member has display text and a shortcut string read by
        /// ShortcutAttribute.GetShortcut. The numeric values are what get stored in FuncItem.Name,
        /// so renumbering a member changes how saved layouts match.
        /// </summary>
        public enum SnackOrderDishFunType
        {
            [EnumDescription("会员消费")]
            [Shortcut("M")]
            MemberComsumption = 0,
            [EnumDescription("挂单/取单")]
            [Shortcut("F8")]
            HangBill = 1,
            [EnumDescription("结账")]
            [Shortcut("-")]
            GoToSettle = 2,
            [EnumDescription("+")]
            [Shortcut("Insert")]
            Add = 3,
            [EnumDescription("-")]
            [Shortcut("Delete")]
            Subtract = 4,
            [EnumDescription("删除")]
            [Shortcut("F4")]
            Delete = 5,
            [EnumDescription("数量")]
            [Shortcut("F9")]
            DishNum = 6,
            [EnumDescription("做法")]
            [Shortcut("F2")]
            Cookie = 7,
            [EnumDescription("单位")]
            [Shortcut("F10")]
            Unit = 8,
            [EnumDescription("注销")]
            [Shortcut("F12")]
            Logoff = 9,
            [EnumDescription("外卖")]
            [Shortcut("F5")]
            Takeout = 10,
            [EnumDescription("开钱箱")]
            [Shortcut("C")]
            OpenCashBox = 11,
            [EnumDescription("赠送/取消")]
            [Shortcut("Z")]
            PresentAndCancel = 12,
            [EnumDescription("商品折扣")]
            [Shortcut("D")]
            DishDiscount = 13,
            [EnumDescription("整单折扣")]
            [Shortcut("A")]
            DiscountAllBill = 14,
            [EnumDescription("比例折扣")]
            [Shortcut("B")]
            RateDiscount = 15,
            [EnumDescription("折扣方案")]
            [Shortcut("S")]
            DiscountScheme = 16,
            [EnumDescription("修改套餐")]
            [Shortcut("T")]
            ChangePackage = 17,
            [EnumDescription("修改单价")]
            [Shortcut("G")]
            ChangeDishPrice = 18,
            [EnumDescription("退单")]
            [Shortcut("R")]
            ReturnOrder = 19,
            [EnumDescription("清空已选")]
            [Shortcut("F3")]
            ClearAllDish = 20,
            [EnumDescription("标签打印")]
            [Shortcut("P")]
            TagPrint = 21,
            [EnumDescription("智盘读取")]
            [Shortcut("F")]
            RdifRead = 22,
            [EnumDescription("新增会员")]
            [Shortcut("N")]
            MemberSendCard = 23,
            [EnumDescription("单品外带")]
            [Shortcut("W")]
            DishTakeout = 24,
            [EnumDescription("取消折扣")]
            [Shortcut("U")]
            CancelAllDiscount = 25,
            [EnumDescription("结账厨房不打印")]
            [Shortcut("J")]
            SettledNoPrint = 26,
            [EnumDescription("启用快餐连续称重")]
            [Shortcut("L")]
            EnableSnackContinuousWeight = 27,
            /// <summary>
            /// Shortcut strings are stored as given and are not limited to one key name; this one
            /// and the next three use two letters.
            /// </summary>
            [EnumDescription("核销美团券")]
            [Shortcut("MT")]
            VerifiyMTTicket = 28,
            [EnumDescription("核销抖音券")]
            [Shortcut("DY")]
            VerifiyDYTicket = 29,
            [EnumDescription("读取社保卡")]
            [Shortcut("SB")]
            SocialSecurityCard = 30,
            [EnumDescription("批量修改数量")]
            [Shortcut("BM")]
            BatchModifyDishNum = 31
        }
        /// <summary>
        /// Reads the shortcut string from an enum field and caches the result per enum type and
        /// member name.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
        [Serializable]
        public class ShortcutAttribute : Attribute
        {
            /// <summary>
            /// Cache shared by all callers, keyed by enum type name plus member name. It stores an
            /// empty string when a defined member has no shortcut attribute.
            /// </summary>
            private static Dictionary<string, string> enumShortcut = new Dictionary<string, string>();
            /// <summary>
            /// Guards only the write to enumShortcut; the lookup before it runs without the lock.
            /// </summary>
            private static object locker = new object();
            public string Shortcut { set; get; }
            public ShortcutAttribute(string shortcut)
            {
                this.Shortcut = shortcut;
            }
            /// <summary>
            /// Passes the value's runtime enum type to the two-argument overload.
            /// </summary>
            public static string GetShortcut(Enum a)
            {
                return GetShortcut(a.GetType(), a);
            }
            public static string GetShortcut(Type enumType, Enum enumValue)
            {
                Type enumType1 = enumType;
                // The key for a nested enum uses the type's full name with '+', e.g.
                // "DALLALIN.RMS.Infrastructure.NewSnackPageFuncSelfSetting+SnackOrderDishFunType.HangBill".
                string key = enumType1.ToString() + "." + enumValue.ToString();
                if (enumShortcut.ContainsKey(key))
                {
                    return enumShortcut[key];
                }

                // The field is looked up by the value's name. A number that is not a defined
                // member formats as digits, so GetField returns null and the method returns an
                // empty string without caching it.
                FieldInfo fieldInfo = enumType1.GetField(enumValue.ToString());
                string result = string.Empty;
                if (fieldInfo != null)
                {
                    ShortcutAttribute attribute = (ShortcutAttribute)Attribute.GetCustomAttribute(fieldInfo,
                        typeof(ShortcutAttribute));
                    if (attribute != null)
                    {
                        result = attribute.Shortcut;
                    }

                    // The result is cached even when it is empty, so a later call skips reflection
                    // for that member.
                    lock (locker)
                    {
                        enumShortcut.Add(key, result);
                    }

                    return result;
                }

                return result;
            }
            
        }

        #endregion
        
        /// <summary>
        /// 默认隐藏补丁功能
        /// </summary>
        public readonly List<SnackOrderDishFunType> DEFAULT_HIDEEN_FUNCS = new List<SnackOrderDishFunType>()
        {
            SnackOrderDishFunType.VerifiyMTTicket,
            SnackOrderDishFunType.VerifiyDYTicket
        };

        /// <summary>
        /// Hang bill and settle are the settle-area functions. The add and move methods refuse to
        /// move these into the middle area or to reorder them.
        /// </summary>
        public static readonly HashSet<SnackOrderDishFunType> SettleFuncTypes = new HashSet<SnackOrderDishFunType>()
        {
            SnackOrderDishFunType.GoToSettle,
            SnackOrderDishFunType.HangBill
        };
        /// <summary>
        /// Functions that may appear in the more area, and that the remove methods send back there.
        /// CreateItem only builds items for types in this set or in SettleFuncTypes. The set is
        /// static, so an entry added at runtime stays for every instance.
        /// </summary>
        public static readonly HashSet<SnackOrderDishFunType> MoreFuncTypes = new HashSet<SnackOrderDishFunType>()
        {
            SnackOrderDishFunType.Add,
            SnackOrderDishFunType.Subtract,
            SnackOrderDishFunType.ChangeDishPrice,
            SnackOrderDishFunType.ChangePackage,
            SnackOrderDishFunType.ClearAllDish,
            SnackOrderDishFunType.Cookie,
            SnackOrderDishFunType.Delete,
            SnackOrderDishFunType.DiscountAllBill,
            SnackOrderDishFunType.DiscountScheme,
            SnackOrderDishFunType.DishDiscount,
            SnackOrderDishFunType.DishNum,
            SnackOrderDishFunType.Logoff,
            SnackOrderDishFunType.OpenCashBox,
            SnackOrderDishFunType.MemberComsumption,
            SnackOrderDishFunType.PresentAndCancel,
            SnackOrderDishFunType.RateDiscount,
            SnackOrderDishFunType.ReturnOrder,
            SnackOrderDishFunType.TagPrint,
            SnackOrderDishFunType.Takeout,
            SnackOrderDishFunType.Unit,
            SnackOrderDishFunType.RdifRead,
            SnackOrderDishFunType.MemberSendCard,
            SnackOrderDishFunType.DishTakeout,
            SnackOrderDishFunType.CancelAllDiscount,
            SnackOrderDishFunType.EnableSnackContinuousWeight,
            SnackOrderDishFunType.VerifiyMTTicket,
            SnackOrderDishFunType.VerifiyDYTicket,
            SnackOrderDishFunType.BatchModifyDishNum
        };
        /// <summary>
        /// Area ids are negative so they never equal an enum value (0 and up). CheckCanMove uses
        /// this by rejecting any Name below 0.
        /// </summary>
        public const int MIDDLE_FUNCTION_TYPE = -99;
        public const int MORE_FUNCTION_TYPE = -98;
        public const int SETTLE_FUNCTION_TYPE = -97;
        
        /// <summary>
        /// Each area list is replaced wholesale by InitFunc and by the SettingData setter. The
        /// properties below hand out the live list, not a copy.
        /// </summary>
        private List<FuncItem> _middleFuncItems = new List<FuncItem>();
        public List<FuncItem> MiddleFuncItems
        {
            get
            {
                return _middleFuncItems;
            }
        }

        private List<FuncItem> _moreFuncItems = new List<FuncItem>();
        public List<FuncItem> MoreFuncItems
        {
            get
            {
                return _moreFuncItems;
            }
        }

        private List<FuncItem> _settleFuncItems = new List<FuncItem>();
        public List<FuncItem> SettleFuncItems
        {
            get
            {
                return _settleFuncItems;
            }
        }

        /// <summary>
        /// Builds the default layout. The middle area gets nine fixed functions in order and the
        /// settle area gets HangBill then GoToSettle. The more area gets every MoreFuncTypes entry
        /// not already in the middle. Patch functions in DEFAULT_HIDEEN_FUNCS are then disabled. It
        /// returns one wrapper per area.
        /// </summary>
        protected override List<FuncItem> InitFunc()
        {
            var funcList = new List<FuncItem>();
            //中间区域： 顺序为"+"、"-"、"删除"、"做法"、"单品折扣"、"赠送/取消"、"单位"、"外卖"、"注销"
            _middleFuncItems = new List<FuncItem>()
            {
                CreateItem(SnackOrderDishFunType.Add),
                CreateItem(SnackOrderDishFunType.Subtract),
                CreateItem(SnackOrderDishFunType.Delete),
                CreateItem(SnackOrderDishFunType.Cookie),
                CreateItem(SnackOrderDishFunType.DishDiscount),
                CreateItem(SnackOrderDishFunType.PresentAndCancel),
                CreateItem(SnackOrderDishFunType.Unit),
                CreateItem(SnackOrderDishFunType.Takeout),
                CreateItem(SnackOrderDishFunType.Logoff)
            };
            //结帐区域： 顺序为"挂单"、"结账"
            _settleFuncItems = new List<FuncItem>();
            // The settle area is ordered HangBill then GoToSettle.
            _settleFuncItems.Add(CreateItem(SnackOrderDishFunType.HangBill));
            _settleFuncItems.Add(CreateItem(SnackOrderDishFunType.GoToSettle));
            // When the config flag is on, SocialSecurityCard joins MoreFuncTypes before the more
            // list is built, so it gets a button. Because the set is static, it stays there
            // afterwards.
            if (ConfigUtil.IsOpenHBSbykt)
            {
                MoreFuncTypes.Add(SnackOrderDishFunType.SocialSecurityCard);
            }
            _moreFuncItems = new List<FuncItem>();
            // The more area holds only what the middle does not. With the default middle of nine,
            // the more area gets the remaining MoreFuncTypes entries, e.g. Add is skipped while
            // ChangeDishPrice is added.
            foreach (var enumValue in MoreFuncTypes)
            {
                // Matches on Name, the enum value stored as int.
                if(_middleFuncItems.Exists(t => t.Name == (int)enumValue))
                {
                    continue;
                }
                _moreFuncItems.Add(CreateItem(enumValue));
            }
            #region 默认配置 隐藏补丁功能
            // Each listed function is disabled in whichever area holds it, not removed. By default
            // the two ticket functions sit in the more area, so only that lookup finds them.
            foreach (var disabledItem in DEFAULT_HIDEEN_FUNCS)
            {
                var evalItem = _middleFuncItems.Find(t => t.Name == (int)disabledItem);
                if (evalItem != null)
                {
                    evalItem.IsEnable = false;
                }
                evalItem = _settleFuncItems.Find(t => t.Name == (int)disabledItem);
                if (evalItem != null)
                {
                    evalItem.IsEnable = false;
                }
                evalItem = _moreFuncItems.Find(t => t.Name == (int)disabledItem);
                if (evalItem != null)
                {
                    evalItem.IsEnable = false;
                }
            }
            #endregion
            // Wrappers carry the area id as Name and share the live area list as FuncList. The
            // order is middle, more, settle.
            funcList.Add(
                new FuncItem(false)
                {
                    Name = NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE,
                    FuncList = _middleFuncItems
                });
            funcList.Add(
                new FuncItem(false)
                {
                    Name = NewSnackPageFuncSelfSetting.MORE_FUNCTION_TYPE,
                    FuncList = _moreFuncItems
                });
            funcList.Add(
                new FuncItem(false)
                {
                    Name = NewSnackPageFuncSelfSetting.SETTLE_FUNCTION_TYPE,
                    FuncList = _settleFuncItems
                });
            
            return funcList;
        }

        /// <summary>
        /// Builds a button with the enum value as Name and its shortcut. Both branches are the
        /// same; the checks only limit which types get an item.
        /// </summary>
        private FuncItem CreateItem(SnackOrderDishFunType type)
        {
            
            if (MoreFuncTypes.Contains(type))
            {
                return new FuncItem(false)
                {
                    Name = (int)type,
                    ShortcutKey = ShortcutAttribute.GetShortcut(type)
                };
            }
            if (SettleFuncTypes.Contains(type))
            {
                return new FuncItem(false)
                {
                    Name = (int)type,
                    ShortcutKey = ShortcutAttribute.GetShortcut(type)
                };
            }
            // Types in neither set yield null, e.g. SettledNoPrint, or SocialSecurityCard while
            // the config flag is off.
            return null;
        }


        /// <summary>
        /// The getter wraps the current area lists in three new area items. The setter replaces the
        /// layout with a saved one and then repairs it.
        /// </summary>
        public override List<FuncItem> SettingData
        {
            get
            {
                // Only the wrappers are new: their FuncList is the live field, so editing the
                // returned lists changes this object's layout.
                List<FuncItem> data = new List<FuncItem>();
                data.Add(
                    new FuncItem(false)
                    {
                        Name = NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE,
                        FuncList = _middleFuncItems
                    });
                data.Add(
                    new FuncItem(false)
                    {
                        Name = NewSnackPageFuncSelfSetting.MORE_FUNCTION_TYPE,
                        FuncList = _moreFuncItems
                    });
                data.Add(
                    new FuncItem(false)
                    {
                        Name = NewSnackPageFuncSelfSetting.SETTLE_FUNCTION_TYPE,
                        FuncList = _settleFuncItems
                    });
                return data;
            }
            set
            {
                // Recover runs first, so an empty or null value leaves the layout at whatever
                // Recover sets. Its area lists also serve below as the default set that the saved
                // data is checked against.
                Recover();

                if (value == null || value.Count == 0)
                {
                    return;
                }
                // No copy is made: missing areas and buttons are appended to the caller's own
                // list.
                List<FuncItem> newFuncList = value;
                
                // All buttons currently in the three areas, used to find defaults that the saved
                // layout lacks.
                List<FuncItem> defaultAllItems = new List<FuncItem>();
                defaultAllItems.AddRange(_middleFuncItems);
                defaultAllItems.AddRange(_moreFuncItems);
                defaultAllItems.AddRange(_settleFuncItems);
                #region 数据兼容
                //旧系统可能没有区域概念
                if (!newFuncList.Exists(t => t.Name == NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE))
                {
                    // Saved data without a middle area gets an empty one, so the Find calls below
                    // have an entry to return.
                    FuncItem funcSubItem = new FuncItem(false)
                    {
                        Name = NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE,
                        FuncList = new List<FuncItem>()
                    };
                    newFuncList.Add(funcSubItem);
                }
                if (!newFuncList.Exists(t => t.Name == NewSnackPageFuncSelfSetting.MORE_FUNCTION_TYPE))
                {
                    // Same fill-in for a missing more area.
                    FuncItem funcSubItem = new FuncItem(false)
                    {
                        Name = NewSnackPageFuncSelfSetting.MORE_FUNCTION_TYPE,
                        FuncList = new List<FuncItem>()
                    };
                    newFuncList.Add(funcSubItem);
                }
                if (!newFuncList.Exists(t => t.Name == NewSnackPageFuncSelfSetting.SETTLE_FUNCTION_TYPE))
                {
                    // Same fill-in for a missing settle area.
                    FuncItem funcSubItem = new FuncItem(false)
                    {
                        Name = NewSnackPageFuncSelfSetting.SETTLE_FUNCTION_TYPE,
                        FuncList = new List<FuncItem>()
                    };
                    newFuncList.Add(funcSubItem);
                }
                //节目查看发现没有结算方式的菜单配置，补上
                foreach (var defaultItem in defaultAllItems)
                {
                    // Searches every area's FuncList for a button with the same Name. A match
                    // anywhere counts, so a user's placement is kept.
                    bool isExsit = false;
                    foreach (var areaItems in newFuncList)
                    {
                        // Stops scanning further areas once a match is found in an earlier one.
                        if (isExsit)
                        {
                            break;
                        }
                        foreach (var item in areaItems.FuncList)
                        {
                            if (item.Name == defaultItem.Name)
                            {
                                isExsit = true;
                                break;
                            }
                        }
                    }
                    // A missing default is appended as a fresh copy with the default shortcut, not
                    // in its default area. Every default middle function is also in MoreFuncTypes,
                    // so a missing Delete (5) lands at the end of the more area, and a missing
                    // HangBill (1) at the end of settle.
                    if (!isExsit)
                    {
                        if (MoreFuncTypes.Contains((SnackOrderDishFunType)defaultItem.Name))
                        {
                            newFuncList.Find(t => t.Name == NewSnackPageFuncSelfSetting.MORE_FUNCTION_TYPE)
                                .FuncList.Add(new FuncItem(false){Name = defaultItem.Name, ShortcutKey = defaultItem.ShortcutKey}); ;
                        }
                        if (SettleFuncTypes.Contains((SnackOrderDishFunType)defaultItem.Name))
                        {
                            newFuncList.Find(t => t.Name == NewSnackPageFuncSelfSetting.SETTLE_FUNCTION_TYPE)
                                .FuncList.Add(new FuncItem(false) { Name = defaultItem.Name, ShortcutKey = defaultItem.ShortcutKey }); ;
                        }
                    }
                }
                #endregion
                // Find takes the first wrapper with each area id; all three exist after the steps
                // above. A null FuncList becomes an empty list.
                _middleFuncItems = newFuncList.Find(t => t.Name == NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE).FuncList ?? new List<FuncItem>();
                _moreFuncItems = newFuncList.Find(t => t.Name == NewSnackPageFuncSelfSetting.MORE_FUNCTION_TYPE).FuncList ?? new List<FuncItem>();
                _settleFuncItems = newFuncList.Find(t => t.Name == NewSnackPageFuncSelfSetting.SETTLE_FUNCTION_TYPE).FuncList ?? new List<FuncItem>();

                // The base list is refilled with the repaired saved list, wrappers included.
                _funcList.Clear();
                _funcList.AddRange(newFuncList);
            }
        }

        /// <summary>
        /// 检查是否可以移动，并获取当前对应区域的信息
        /// </summary>
        protected bool CheckCanMove(FuncItem func, int areaType, out List<FuncItem> outItems)
        {
            // An unknown areaType leaves outItems as a new empty list, so the index search below
            // finds nothing and the method returns false.
            outItems = new List<FuncItem>();
            // Resets the shared index that MoveUp and MoveDown read after this call returns.
            _currentMoveFuncIndex = -1;
            if (areaType == MIDDLE_FUNCTION_TYPE)
            {
                outItems = this.MiddleFuncItems;
            }
            else if (areaType == MORE_FUNCTION_TYPE)
            {
                outItems = this.MoreFuncItems;
            }
            else if (areaType == SETTLE_FUNCTION_TYPE)
            {
                outItems = this.SettleFuncItems;
            }
            // A null item or a negative Name, such as an area wrapper, cannot move.
            bool ret = func != null && func.Name >= 0;
            if (ret)
            {
                var parent = func.Parent;
                // The index is looked up by Name in the chosen area's live list. It stays -1, and
                // the method returns false, when the function is not in that area.
                _currentMoveFuncIndex = outItems.FindIndex(f => f.Name == func.Name);
                ret = _currentMoveFuncIndex != -1;
            }
            return ret;
        }

        /// <summary>
        /// 判断当前功能是处在那个区域
        /// </summary>
        public int GetCurrentAreaType(int funcName)
        {
            // Areas are checked middle, then more, then settle, and the first area holding the
            // Name wins.
            if (MiddleFuncItems.Exists(t => t.Name == funcName))
            {
                return MIDDLE_FUNCTION_TYPE;
            }
            if (MoreFuncItems.Exists(t => t.Name == funcName))
            {
                return MORE_FUNCTION_TYPE;
            }
            if (SettleFuncItems.Exists(t => t.Name == funcName))
            {
                return SETTLE_FUNCTION_TYPE;
            }
            // 0 means the function is in no area. It cannot clash with the negative area ids,
            // though it equals MemberComsumption's enum value.
            return 0;
        }

        /// <summary>
        /// 添加到中间区域
        /// </summary>
        public bool AddToMiddleArea(FuncItem funcItem)
        {
            // Settle functions stay in the settle area, so the call returns false.
            if (SettleFuncTypes.Contains((SnackOrderDishFunType)funcItem.Name))
            {
                return false;
            }
            // A function from the more area is taken out of it first, so it sits in only one of
            // the two.
            if (MoreFuncTypes.Contains((SnackOrderDishFunType)funcItem.Name))
            {
                MoreFuncItems.RemoveAll(t => t.Name == funcItem.Name);
            }
            // The item is appended at the end of the middle list.
            MiddleFuncItems.Add(funcItem);
            return true;
        }

        /// <summary>
        /// 从中间区域移除
        /// </summary>
        public bool RemoveAtMiddleArea(FuncItem funcItem)
        {
            // Add and Subtract are pinned to the middle area and cannot be removed.
            if ((int)SnackOrderDishFunType.Add == funcItem.Name ||
                 (int)SnackOrderDishFunType.Subtract == funcItem.Name)
            {
                return false;
            }
            if (SettleFuncTypes.Contains((SnackOrderDishFunType)funcItem.Name))
            {
                return false;
            }
            // Every middle entry with this Name is removed.
            MiddleFuncItems.RemoveAll(t => t.Name == funcItem.Name);
            // Only MoreFuncTypes entries go back to the end of the more area; any other type is
            // dropped from the layout.
            if (MoreFuncTypes.Contains((SnackOrderDishFunType)funcItem.Name))
            {
                MoreFuncItems.Add(funcItem);
            }
            return true;
        }

        /// <summary>
        /// 上移
        /// </summary>
        public bool MoveUp(FuncItem func, int areaType)
        {
            // In the middle area Add and Subtract cannot move at all. The check throws a message
            // exception instead of returning false.
            if (areaType == NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE)
            {
                if ((int)SnackOrderDishFunType.Add == func.Name ||
                     (int)SnackOrderDishFunType.Subtract == func.Name)
                {
                    throw new Evt.Framework.Common.MessageException("此项不能移动！");
                }
            }
            // Settle functions cannot be reordered in any area.
            if (SettleFuncTypes.Contains((SnackOrderDishFunType)func.Name))
            {
                throw new Evt.Framework.Common.MessageException("此项不能移动！");
            }
            List<FuncItem> items;
            if (!CheckCanMove(func, areaType, out items))
            {
                return false;
            }
            // Index 0 is already the top, so the method returns false.
            if (_currentMoveFuncIndex <= 0)
            {
                return false;
            }
            // The item above must not be Add or Subtract in the middle area, which keeps those two
            // above everything else. Example: in the default middle [Add, Subtract, Delete,
            // Cookie, …], moving Delete up hits Subtract and throws, while moving Cookie up swaps
            // it with Delete.
            FuncItem preItem = items[_currentMoveFuncIndex - 1];
            if (areaType == NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE)
            {
                if ((int)SnackOrderDishFunType.Add == preItem.Name ||
                     (int)SnackOrderDishFunType.Subtract == preItem.Name)
                {
                    throw new Evt.Framework.Common.MessageException("不能向上移动！");
                }
            }
            // This gives the same index CheckCanMove stored in _currentMoveFuncIndex. The two
            // entries are swapped in the live area list.
            int index = items.FindIndex(f => f.Name == func.Name);
            items[index - 1] = func;
            items[index] = preItem;

            return true;
        }

        /// <summary>
        /// 下移
        /// </summary>
        public bool MoveDown(FuncItem func, int areaType)
        {
            // Same guards as MoveUp: in the middle area Add and Subtract cannot move, and settle
            // functions cannot move in any area.
            if (areaType == NewSnackPageFuncSelfSetting.MIDDLE_FUNCTION_TYPE)
            {
                if ((int)SnackOrderDishFunType.Add == func.Name ||
                     (int)SnackOrderDishFunType.Subtract == func.Name)
                {
                    throw new Evt.Framework.Common.MessageException("此项不能移动！");
                }
            }
            if (SettleFuncTypes.Contains((SnackOrderDishFunType)func.Name))
            {
                throw new Evt.Framework.Common.MessageException("此项不能移动！");
            }
            List<FuncItem> items;
            if (!CheckCanMove(func, areaType, out items))
            {
                return false;
            }
            // The last item cannot move down, so the method returns false.
            if (_currentMoveFuncIndex >= items.Count - 1)
            {
                return false;
            }

            // Unlike MoveUp, the neighbour is not checked. The guards above already keep Add and
            // Subtract from being moved.
            FuncItem nextItem = items[_currentMoveFuncIndex + 1];

            // Swaps the item with its lower neighbour in the live area list.
            int index = items.FindIndex(f => f.Name == func.Name);
            items[index + 1] = func;
            items[index] = nextItem;

            return true;
        }
    }
}
