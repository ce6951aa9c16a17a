/*
 * Defines the cross-dish screen's function ids and its default layout. Navigation (ItemCount 7)
 * holds the switch area plus LocalParameters, QueryCrossDish and LoginOut. The switch area object
 * is also a top-level entry, so its three children get it as their Parent when the tree is
 * flattened.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    public class CrossDishFuncSelfSetting : BasePageFuncSelfSetting
    {
        /// <summary>
        /// Ids overlap with other screens' enums (FloorUI is 2 here), so a Name means something
        /// only within this screen. Each default shortcut key is the id as text.
        /// </summary>
        public enum CrossDishFuncType
        {
            [EnumDescription("导航")]
            Navigation = 9999,
            [EnumDescription("切换")]
            CutManagement = 1,
            [EnumDescription("切换酒楼")]
            FloorUI = 2,
            [EnumDescription("沽清")]
            SaleOutUI = 3,
            [EnumDescription("快餐")]
            SnackUI = 4,
            [EnumDescription("本机参数")]
            LocalParameters = 5,
            [EnumDescription("显示桌面")]
            ShowDeskUI = 6,
            [EnumDescription("查询")]
            QueryCrossDish = 7,
            [EnumDescription("注销")]
            LoginOut = 8
        }

        protected override List<FuncItem> InitFunc()
        {
            List<FuncItem> list = new List<FuncItem>();
            // Navigation has an empty shortcut key.
            FuncItem first = new FuncItem(true)
            {
                Name = (int)CrossDishFuncType.Navigation,
                ItemCount = 7,
                ShortcutKey = string.Empty
            };

            FuncItem shiftExchange = new FuncItem(true)
            {
                Name = (int)CrossDishFuncType.CutManagement,
                ShortcutKey = ((int)CrossDishFuncType.CutManagement).ToString(),
                FuncList = new List<FuncItem>()  {
                        new FuncItem(false){Name=(int)CrossDishFuncType.FloorUI,ShortcutKey=((int)CrossDishFuncType.FloorUI).ToString()},
                        new FuncItem(false){Name=(int)CrossDishFuncType.SaleOutUI,ShortcutKey=((int)CrossDishFuncType.SaleOutUI).ToString()},
                        new FuncItem(false){Name=(int)CrossDishFuncType.SnackUI,ShortcutKey=((int)CrossDishFuncType.SnackUI).ToString()}
                    },
                GroupList = new List<int>() { (int)CrossDishFuncType.Navigation }
            };

            // The first entry is the shared switch-area object, so moves and settings that change
            // it also change the top-level area.
            first.FuncList = new List<FuncItem>(){
                    shiftExchange,
                    new FuncItem(false){Name=(int)CrossDishFuncType.LocalParameters,ShortcutKey=((int)CrossDishFuncType.LocalParameters).ToString()},
                    new FuncItem(false){Name=(int)CrossDishFuncType.QueryCrossDish,ShortcutKey=((int)CrossDishFuncType.QueryCrossDish).ToString()},
                    new FuncItem(false){Name=(int)CrossDishFuncType.LoginOut,ShortcutKey=((int)CrossDishFuncType.LoginOut).ToString()}
            };
            first.GroupList = new List<int>() { (int)CrossDishFuncType.Navigation };

            // Navigation comes first, so its four children precede FloorUI, SaleOutUI and SnackUI
            // in the flattened list.
            list.AddRange(new List<FuncItem>() {
                first,
                shiftExchange
            });
            return list;
        }
    }
}
