/*
 * Describes the POS permission tree in code: six module objects, each nesting one or more function
 * classes, and each function listing the Operation values it covers. GetModules returns the
 * modules. GetFunctionByModule finds a module's functions by reflecting over its nested types and
 * instantiating them, so a public nested class that implements IFunction and has a parameterless
 * constructor is picked up with no registration. Across the ten function classes, each Operation
 * member from 7001 to 7138 is listed exactly once, in declaration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// POS 权限：模块、功能及其操作
    /// </summary>
    public class POSSystem
    {
        /// <summary>
        /// Built once by the static initializer, and this order is the order GetModules reports.
        /// GetModules returns this same list, so a caller that adds or removes items changes it for
        /// every later caller.
        /// </summary>
        private static readonly List<IModule> _modules = new List<IModule> { new TableModule(), new OrderDishModule(), new SettleModule(), new MemberModule(), new WineModule(), new SystemModule() };

        /// <summary>
        /// 所有模块
        /// </summary>
        public static List<IModule> GetModules()
        {
            return _modules;
        }

        /// <summary>
        /// 模块下的功能（模块类中嵌套的功能类）
        /// </summary>
        public static List<IFunction> GetFunctionByModule(IModule module)
        {
            // GetNestedTypes with no flags yields only public, directly nested types.
            // Activator.CreateInstance needs a public parameterless constructor, and each call
            // creates fresh instances. A null module throws at GetType, and a module with no
            // nested IFunction yields an empty list. For example, SettleModule yields three
            // instances: SettleFunction, PaymentFunction and SettleAuthorizeFunction.
            return module.GetType().GetNestedTypes()
                .Where(t => typeof(IFunction).IsAssignableFrom(t))
                .Select(t => (IFunction)Activator.CreateInstance(t))
                .ToList();
        }

        /// <summary>
        /// POS 操作，数值为授权和日志使用的编号
        /// </summary>
        public enum Operation
        {
            /// <summary>
            /// Values run without gaps from 7001 to 7138 and fall into module ranges: 7001–7025 餐台,
            /// 7026–7067 点单, 7068–7127 结账, 7128–7133 会员, 7134–7136 存酒, 7137–7138 系统. Descriptions
            /// repeat across members, so only the name or the number identifies an operation.
            /// </summary>
            [EnumDescription("开台")]
            开台 = 7001,
            [EnumDescription("加台")]
            加台 = 7002,
            [EnumDescription("合台")]
            合台 = 7003,
            [EnumDescription("换台")]
            换台 = 7004,
            [EnumDescription("清台")]
            清台 = 7005,
            [EnumDescription("解锁")]
            解锁 = 7006,
            [EnumDescription("修改餐台抬头")]
            修改餐台抬头 = 7007,
            [EnumDescription("开启餐厅预订")]
            开启餐厅预订 = 7008,
            /// <summary>
            /// The upper-case members repeat earlier table operations under the same descriptions:
            /// 开台 on 7001 and 7009, 加台 on 7002 and 7010, 清台 on 7005 and 7013, 修改餐台抬头 on 7007 and
            /// 7018. Both members of each pair are in TableFunction.Operations.
            /// </summary>
            [EnumDescription("开台")]
            OPEN_TABLE = 7009,
            [EnumDescription("加台")]
            ADD_TABLE = 7010,
            [EnumDescription("预订开台")]
            BOOK_OPEN_TABLE = 7011,
            [EnumDescription("撤台")]
            CANCEL_TABLE = 7012,
            [EnumDescription("清台")]
            CLEAN_TABLE = 7013,
            [EnumDescription("拆台")]
            CUT_TABLE = 7014,
            [EnumDescription("并台")]
            UNITE_TABLE = 7015,
            [EnumDescription("解锁餐台")]
            UNLOCK_TABLE = 7016,
            [EnumDescription("转台")]
            TABLE_TRANSFER = 7017,
            [EnumDescription("修改餐台抬头")]
            MODIFY_HEADER = 7018,
            [EnumDescription("解除点单锁定")]
            OP_OfficeForDesktop_UnlockOrderDishSame = 7019,
            /// <summary>
            /// The 校验授权人_ members 7020–7025 belong only to TableAuthorizeFunction and are absent
            /// from TableFunction.
            /// </summary>
            [EnumDescription("校验授权人-开台")]
            校验授权人_开台 = 7020,
            [EnumDescription("校验授权人-并台")]
            校验授权人_并台 = 7021,
            [EnumDescription("校验授权人-拆台")]
            校验授权人_拆台 = 7022,
            [EnumDescription("校验授权人-换台权限")]
            校验授权人_换台权限 = 7023,
            [EnumDescription("校验授权人-弹出增台权限")]
            校验授权人_弹出增台权限 = 7024,
            [EnumDescription("校验授权人-新增加台权限")]
            校验授权人_新增加台权限 = 7025,
            /// <summary>
            /// All of 7026–7060 go to OrderDishFunction. Descriptions recur within this range: 退菜
            /// on 7032, 7043 and 7051, 赠菜 on 7031 and 7050, 催菜 on 7034 and 7054, 确认称重 on 7040 and
            /// 7053.
            /// </summary>
            [EnumDescription("点单")]
            点单 = 7026,
            [EnumDescription("下单")]
            下单 = 7027,
            [EnumDescription("下单免打印")]
            下单免打印 = 7028,
            [EnumDescription("点菜落单")]
            点菜落单 = 7029,
            [EnumDescription("临时菜名")]
            临时菜名 = 7030,
            [EnumDescription("赠菜")]
            赠菜 = 7031,
            [EnumDescription("退菜")]
            退菜 = 7032,
            [EnumDescription("退菜打印")]
            退菜打印 = 7033,
            [EnumDescription("催菜")]
            催菜 = 7034,
            [EnumDescription("划单")]
            划单 = 7035,
            [EnumDescription("分单")]
            分单 = 7036,
            /// <summary>
            /// Q起菜 carries the description 起菜, which DISH_TASKING (7055) also uses.
            /// </summary>
            [EnumDescription("起菜")]
            Q起菜 = 7037,
            [EnumDescription("叫起-整单叫起")]
            叫起_整单叫起 = 7038,
            [EnumDescription("变动价")]
            变动价 = 7039,
            [EnumDescription("确认称重")]
            确认称重 = 7040,
            /// <summary>
            /// This member belongs to OrderDishFunction, while TABLE_TRANSFER (7017), which has the
            /// same description, belongs to TableFunction.
            /// </summary>
            [EnumDescription("转台")]
            转台 = 7041,
            [EnumDescription("菜色折扣")]
            菜色折扣 = 7042,
            /// <summary>
            /// 7043–7048 use a third naming style. ChangeDishPrice shares 修改菜价 with MODIFY_PRICE
            /// (7058), and OrderDishIndex shares 点单 with 7026.
            /// </summary>
            [EnumDescription("退菜")]
            ReturnDish = 7043,
            [EnumDescription("修改菜价")]
            ChangeDishPrice = 7044,
            [EnumDescription("临时菜")]
            TempDish = 7045,
            [EnumDescription("点单")]
            OrderDishIndex = 7046,
            [EnumDescription("下单不打印")]
            OrderDishNotPrint = 7047,
            [EnumDescription("赠送")]
            FreeDiscount = 7048,
            [EnumDescription("点菜")]
            POINT_DISH = 7049,
            [EnumDescription("赠菜")]
            PRESENT_DISH = 7050,
            [EnumDescription("退菜")]
            RETURN_DISH = 7051,
            [EnumDescription("换菜")]
            CHANGE_DISH = 7052,
            [EnumDescription("确认称重")]
            CONFIRM_WEIGHT_DISH = 7053,
            [EnumDescription("催菜")]
            DISH_REMIND = 7054,
            [EnumDescription("起菜")]
            DISH_TASKING = 7055,
            [EnumDescription("划菜")]
            FINISH_DISH = 7056,
            /// <summary>
            /// 菜品折扣 is also the description of DISCOUNT_FOOD (7091) in the 结账 range, so equal
            /// descriptions can sit in different modules.
            /// </summary>
            [EnumDescription("菜品折扣")]
            DISH_DISCOUNT = 7057,
            [EnumDescription("修改菜价")]
            MODIFY_PRICE = 7058,
            [EnumDescription("手工免单")]
            HAND_FREE = 7059,
            [EnumDescription("打印退菜单")]
            Kitchen_PrintReturnDish = 7060,
            /// <summary>
            /// 7061–7067 belong only to OrderDishAuthorizeFunction.
            /// </summary>
            [EnumDescription("校验授权人-催菜")]
            校验授权人_催菜 = 7061,
            [EnumDescription("校验授权人-商品调价")]
            校验授权人_商品调价 = 7062,
            [EnumDescription("校验授权人-菜品折扣")]
            校验授权人_菜品折扣 = 7063,
            [EnumDescription("校验授权人-菜品赠送")]
            校验授权人_菜品赠送 = 7064,
            [EnumDescription("校验授权人-菜品转台")]
            校验授权人_菜品转台 = 7065,
            [EnumDescription("校验授权人-菜品退菜")]
            校验授权人_菜品退菜 = 7066,
            [EnumDescription("校验授权人-落单")]
            校验授权人_落单 = 7067,
            /// <summary>
            /// 7068–7100 go to SettleFunction. 结账 describes 7068, 7087 and 7088, 反结账 describes 7070
            /// and 7096, and 抹零 describes 7072 and 7092.
            /// </summary>
            [EnumDescription("结账")]
            结账 = 7068,
            [EnumDescription("收银结账")]
            收银结账 = 7069,
            [EnumDescription("反结账")]
            反结账 = 7070,
            [EnumDescription("取消整单")]
            取消整单 = 7071,
            [EnumDescription("抹零")]
            抹零 = 7072,
            [EnumDescription("账单优惠")]
            账单优惠 = 7073,
            [EnumDescription("账单打折")]
            账单打折 = 7074,
            /// <summary>
            /// ORDERED_DISCOUNT (7090) carries the same description, and both are listed in
            /// SettleFunction.
            /// </summary>
            [EnumDescription("账单折扣")]
            账单折扣 = 7075,
            /// <summary>
            /// 打印预结单 and 预结单打印 (7077) are distinct members with distinct values.
            /// </summary>
            [EnumDescription("打印预结单")]
            打印预结单 = 7076,
            [EnumDescription("预结单打印")]
            预结单打印 = 7077,
            [EnumDescription("茶位费")]
            茶位费 = 7078,
            [EnumDescription("设置最低消费")]
            设置最低消费 = 7079,
            [EnumDescription("设置服务费")]
            设置服务费 = 7080,
            [EnumDescription("挂账-撤单")]
            挂账_撤单 = 7081,
            [EnumDescription("收款-退款-撤销-查询")]
            收款_退款_撤销_查询 = 7082,
            [EnumDescription("消费校验解除异常")]
            消费校验解除异常 = 7083,
            [EnumDescription("开电子发票")]
            开电子发票 = 7084,
            [EnumDescription("大票查询")]
            大票查询 = 7085,
            [EnumDescription("预结")]
            Account_PreSettle = 7086,
            [EnumDescription("结账")]
            Account_LastSettle = 7087,
            [EnumDescription("结账")]
            SETTLE = 7088,
            [EnumDescription("结账付款")]
            SETTLE_PAYMENT = 7089,
            [EnumDescription("账单折扣")]
            ORDERED_DISCOUNT = 7090,
            [EnumDescription("菜品折扣")]
            DISCOUNT_FOOD = 7091,
            [EnumDescription("抹零")]
            DROP_MONEY = 7092,
            [EnumDescription("打印账单")]
            PRINT_BILL = 7093,
            [EnumDescription("打印消费单")]
            PRINT_CONSUME_BILL = 7094,
            [EnumDescription("打印点菜单")]
            PRINT_FOOD_BILL = 7095,
            [EnumDescription("反结账")]
            MODIFY_CHECK = 7096,
            [EnumDescription("免单")]
            FreeBill = 7097,
            [EnumDescription("挂账")]
            HangBill = 7098,
            /// <summary>
            /// 7099 and 7100 close the SettleFunction range; 7101 starts PaymentFunction.
            /// </summary>
            [EnumDescription("移动POS预结")]
            MPosReadyCheck = 7099,
            [EnumDescription("移动POS结账打印")]
            MposCashPrint = 7100,
            /// <summary>
            /// 7101–7121 go to PaymentFunction. 会员卡支付 (7101) and MemberCardPay (7106) are separate
            /// members with different descriptions.
            /// </summary>
            [EnumDescription("会员卡支付")]
            会员卡支付 = 7101,
            [EnumDescription("现金")]
            CashPay = 7102,
            [EnumDescription("银行卡")]
            BankCardPay = 7103,
            [EnumDescription("支付宝")]
            Alipay = 7104,
            [EnumDescription("微信支付")]
            WeChatPay = 7105,
            [EnumDescription("会员卡")]
            MemberCardPay = 7106,
            [EnumDescription("定金")]
            Deposit = 7107,
            [EnumDescription("票券")]
            Tickets = 7108,
            [EnumDescription("支付宝扫码支付")]
            POSAlipayBarcodePayment = 7109,
            [EnumDescription("微信扫码支付")]
            POSWxBarcodePayment = 7110,
            [EnumDescription("平板收款")]
            PayBoxByPad = 7111,
            /// <summary>
            /// The 撤销 entries 7112–7119 stay in PaymentFunction, next to the payment kinds they
            /// reverse, and are not in any authorize function.
            /// </summary>
            [EnumDescription("撤销现金")]
            POS_Opt_Cancel_PatternCash = 7112,
            [EnumDescription("撤销票券")]
            POS_Opt_Cancel_PatternCoupon = 7113,
            [EnumDescription("撤销挂账")]
            POS_Opt_Cancel_PatternCredit = 7114,
            [EnumDescription("撤销会员挂账")]
            POS_Opt_Cancel_PatternMemberCredit = 7115,
            [EnumDescription("撤销预付")]
            POS_Opt_Cancel_PatternPrepay = 7116,
            [EnumDescription("撤销储值")]
            POS_Opt_Cancel_PatternStore = 7117,
            [EnumDescription("撤销支付宝和银行卡")]
            POS_Opt_CancelPattern_Ali_Bank = 7118,
            [EnumDescription("撤销微信和支付宝")]
            POS_Opt_CancelPattern_WeiX_Ali = 7119,
            [EnumDescription("第三方支付结账")]
            POS_Opt_Setllement_ThirdPay = 7120,
            [EnumDescription("第三方券结账")]
            POS_Opt_Setllement_ThirdPayCoupon = 7121,
            /// <summary>
            /// 7122–7127 belong only to SettleAuthorizeFunction.
            /// </summary>
            [EnumDescription("校验授权人-免收服务费")]
            校验授权人_免收服务费 = 7122,
            [EnumDescription("校验授权人-手工折让")]
            校验授权人_手工折让 = 7123,
            [EnumDescription("校验授权人-小票翻打")]
            校验授权人_小票翻打 = 7124,
            [EnumDescription("校验授权人-撤单权限")]
            校验授权人_撤单权限 = 7125,
            [EnumDescription("校验授权人-最低消费")]
            校验授权人_最低消费 = 7126,
            [EnumDescription("校验授权人-茶位费")]
            校验授权人_茶位费 = 7127,
            /// <summary>
            /// 7128–7133 go to MemberFunction, which mixes Chinese-named and English-named members
            /// in one list.
            /// </summary>
            [EnumDescription("录入会员")]
            录入会员 = 7128,
            [EnumDescription("搜索会员")]
            搜索会员 = 7129,
            [EnumDescription("设置会员")]
            SET_MEMBER = 7130,
            [EnumDescription("会员充值")]
            MemberRecharge = 7131,
            [EnumDescription("充值赠送金额")]
            RechargePresentAmount = 7132,
            [EnumDescription("重打充值单")]
            重打充值单 = 7133,
            /// <summary>
            /// 7134–7136 go to WineStorageFunction, the only function nested in WineModule.
            /// </summary>
            [EnumDescription("存酒")]
            SaveWineStorage = 7134,
            [EnumDescription("修改存酒")]
            EditWinStorageManger = 7135,
            [EnumDescription("存酒管理保存")]
            WineStoragemanagerSave = 7136,
            /// <summary>
            /// The last two values, 7137 and 7138, are the only operations of SystemFunction.
            /// </summary>
            [EnumDescription("批量日结")]
            批量日结 = 7137,
            [EnumDescription("操作验证码")]
            OperateVerifyCode = 7138,
        }

        /// <summary>POS-餐台</summary>
        public class TableModule : IModule
        {
            /// <summary>
            /// GetFunctionByModule finds TableFunction and TableAuthorizeFunction here because both
            /// are public nested classes implementing IFunction.
            /// </summary>
            public string ModuleName
            {
                get { return "餐台"; }
            }

            /// <summary>餐台-餐台操作</summary>
            public class TableFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "餐台操作"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    // Each read builds a new empty array, so a caller may keep or alter it without
                    // affecting others.
                    get { return new string[0]; }
                }

                /// <summary>
                /// The arrays below, not the enum ranges, decide which function an operation
                /// belongs to. Moving a member between arrays moves it between functions, whatever
                /// its number.
                /// </summary>
                public Enum[] Operations
                {
                    get
                    {
                        // 19 members, 7001–7019 in order. The elements are boxed Operation values
                        // typed as Enum, so compare them with Equals or cast them back. The ==
                        // operator between two Enum references compares references.
                        return new Enum[]
                        {
                            Operation.开台,
                            Operation.加台,
                            Operation.合台,
                            Operation.换台,
                            Operation.清台,
                            Operation.解锁,
                            Operation.修改餐台抬头,
                            Operation.开启餐厅预订,
                            Operation.OPEN_TABLE,
                            Operation.ADD_TABLE,
                            Operation.BOOK_OPEN_TABLE,
                            Operation.CANCEL_TABLE,
                            Operation.CLEAN_TABLE,
                            Operation.CUT_TABLE,
                            Operation.UNITE_TABLE,
                            Operation.UNLOCK_TABLE,
                            Operation.TABLE_TRANSFER,
                            Operation.MODIFY_HEADER,
                            Operation.OP_OfficeForDesktop_UnlockOrderDishSame
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    // Each read returns a freshly built array with the same contents as
                    // Operations, never the same instance.
                    get { return Operations; }
                }
            }

            /// <summary>餐台-餐台授权</summary>
            public class TableAuthorizeFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "餐台授权"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // Six members, 7020–7025.
                        return new Enum[]
                        {
                            Operation.校验授权人_开台,
                            Operation.校验授权人_并台,
                            Operation.校验授权人_拆台,
                            Operation.校验授权人_换台权限,
                            Operation.校验授权人_弹出增台权限,
                            Operation.校验授权人_新增加台权限
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }
        }

        /// <summary>POS-点单</summary>
        public class OrderDishModule : IModule
        {
            /// <summary>
            /// Nests two functions: OrderDishFunction and OrderDishAuthorizeFunction.
            /// </summary>
            public string ModuleName
            {
                get { return "点单"; }
            }

            /// <summary>点单-点单操作</summary>
            public class OrderDishFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "点单操作"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // 35 members, the whole range 7026–7060 in declaration order.
                        return new Enum[]
                        {
                            Operation.点单,
                            Operation.下单,
                            Operation.下单免打印,
                            Operation.点菜落单,
                            Operation.临时菜名,
                            Operation.赠菜,
                            Operation.退菜,
                            Operation.退菜打印,
                            Operation.催菜,
                            Operation.划单,
                            Operation.分单,
                            Operation.Q起菜,
                            Operation.叫起_整单叫起,
                            Operation.变动价,
                            Operation.确认称重,
                            Operation.转台,
                            Operation.菜色折扣,
                            Operation.ReturnDish,
                            Operation.ChangeDishPrice,
                            Operation.TempDish,
                            Operation.OrderDishIndex,
                            Operation.OrderDishNotPrint,
                            Operation.FreeDiscount,
                            Operation.POINT_DISH,
                            Operation.PRESENT_DISH,
                            Operation.RETURN_DISH,
                            Operation.CHANGE_DISH,
                            Operation.CONFIRM_WEIGHT_DISH,
                            Operation.DISH_REMIND,
                            Operation.DISH_TASKING,
                            Operation.FINISH_DISH,
                            Operation.DISH_DISCOUNT,
                            Operation.MODIFY_PRICE,
                            Operation.HAND_FREE,
                            Operation.Kitchen_PrintReturnDish
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }

            /// <summary>点单-点单授权</summary>
            public class OrderDishAuthorizeFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "点单授权"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // Seven members, 7061–7067.
                        return new Enum[]
                        {
                            Operation.校验授权人_催菜,
                            Operation.校验授权人_商品调价,
                            Operation.校验授权人_菜品折扣,
                            Operation.校验授权人_菜品赠送,
                            Operation.校验授权人_菜品转台,
                            Operation.校验授权人_菜品退菜,
                            Operation.校验授权人_落单
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }
        }

        /// <summary>POS-结账</summary>
        public class SettleModule : IModule
        {
            /// <summary>
            /// Nests three functions: SettleFunction, PaymentFunction and SettleAuthorizeFunction.
            /// </summary>
            public string ModuleName
            {
                get { return "结账"; }
            }

            /// <summary>结账-结账操作</summary>
            public class SettleFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "结账操作"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // 33 members, 7068–7100 in declaration order.
                        return new Enum[]
                        {
                            Operation.结账,
                            Operation.收银结账,
                            Operation.反结账,
                            Operation.取消整单,
                            Operation.抹零,
                            Operation.账单优惠,
                            Operation.账单打折,
                            Operation.账单折扣,
                            Operation.打印预结单,
                            Operation.预结单打印,
                            Operation.茶位费,
                            Operation.设置最低消费,
                            Operation.设置服务费,
                            Operation.挂账_撤单,
                            Operation.收款_退款_撤销_查询,
                            Operation.消费校验解除异常,
                            Operation.开电子发票,
                            Operation.大票查询,
                            Operation.Account_PreSettle,
                            Operation.Account_LastSettle,
                            Operation.SETTLE,
                            Operation.SETTLE_PAYMENT,
                            Operation.ORDERED_DISCOUNT,
                            Operation.DISCOUNT_FOOD,
                            Operation.DROP_MONEY,
                            Operation.PRINT_BILL,
                            Operation.PRINT_CONSUME_BILL,
                            Operation.PRINT_FOOD_BILL,
                            Operation.MODIFY_CHECK,
                            Operation.FreeBill,
                            Operation.HangBill,
                            Operation.MPosReadyCheck,
                            Operation.MposCashPrint
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }

            /// <summary>结账-付款方式</summary>
            public class PaymentFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "付款方式"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // 21 members, 7101–7121 in declaration order.
                        return new Enum[]
                        {
                            Operation.会员卡支付,
                            Operation.CashPay,
                            Operation.BankCardPay,
                            Operation.Alipay,
                            Operation.WeChatPay,
                            Operation.MemberCardPay,
                            Operation.Deposit,
                            Operation.Tickets,
                            Operation.POSAlipayBarcodePayment,
                            Operation.POSWxBarcodePayment,
                            Operation.PayBoxByPad,
                            Operation.POS_Opt_Cancel_PatternCash,
                            Operation.POS_Opt_Cancel_PatternCoupon,
                            Operation.POS_Opt_Cancel_PatternCredit,
                            Operation.POS_Opt_Cancel_PatternMemberCredit,
                            Operation.POS_Opt_Cancel_PatternPrepay,
                            Operation.POS_Opt_Cancel_PatternStore,
                            Operation.POS_Opt_CancelPattern_Ali_Bank,
                            Operation.POS_Opt_CancelPattern_WeiX_Ali,
                            Operation.POS_Opt_Setllement_ThirdPay,
                            Operation.POS_Opt_Setllement_ThirdPayCoupon
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }

            /// <summary>结账-结账授权</summary>
            public class SettleAuthorizeFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "结账授权"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // Six members, 7122–7127.
                        return new Enum[]
                        {
                            Operation.校验授权人_免收服务费,
                            Operation.校验授权人_手工折让,
                            Operation.校验授权人_小票翻打,
                            Operation.校验授权人_撤单权限,
                            Operation.校验授权人_最低消费,
                            Operation.校验授权人_茶位费
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }
        }

        /// <summary>POS-会员</summary>
        public class MemberModule : IModule
        {
            /// <summary>
            /// Nests a single function, MemberFunction.
            /// </summary>
            public string ModuleName
            {
                get { return "会员"; }
            }

            /// <summary>会员-会员操作</summary>
            public class MemberFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "会员操作"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // Six members, 7128–7133.
                        return new Enum[]
                        {
                            Operation.录入会员,
                            Operation.搜索会员,
                            Operation.SET_MEMBER,
                            Operation.MemberRecharge,
                            Operation.RechargePresentAmount,
                            Operation.重打充值单
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }
        }

        /// <summary>POS-存酒</summary>
        public class WineModule : IModule
        {
            /// <summary>
            /// Nests a single function, WineStorageFunction.
            /// </summary>
            public string ModuleName
            {
                get { return "存酒"; }
            }

            /// <summary>存酒-存酒管理</summary>
            public class WineStorageFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "存酒管理"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // Three members, 7134–7136.
                        return new Enum[]
                        {
                            Operation.SaveWineStorage,
                            Operation.EditWinStorageManger,
                            Operation.WineStoragemanagerSave
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }
        }

        /// <summary>POS-系统</summary>
        public class SystemModule : IModule
        {
            /// <summary>
            /// Nests a single function, SystemFunction.
            /// </summary>
            public string ModuleName
            {
                get { return "系统"; }
            }

            /// <summary>系统-系统操作</summary>
            public class SystemFunction : IFunction
            {
                public string FunctionName
                {
                    get { return "系统操作"; }
                }

                /// <summary>
                /// POS 的功能不对应窗体
                /// </summary>
                public string[] ClassTypeName
                {
                    get { return new string[0]; }
                }

                public Enum[] Operations
                {
                    get
                    {
                        // Two members, 7137 and 7138. With these, the ten functions together cover
                        // all 138 Operation values.
                        return new Enum[]
                        {
                            Operation.批量日结,
                            Operation.OperateVerifyCode
                        };
                    }
                }

                /// <summary>
                /// 各操作互不依赖，与 Operations 相同
                /// </summary>
                public Enum[] OperationsDependence
                {
                    get { return Operations; }
                }
            }
        }
    }
}
