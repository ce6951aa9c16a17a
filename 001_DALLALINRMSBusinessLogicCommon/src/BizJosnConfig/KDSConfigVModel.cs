namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// 对应模式0是标准模式1是取货
    /// </summary>
    public class KDSConfigVModel
    {
        /// <summary>
        /// 上菜员账户开关
        /// </summary>

        public int KDSMode { get; set; }
        /// <summary>
        /// Read as an int flag, as are the other switches at this level, while the nested
        /// ConfigJson uses bools.
        /// </summary>
        public int IsEnableOperatorCommission { get; set; }

        /// <summary>
        /// 自动分单开启开关
        /// </summary>
        public int EnableAutoAllocation { get; set; }

        /// <summary>
        /// Holds the extended display settings. Its defaults apply only when an instance is
        /// actually created, so a missing value here leaves it null and callers must check.
        /// </summary>
        public ConfigJson OtherConfig { get; set; }

        /// <summary>
        /// 数据库没有相关字段默认测试数据
        /// </summary>
        public class ConfigJson
        {
            /// <summary>
            /// 上菜员/取出餐员不能制作/传菜，配备开关
            /// </summary>
            public bool EnablePrepareCommission { get; set; } = true;
            /// <summary>
            /// Like EnablePrepareCommission, these default to true, so a stored config that omits
            /// them keeps the role enabled.
            /// </summary>
            public bool EnableMakeCommission { get; set; } = true;
            /// <summary>
            /// The three role switches are independent. Turning one off does not change the other
            /// two.
            /// </summary>
            public bool EnablePassDishCommission { get; set; } = true;


            /// <summary>
            /// 系统设置-显示菜品ID。
            /// </summary>
            public bool EnableDishIDCard { get; set; }

            /// <summary>
            /// 系统设置-开启出餐员上菜员账号，跨工位流转模式。
            /// </summary>
            public int CrossDishFlowType { get; set; }


            /// <summary>
            /// SYSS_KDS_VERSION3扩展菜品配置待做开关。
            /// </summary>
            public bool EnableMakeAllocationMode { get; set; }

            /// <summary>
            /// SYSS_KDS_VERSION3扩展菜品配置海鲜池开关。
            /// </summary>
            public bool EnableSeafoodMode { get; set; }

            /// <summary>
            /// 不受订单删除影响，自动完成已取消菜品放行。
            /// </summary>
            public bool EnableAutoPrepare { get; set; }

            /// <summary>
            /// 超时警告，根据下单时间，累计上菜超时时间，自动上菜。
            /// </summary>
            public bool EnableAutoPassDish { get; set; }

            /// <summary>
            /// 超时警告，根据下单时间，累计起菜超时时间，自动起菜。
            /// </summary>
            public bool EnableAutoMake { get; set; }

            /// <summary>
            /// Has no initializer, so it is false unless it is stored.
            /// </summary>
            public bool EnableSeafoodHandLink { get; set; }



            /// <summary>
            /// 正常菜品设置-容框背景颜色，默认#27AAA5
            /// </summary>
            public string NormlBgColor { get; set; } = "#27AAA5";

            /// <summary>
            /// 正常菜品设置-菜品名称、份数、价格颜色，默认#FFFFFF
            /// </summary>
            public string NormlDishColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 正常菜品设置-制作方式数量颜色，默认#FFFFFF
            /// </summary>
            public string NormlCookingColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 正常菜品设置-订单信息颜色，默认#FFFFFF
            /// </summary>
            public string NormlOrderMessageColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告1-开关，默认开
            /// </summary>
            public bool EnableWarn1 { get; set; } = true;

            /// <summary>
            /// 超时警告1-累计上菜超时时间（分钟），默认10
            /// </summary>
            public int OverTime1 { get; set; } = 10;

            /// <summary>
            /// 超时警告1-容框背景颜色，默认#E09C39
            /// </summary>
            public string WarnBgColor1 { get; set; } = "#E09C39";

            /// <summary>
            /// 超时警告1-菜品名称、份数、价格颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor1DishColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告1-制作方式数量颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor1CookingColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告1-订单信息颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor1OrderMessageColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告2-开关，默认开
            /// </summary>
            public bool EnableWarn2 { get; set; } = true;

            /// <summary>
            /// 超时警告2-累计上菜超时时间（分钟），默认15
            /// </summary>
            public int OverTime2 { get; set; } = 15;

            /// <summary>
            /// 超时警告2-容框背景颜色，默认#E16F79
            /// </summary>
            public string WarnBgColor2 { get; set; } = "#E16F79";

            /// <summary>
            /// 超时警告2-菜品名称、份数、价格颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor2DishColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告2-制作方式数量颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor2CookingColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告2-订单信息颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor2OrderMessageColor { get; set; } = "#FFFFFF";


            /// <summary>
            /// 超时警告3-开关，默认开
            /// </summary>
            public bool EnableWarn3 { get; set; } = true;

            /// <summary>
            /// 超时警告3-累计上菜超时时间（分钟），默认20
            /// </summary>
            public int OverTime3 { get; set; } = 20;

            /// <summary>
            /// 超时警告3-容框背景颜色，默认#AE335E
            /// </summary>
            public string WarnBgColor3 { get; set; } = "#AE335E";

            /// <summary>
            /// 超时警告3-菜品名称、份数、价格颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor3DishColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告3-制作方式数量颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor3CookingColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 超时警告3-订单信息颜色，默认#FFFFFF
            /// </summary>
            public string WarnBgColor3OrderMessageColor { get; set; } = "#FFFFFF";


            /// <summary>
            /// 待起菜容框色，默认#6586AA
            /// </summary>
            public string WaitBgColor { get; set; } = "#6586AA";

            /// <summary>
            /// 待起菜菜品名称、份数、价格颜色，默认#FFFFFF
            /// </summary>
            public string WaitBgColorDishColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 待起菜制作方式数量颜色，默认#FFFFFF
            /// </summary>
            public string WaitBgColorCookingColor { get; set; } = "#FFFFFF";

            /// <summary>
            /// 待起菜订单信息颜色，默认#FFFFFF
            /// </summary>
            public string WaitBgColorOrderMessageColor { get; set; } = "#FFFFFF";

        }


    }
}
