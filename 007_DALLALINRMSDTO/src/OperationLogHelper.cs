/*
 * Builds, on first use of the type, a fixed catalogue of POS operation-log categories: one module
 * with ID 10 holding nine functions, each with a list of numbered operations. The static
 * constructor runs InitLogInfo, which builds that tree and copies the functions and operations
 * into the flat ListPosFunctions and ListPosOperations lists. It then stamps every function and
 * operation with its parent IDs. LogModule, LogFunction and LogOperation are plain holders for the
 * tree. Display names come from EnumDescriptionAttribute.GetDescription or the GetRemark helper,
 * except for two functions named with literal strings.
 */
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public class OperationLogHelper
    {
        #region 构建日志信息
        /// <summary>
        /// Static field initializers run before the static constructor body. This list and the two
        /// public lists therefore already exist when InitLogInfo fills them.
        /// </summary>
        private static List<LogModule> _listLogModule=new List<LogModule>();

        /// <summary>
        /// Flat list of every function in module 10, holding the same LogFunction objects as the
        /// tree. The parent IDs stamped at the end of InitLogInfo are therefore visible here too.
        /// The list is public and mutable, so anything a caller adds or removes is seen by all
        /// other users.
        /// </summary>
        public static List<LogFunction> ListPosFunctions=new List<LogFunction>();

        /// <summary>
        /// All operations of module 10, in function order, from IDs 1–31 through to 740–745.
        /// Operation IDs are unique across all functions, so an ID alone selects one entry. For
        /// example, 205 resolves to Prepay, carrying ParentFunctionId 10 and ParentModuleId 10.
        /// </summary>
        public static List<LogOperation> ListPosOperations=new List<LogOperation>();

        /// <summary>
        /// Runs once, before any static member is first accessed. If building a name throws, the
        /// exception surfaces as TypeInitializationException, and the type stays unusable for the
        /// rest of the application domain.
        /// </summary>
        static OperationLogHelper()
        {
            InitLogInfo();
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so every caller shares the same catalogue
        /// and can change it.
        /// </summary>
        public static List<LogModule> LogModules
        {
            get
            {
                return _listLogModule;
            }
        }

        /// <summary>
        /// Works in order: build module 10 and its functions, add it to _listLogModule, flatten it
        /// into the public lists, then set the parent IDs. Flattening before the parent pass works
        /// because the flat lists hold the same objects. A second call would append another module
        /// 10 and duplicate every flat entry, so the static constructor is its only caller.
        /// </summary>
        private static void InitLogInfo()
        {
            // ID 10 is also the value the lookup after construction searches for. If the two
            // disagree, the lookup finds nothing and both flat lists stay empty.
            var moduleBasic = new LogModule
            {
                Name = EnumDescriptionAttribute.GetDescription(LogModuleType.POS),
                ID = 10,
                Functions = new List<LogFunction>()
            };

            // Bill-level operations. IDs step by 5, with 31 placed after 30, and within each
            // function the list order keeps the IDs ascending.
            var functionBill = new LogFunction
            {
                ID = 1,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.Bill),
                Operations = new List<LogOperation>()
            };
            functionBill.Operations.Add(new LogOperation
            {
                ID = 1,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.OpenTable)
            });

            functionBill.Operations.Add(new LogOperation
            {
                ID = 5,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.TableHeading)
            });

            functionBill.Operations.Add(new LogOperation
            {
                ID = 10,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.CombineTable)
            });

            functionBill.Operations.Add(new LogOperation
            {
                ID = 15,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.AddTable)
            });

            functionBill.Operations.Add(new LogOperation
            {
                ID = 20,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.SplitTable)
            });

            functionBill.Operations.Add(new LogOperation
            {
                ID = 25,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.ChangeTable)
            });
            functionBill.Operations.Add(new LogOperation
            {
                ID = 30,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.CancelTable)
            });
            functionBill.Operations.Add(new LogOperation
            {
                ID = 31,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.CancelOrder)
            });
            moduleBasic.Functions.Add(functionBill);

            // Dish operations with IDs 100 to 150. From 140 onward the names come from the
            // GetRemark<POSLogOperationType>() extension instead of
            // EnumDescriptionAttribute.GetDescription.
            var functionDish = new LogFunction
            {
                ID = 5,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.Dish),
                Operations = new List<LogOperation>()
            };
            functionDish.Operations.Add(new LogOperation
            {
                ID = 100,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.OrderDishes)
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 105,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.PresentDishes)
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 115,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.CancelDishes)
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 120,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.DishTransferTable)
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 125,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.ChangeDishPrice)
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 140,
                Name = POSLogOperationType.ReturnOrder.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 141,
                Name = POSLogOperationType.DishWeight.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 142,
                Name = POSLogOperationType.ReminderDish.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 143,
                Name = POSLogOperationType.DelOnlineOrder.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 144,
                Name = POSLogOperationType.WaitCallUp.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 145,
                Name = POSLogOperationType.CrossDish.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 146,
                Name = POSLogOperationType.TableTakeup.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 147,
                Name = POSLogOperationType.Takeup.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 148,
                Name = POSLogOperationType.WholeBillTakeup.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 149,
                Name = POSLogOperationType.DishTypeTakeup.GetRemark<POSLogOperationType>()
            });
            functionDish.Operations.Add(new LogOperation
            {
                ID = 150,
                Name = POSLogOperationType.RevokeCrossDish.GetRemark<POSLogOperationType>()
            });
            moduleBasic.Functions.Add(functionDish);

            // The ParentModuleId set here is assigned again, with the same value 10, by the
            // parent-linking pass, which sets it on every function.
            var functionCharge = new LogFunction
            {
                ID = 10,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.Payment),
                ParentModuleId=10,
                Operations = new List<LogOperation>()
            };
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 200,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.PaymentDiscount)
            });
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 205,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.Prepay)
            });
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 208,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.UndoPrepay)
            });
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 210,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.PayTheBill)
            });
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 215,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.MemberConsumption)
            });
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 216,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.ManulCutAmount)
            });
            functionCharge.Operations.Add(new LogOperation
            {
                ID = 217,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.RefundAmount)
            });
            moduleBasic.Functions.Add(functionCharge);

            var functionSale = new LogFunction
            {
                ID = 20,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.SaleOut),
                Operations = new List<LogOperation>()
            };
            functionSale.Operations.Add(new LogOperation
            {
                ID = 300,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.SaleOut)
            });
            functionSale.Operations.Add(new LogOperation
            {
                ID = 305,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.CancelSaleOut)
            });
            functionSale.Operations.Add(new LogOperation
            {
                ID = 306,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.ClearSaleOut)
            });
            moduleBasic.Functions.Add(functionSale);

            var functionSettlement = new LogFunction
            {
                ID = 25,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.Daysettlement),
                Operations = new List<LogOperation>()
            };
            functionSettlement.Operations.Add(new LogOperation
            {
                ID = 400,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.DaySettlement)
            });
            functionSettlement.Operations.Add(new LogOperation
            {
                ID = 405,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.ReDaySettlement)
            });
            functionSettlement.Operations.Add(new LogOperation
            {
                ID = 410,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.BatchDaySettlement)
            });
            moduleBasic.Functions.Add(functionSettlement);

            // A function with a single operation still gets its own list, so it passes the
            // non-empty checks in both the flattening and linking passes.
            var functionRePayment = new LogFunction
            {
                ID = 30,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.RePayment),
                Operations = new List<LogOperation>()
            };
            functionRePayment.Operations.Add(new LogOperation
            {
                ID = 500,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.RePayment)
            });
            moduleBasic.Functions.Add(functionRePayment);

            var functionShiftExchange = new LogFunction
            {
                ID = 35,
                Name = EnumDescriptionAttribute.GetDescription(POSLogFunctionType.ShiftExchange),
                Operations = new List<LogOperation>()
            };
            functionShiftExchange.Operations.Add(new LogOperation
            {
                ID = 600,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.ShiftExchange)
            });
            moduleBasic.Functions.Add(functionShiftExchange);

            // One of the two functions named with a literal string rather than an enum
            // description. Its operations 730–732 still take their names from enum descriptions.
            var functionUser = new LogFunction
            {
                ID = 45,
                Name = "登录/登出",
                Operations = new List<LogOperation>()
            };
            functionUser.Operations.Add(new LogOperation
            {
                ID = 730,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.Login)
            });
            functionUser.Operations.Add(new LogOperation
            {
                ID = 731,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.Logout)
            });
            functionUser.Operations.Add(new LogOperation
            {
                ID = 732,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.Logoff)
            });
            moduleBasic.Functions.Add(functionUser);

            // Added last, so its operations 740–745 sit at the end of ListPosOperations, and it is
            // the last entry in ListPosFunctions.
            var functionOther = new LogFunction
            {
                ID = 50,
                Name = "其它",
                Operations = new List<LogOperation>()
            };
            functionOther.Operations.Add(new LogOperation
            {
                ID = 740,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.DeleteOfflineData)
            });
            functionOther.Operations.Add(new LogOperation
            {
                ID=741,
                Name=EnumDescriptionAttribute.GetDescription(POSLogOperationType.DeleteOnlineData)
            });
            functionOther.Operations.Add(new LogOperation
            {
                ID = 742,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.AddTimerCharge)
            });
            functionOther.Operations.Add(new LogOperation
            {
                ID = 743,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.EditTimerCharge)
            });
            functionOther.Operations.Add(new LogOperation
            {
                ID = 744,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.DelTimerCharge)
            });
            functionOther.Operations.Add(new LogOperation
            {
                ID = 745,
                Name = EnumDescriptionAttribute.GetDescription(POSLogOperationType.StopTimerCharge)
            });
            moduleBasic.Functions.Add(functionOther);

           
            // This is the only module added, so _listLogModule ends up with exactly one entry.
            _listLogModule.Add(moduleBasic);

            // Finds the module just added. FirstOrDefault returns null if no module has ID 10; the
            // guard then skips flattening, and both public lists stay empty.
            var BasicModule = _listLogModule.FirstOrDefault(t => t.ID == 10);
            if(BasicModule!=null&&BasicModule.Functions!=null&&BasicModule.Functions.Count>0)
            {
                // AddRange adds references in tree order, so ListPosFunctions lists the function
                // IDs as 1, 5, 10, 20, 25, 30, 35, 45, 50.
                ListPosFunctions.AddRange(BasicModule.Functions);

                BasicModule.Functions.ForEach(f =>
                {
                    // A function with a null or empty Operations list contributes nothing. Every
                    // function built above has at least one operation.
                    if(f.Operations!=null&&f.Operations.Count>0)
                    {
                        ListPosOperations.AddRange(f.Operations);
                    }
                });
            }

            // Parent-linking pass over every module: each function receives its module's ID, and
            // each operation receives both IDs. For example, operation 741 ends with
            // ParentFunctionId 50 and ParentModuleId 10; before this pass, both were 0.
            _listLogModule.ForEach(m =>
            {

                if(m.Functions!=null&&m.Functions.Count>0)
                {
                    m.Functions.ForEach(f => {

                        f.ParentModuleId = m.ID;
                        if(f.Operations!=null&&f.Operations.Count>0)
                        {
                            f.Operations.ForEach(o => {
                                o.ParentModuleId = m.ID;
                                o.ParentFunctionId = f.ID;
                            });
                        }

                    });
                }
            });
        }
        #endregion
    }

    /// <summary>
    /// Top level of the catalogue. Functions is null until assigned, which is why both passes in
    /// InitLogInfo check it before use.
    /// </summary>
    public class LogModule
    {
        /// <summary>
        /// 模块名（或菜单名）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 模块ID
        /// </summary>
        public int ID { get; set; }

        public List<LogFunction> Functions { get; set; }
    }

    /// <summary>
    /// Middle level of the catalogue. ParentModuleId holds 0 until OperationLogHelper's linking
    /// pass sets it.
    /// </summary>
    public class LogFunction
    {
        

        public int ParentModuleId { get; set; }

        /// <summary>
        /// 功能名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 功能ID
        /// </summary>
        public int ID { get; set; }

        public List<LogOperation> Operations { get; set; }
    }

    /// <summary>
    /// Leaf level of the catalogue. Both parent IDs stay 0 until OperationLogHelper's linking pass
    /// runs, so an operation created outside that pass carries no parent link unless the caller
    /// sets one.
    /// </summary>
    public class LogOperation
    {
       
        public int ParentFunctionId { get; set; }

        public int ParentModuleId { get; set; }

        /// <summary>
        /// 操作名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 操作ID
        /// </summary>
        public int ID { get; set; }
    }
}
