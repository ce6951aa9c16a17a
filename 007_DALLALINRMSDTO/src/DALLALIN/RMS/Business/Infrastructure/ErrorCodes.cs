namespace DALLALIN.RMS.Business.Infrastructure
{
    /// <summary>
    /// Each nested class covers one area. Every code is a seven-digit string whose first three
    /// digits mark that area: 101 Account, 103 BasicData, 104 BookOrder, 106 DiningTable, 107
    /// Member, 108 OperationLog, 109 OrderDishErrorCode, 110 PaymentService, 111 PrinterKitService,
    /// 112 PrinterPosService, 113 PrintService, 114 ReportService, 115 TransactionService, 116
    /// UpdateService and 117 JXC. The last four digits count up within the area. Each constant's
    /// name ends with its own value, so a changed value must also be renamed or the two will
    /// disagree. These are const strings, so their values are compiled into every caller, and
    /// callers must be rebuilt after a value changes. Compare codes with string equality. Several
    /// codes share the same message text, so only the code tells those cases apart.
    /// </summary>
    public class  ErrorCodes
    {
        /// <summary>
        /// Codes 1010001 to 1010010. Add new account codes after 1010010 so that none is reused.
        /// </summary>
        public class Account{
       
            /// <summary>
            /// 员工帐户不存在
            /// </summary>
            public const string ACCOUNT_1010001 = "1010001";
            /// <summary>
            /// 无效的账户
            /// </summary>
            public const string ACCOUNT_1010002 = "1010002";
            /// <summary>
            /// 1010003
            /// </summary>
            public const string ACCOUNT_1010003 = "1010003";
            /// <summary>
            /// 拒绝登录
            /// </summary>
            public const string ACCOUNT_1010004 = "1010004";
            /// <summary>
            /// 密码错误
            /// </summary>
            public const string ACCOUNT_1010005 = "1010005";
            /// <summary>
            /// 保存员工失败
            /// </summary>
            public const string ACCOUNT_1010006 = "1010006";
            /// <summary>
            /// 帐户已被禁用
            /// </summary>
            public const string ACCOUNT_1010007 = "1010007";
            /// <summary>
            /// 该手机号重复
            /// </summary>
            public const string ACCOUNT_1010008 = "1010008";
            /// <summary>
            /// 更新账套信息失败
            /// </summary>
            public const string ACCOUNT_1010009 = "1010009";
            /// <summary>
            /// 注册失败
            /// </summary>
            public const string ACCOUNT_1010010 = "1010010";
        }

       

        /// <summary>
        /// 基础信息
        /// </summary>
        public class BasicData
        {
            /// <summary>
            /// 保存区域失败
            /// </summary>
            public const string BasicData_1030001 = "1030001";
            /// <summary>
            /// 获取打印机失败
            /// </summary>
            public const string BasicData_1030002 = "1030002";
            /// <summary>
            /// 保存打印点失败
            /// </summary>
            public const string BasicData_1030003 = "1030003";
            /// <summary>
            /// 保存菜品出品部门关系失败
            /// </summary>
            public const string BasicData_1030004 = "1030004";
            /// <summary>
            /// 保存楼层类型失败
            /// </summary>
            public const string BasicData_1030005 = "1030005";
            /// <summary>
            /// 保存楼层失败
            /// </summary>
            public const string BasicData_1030006 = "1030006";
            /// <summary>
            /// 保存组织结构
            /// </summary>
            public const string BasicData_1030007 = "1030007";
            /// <summary>
            /// 保存打印点菜品
            /// </summary>
            public const string BasicData_1030008 = "1030008";
            /// <summary>
            /// 保存餐厅失败
            /// </summary>
            public const string BasicData_1030009 = "1030009";
            /// <summary>
            /// 服务器时间获取失败
            /// </summary>
            public const string BasicData_1030010 = "1030010";
            /// <summary>
            /// 保存操作日志失败
            /// </summary>
            public const string BasicData_1030011 = "1030011";
            /// <summary>
            /// 获取操作日志失败
            /// </summary>
            public const string BasicData_1030012 = "1030012";
            /// <summary>
            /// 保存角色失败
            /// </summary>
            public const string BasicData_1030013 = "1030013";
            /// <summary>
            /// 保存操作点失败
            /// </summary>
            public const string BasicData_1030014 = "1030014";
            /// <summary>
            /// 保存团队成员失败
            /// </summary>
            public const string BasicData_1030015 = "1030015";
            /// <summary>
            /// 保存打印机失败
            /// </summary>
            public const string BasicData_1030016 = "1030016";
            /// <summary>
            /// 保存公司失败
            /// </summary>
            public const string BasicData_1030017 = "1030017";
            /// <summary>
            /// 保存场景类型失败
            /// </summary>
            public const string BasicData_1030018 = "1030018";
            /// <summary>
            /// 获取点菜失败
            /// </summary>
            public const string BasicData_1030019 = "1030019";
            /// <summary>
            /// 获取楼层失败
            /// </summary>
            public const string BasicData_1030020 = "1030020";
            /// <summary>
            /// 获取配置设置失败
            /// </summary>
            public const string BasicData_1030021 = "1030021";
            /// <summary>
            /// 获取餐厅失败
            /// </summary>
            public const string BasicData_1030022 = "1030022";
            /// <summary>
            /// 获取菜品出品部门关系失败
            /// </summary>
            public const string BasicData_1030023 = "1030023";
            /// <summary>
            /// 获取区域失败
            /// </summary>
            public const string BasicData_1030024 = "1030024";
            /// <summary>
            /// 获取部门打印机失败
            /// </summary>
            public const string BasicData_1030025 = "1030025";
            /// <summary>
            /// 获取角色失败
            /// </summary>
            public const string BasicData_1030026 = "1030026";
            /// <summary>
            /// 获取语言失败
            /// </summary>
            public const string BasicData_1030027 = "1030027";
            /// <summary>
            /// 获取班次失败
            /// </summary>
            public const string BasicData_1030028 = "1030028";
            /// <summary>
            /// Its value is 1030130, not the next one in sequence. Its place between 1030028 and
            /// 1030029 has no effect on the value.
            /// </summary>
            public const string BasicData_1030130 = "1030130";
            /// <summary>
            /// 获取菜单失败
            /// </summary>
            public const string BasicData_1030029 = "1030029";
            /// <summary>
            /// 获取公司失败
            /// </summary>
            public const string BasicData_1030030 = "1030030";
            /// <summary>
            /// 获取场景类型失败
            /// </summary>
            public const string BasicData_1030031 = "1030031";
            /// <summary>
            /// 保存门店打印机关系失败
            /// </summary>
            public const string BasicData_1030032 = "1030032";
            /// <summary>
            /// 获取桌子失败
            /// </summary>
            public const string BasicData_1030033 = "1030033";
            /// <summary>
            /// 获取打印点失败
            /// </summary>
            public const string BasicData_1030034 = "1030034";
            /// <summary>
            /// 操作点不存在
            /// </summary>
            public const string BasicData_1030035 = "1030035";
            /// <summary>
            /// 保存群信息失败
            /// </summary>
            public const string BasicData_1030036 = "1030036";
            /// <summary>
            /// 获取群列表
            /// </summary>
            public const string BasicData_1030037 = "1030037";
            /// <summary>
            /// 群员手机号不存在
            /// </summary>
            public const string BasicData_1030038 = "1030038";
            /// <summary>
            /// 群内没有会员
            /// </summary>
            public const string BasicData_1030039 = "1030039";
            /// <summary>
            /// 获取门店账户失败
            /// </summary>
            public const string BasicData_1030040 = "1030040";
            /// <summary>
            /// 解绑门店账户失败
            /// </summary>
            public const string BasicData_1030041 = "1030041";
            /// <summary>
            /// 车牌号格式错误
            /// </summary>
            public const string BasicData_1030042 = "1030042";
            /// <summary>
            /// 群内存在重复的手机号
            /// </summary>
            public const string BasicData_1030043 = "1030043";
            /// <summary>
            /// 解析餐厅二维码异常
            /// </summary>
            public const string BasicData_1030044 = "1030044";
            /// <summary>
            /// 保存菜品类型属性关系失败
            /// </summary>
            public const string BasicData_1030045 = "1030045";
            /// <summary>
            /// 菜品类型属性不存在
            /// </summary>
            public const string BasicData_1030046 = "1030046";
            /// <summary>
            /// 删除菜品类型属性关系失败
            /// </summary>
            public const string BasicData_1030047 = "1030047";
            /// <summary>
            /// 保存餐厅耗材订单信息失败
            /// </summary>
            public const string BasicData_1030048 = "1030048";
            /// <summary>
            /// 保存餐厅耗材订单日志失败
            /// </summary>
            public const string BasicData_1030049 = "1030049";
            /// <summary>
            /// 获取餐厅耗材订单列表失败
            /// </summary>
            public const string BasicData_1030050 = "1030050";
            /// <summary>
            /// 保存耗材信息失败
            /// </summary>
            public const string BasicData_1030051 = "1030051";
            /// <summary>
            /// 餐厅耗材订单不存在
            /// </summary>
            public const string BasicData_1030052 = "1030052";
            /// <summary>
            /// 审核餐厅耗材订单失败
            /// </summary>
            public const string BasicData_1030053 = "1030053";
            /// <summary>
            /// 保存用户意见设置失败
            /// </summary>
            public const string BasicData_1030054 = "1030054";
            /// <summary>
            /// 用户意见描述不能为空
            /// </summary>
            public const string BasicData_1030055 = "1030055";
            /// <summary>
            /// 用户意见设置顺序号不能为空
            /// </summary>
            public const string BasicData_1030056 = "1030056";
            /// <summary>
            /// 用户意见获取失败
            /// </summary>
            public const string BasicData_1030057 = "1030057";
            /// <summary>
            /// 用户意见描述已经存在
            /// </summary>
            public const string BasicData_1030058 = "1030058";
            /// <summary>
            /// 门店WiFi信息获取失败
            /// </summary>
            public const string BasicData_1030059 = "1030059";
            /// <summary>
            /// 保存门店WiFi信息失败
            /// </summary>
            public const string BasicData_1030060 = "1030060";
            /// <summary>
            /// It keeps its number in the 10300xx series even though it has no description.
            /// </summary>
            public const string BasicData_1030061 = "1030061";
            /// <summary>
            /// 获取套餐餐标列表失败
            /// </summary>
            public const string BasicData_1030062 = "1030062";
            /// <summary>
            /// 套餐餐标不存在
            /// </summary>
            public const string BasicData_1030063 = "1030063";
            /// <summary>
            /// 套餐餐标保存失败
            /// </summary>
            public const string BasicData_1030064 = "1030064";
            /// <summary>
            /// 餐标名称已经存在
            /// </summary>
            public const string BasicData_1030065 = "1030065";
            /// <summary>
            /// 餐标名称不能为空
            /// </summary>
            public const string BasicData_1030066 = "1030066";
            /// <summary>
            /// 保存门店公务卡信息失败
            /// </summary>
            public const string BasicData_1030067 = "1030067";
            /// <summary>
            /// 获取门店公务卡信息失败
            /// </summary>
            public const string BasicData_1030068 = "1030068";
            /// <summary>
            /// 门店公务卡已经存在
            /// </summary>
            public const string BasicData_1030069 = "1030069";
            /// <summary>
            /// 门店签名信息保存失败
            /// </summary>
            public const string BasicData_1030070 = "1030070";
            /// <summary>
            /// 保存成功
            /// </summary>
            public const string BasicData_1030071 = "1030071";
        }

       

        /// <summary>
        /// 预定单
        /// </summary>
        public class BookOrder
        {
            /// <summary>
            /// 获取预定信息失败
            /// </summary>
            public const string BOOK_ORDER_1040001 = "1040001";
            /// <summary>
            /// 预定信息不存在
            /// </summary>
            public const string BOOK_ORDER_1040002 = "1040002";
            /// <summary>
            /// 无效的预定操作
            /// </summary>
            public const string BOOK_ORDER_1040003 = "1040003";
            /// <summary>
            /// 保存预定信息失败
            /// </summary>
            public const string BOOK_ORDER_1040004 = "1040004";
            /// <summary>
            /// 更新台桌预定状态失败
            /// </summary>
            public const string BOOK_ORDER_1040005 = "1040005";
            /// <summary>
            /// 获取预定台桌列表失败
            /// </summary>
            public const string BOOK_ORDER_1040006 = "1040006";
            /// <summary>
            /// 保存预定状态日志失败
            /// </summary>
            public const string BOOK_ORDER_1040007 = "1040007";
            /// <summary>
            /// 当前预定状态发生了改变，请退出重试
            /// </summary>
            public const string BOOK_ORDER_1040008 = "1040008";
            /// <summary>
            /// 台位预定时间已被预定，请重新选择
            /// </summary>
            public const string BOOK_ORDER_1040009 = "1040009";
            /// <summary>
            /// 台桌已经被签台，请重新选择台位 
            /// </summary>
            public const string BOOK_ORDER_1040010 = "1040010";
            /// <summary>
            /// 记录电话号码日志失败
            /// </summary>
            public const string BOOK_ORDER_1040011 = "1040011";
            /// <summary>
            /// 获取联系人列表失败
            /// </summary>
            public const string BOOK_ORDER_1040012 = "1040012";
            /// <summary>
            /// 保存联系人信息失败
            /// </summary>
            public const string BOOK_ORDER_1040013 = "1040013";
            /// <summary>
            /// 获取连续台桌失败
            /// </summary>
            public const string BOOK_ORDER_1040014 = "1040014";
            /// <summary>
            /// 台桌容纳人数不能小于宝宝数
            /// </summary>
            public const string BOOK_ORDER_1040015 = "1040015";
            /// <summary>
            /// 未获取连续台位
            /// </summary>
            public const string BOOK_ORDER_1040016 = "1040016";
            /// <summary>
            /// 桌子状态已经改变，请重新选择台桌
            /// </summary>
            public const string BOOK_ORDER_1040018 = "1040018";
            /// <summary>
            /// 预定成功，台桌占用失败
            /// </summary>
            public const string BOOK_ORDER_1040019 = "1040019";
            /// <summary>
            /// 台桌状态已经改变，请重新选择台桌
            /// </summary>
            public const string BOOK_ORDER_1040020 = "1040020";
            /// <summary>
            /// 预约时间:{0},联系人:{1},手机号:{2},请准时到达.[餐厅系统]
            /// </summary>
            public const string BOOK_ORDER_1040023 = "1040023";
            /// <summary>
            /// 尊敬的顾客，你于{0}对位。订位位数 :{1}，手机号:{2}。请准时到达.[餐厅系统]
            /// </summary>
            public const string BOOK_ORDER_1040024 = "1040024";
            /// <summary>
            /// {0}，你于{1}对位。订位位数 :{2}，手机号:{3}。请准时到达.[餐厅系统]
            /// </summary>
            public const string BOOK_ORDER_1040025 = "1040025";
            /// <summary>
            /// 桌台不存在
            /// </summary>
            public const string BOOK_ORDER_1040030 = "1040030";
            /// <summary>
            /// 台桌状态已经改变，请退出重试
            /// </summary>
            public const string BOOK_ORDER_1040031 = "1040031";
            /// <summary>
            /// 预定时间已经改变，请退出重试
            /// </summary>
            public const string BOOK_ORDER_1040032 = "1040032";
            /// <summary>
            /// 预定时间已经被预定，请重新选择
            /// </summary>
            public const string BOOK_ORDER_1040033 = "1040033";
            /// <summary>
            /// 台桌状态已经改变，请重新选择台桌
            /// </summary>
            public const string BOOK_ORDER_1040034 = "1040034";
            /// <summary>
            /// 台桌不存在，请退出重选台桌
            /// </summary>
            public const string BOOK_ORDER_1040035 = "1040035";
            /// <summary>
            /// 订位时已失约
            /// </summary>
            public const string BOOK_ORDER_1040036 = "1040036";
            /// <summary> 
            /// 预订时间内其他订单拼台桌/锁台桌,当前订单预定用餐时间内无法打印
            /// </summary>
            public const string BOOK_ORDER_1040037 = "1040037";
            /// <summary> 
            /// 保存同行人数信息失败
            /// </summary>
            public const string BOOK_ORDER_1040038 = "1040038";
            /// <summary> 
            /// 删除同行人数信息失败
            /// </summary>
            public const string BOOK_ORDER_1040039 = "1040039";
            /// <summary> 
            /// 订单合并时定金优先，但定金被终止，请重新选择阶梯定金
            /// </summary>
            public const string BOOK_ORDER_1040040 = "1040040";
            /// <summary>
            /// 用餐时间存在交叉，无法合并操作，请修改用餐时间
            /// </summary>
            public const string BOOK_ORDER_1040041 = "1040041";
        }

        /// <summary>
        /// CRMAPI
        /// </summary>
        public class CRMAPI
        {
           
        }
        /// <summary>
        /// 桌台
        /// </summary>
        public class DiningTable
        {
            /// <summary>
            /// 无效的桌台
            /// </summary>
            public const string DINING_TABLE_1060001 ="1060001";
            /// <summary>
            /// 台桌清台失败
            /// </summary>
            public const string DINING_TABLE_1060002 ="1060002";
            /// <summary>
            /// 台桌修改失败
            /// </summary>
            public const string DINING_TABLE_1060003 ="1060003";
            /// <summary>
            /// 台桌类型修改失败
            /// </summary>
            public const string DINING_TABLE_1060004 ="1060004";
            /// <summary>
            /// 台桌合并失败
            /// </summary>
            public const string DINING_TABLE_1060005 ="1060005";
            /// <summary>
            /// 台桌接台失败
            /// </summary>
            public const string DINING_TABLE_1060006 ="1060006";
            /// <summary>
            /// 台桌转台失败
            /// </summary>
            public const string DINING_TABLE_1060007 ="1060007";
            /// <summary>
            /// 台桌调台失败
            /// </summary>
            public const string DINING_TABLE_1060008 ="1060008";
            /// <summary>
            /// 台桌拆台失败
            /// </summary>
            public const string DINING_TABLE_1060009 ="1060009";
            /// <summary>
            /// 台桌锁台失败
            /// </summary>
            public const string DINING_TABLE_1060010 ="1060010";
            /// <summary>
            /// 台桌解锁失败
            /// </summary>
            public const string DINING_TABLE_1060011 ="1060011";
            /// <summary>
            /// 保存台桌属性失败
            /// </summary>
            public const string DINING_TABLE_1060012 ="1060012";
            /// <summary>
            /// 记录桌台属性日志错误
            /// </summary>
            public const string DINING_TABLE_1060013 ="1060013";
            /// <summary>
            /// 获取台桌属性日志失败
            /// </summary>
            public const string DINING_TABLE_1060014 ="1060014";
            /// <summary>
            /// 更改桌台状态失败
            /// </summary>
            public const string DINING_TABLE_1060015 ="1060015";
            /// <summary>
            /// 间台失败
            /// </summary>
            public const string DINING_TABLE_1060016 ="1060016";
            /// <summary>
            /// 更改台位信息失败
            /// </summary>
            public const string DINING_TABLE_1060017 ="1060017";
            ///<summary>
            /// 间台失败
            /// </summary>
            public const string DINING_TABLE_1060018 ="1060018";
            ///<summary>
            /// 取消临时台桌失败
            /// </summary>
            public const string DINING_TABLE_1060019 ="1060019";
            ///<summary>
            /// 取消临时台桌，订单已清台
            /// </summary>
            public const string DINING_TABLE_1060020 ="1060020";
            /// <summary>
            /// 无效的标签
            /// </summary>
            public const string DINING_TABLE_1060021 = "1060021";

            /// <summary>
            /// 属性记录失败
            /// </summary>
            public const string DINING_TABLE_1060022 = "1060022";
            /// <summary>
            /// 属性记录失败
            /// </summary>
            public const string DINING_TABLE_1060023 = "1060023";
            ///<summary>
            /// 属性记录失败
            /// </summary>
            public const string DINING_TABLE_1060024 = "1060024";
           
        }
       
        /// <summary>
        /// The 117 prefix puts these codes in their own area, even though the class is declared
        /// between DiningTable and Member. Declaration order has no effect on the values.
        /// </summary>
        public class JXC
        {

            /// <summary>
            /// Codes 1170001 to 1170012 run in sequence with no description. Only the number
            /// identifies each one.
            /// </summary>
            public const string JXC_1170001 = "1170001";
            public const string JXC_1170002 = "1170002";
            public const string JXC_1170003 = "1170003";
            public const string JXC_1170004 = "1170004";
            public const string JXC_1170005 = "1170005";
            public const string JXC_1170006 = "1170006";
            public const string JXC_1170007 = "1170007";
            public const string JXC_1170008 = "1170008";
            public const string JXC_1170009 = "1170009";
            public const string JXC_1170010 = "1170010";
            public const string JXC_1170011 = "1170011";
            public const string JXC_1170012 = "1170012";
        }
        /// <summary>
        /// 会员
        /// </summary>
        public class Member
        {
             

            /// <summary>
            /// 会员卡不存在
            /// </summary>
            public const string MEMBER_1070001 = "1070001";
            /// <summary>
            /// 密码错误
            /// </summary>
            public const string MEMBER_1070002 = "1070002";
            /// <summary>
            /// 卡密码记录加载失败
            /// </summary>
            public const string MEMBER_1070003 = "1070003";
            /// <summary>
            /// 查询会员卡资料失败
            /// </summary>
            public const string MEMBER_1070004 = "1070004";
            /// <summary>
            /// 已挂失
            /// </summary>
            public const string MEMBER_1070005 = "1070005";
            /// <summary>
            /// 罚金不归零
            /// </summary>
            public const string MEMBER_1070006 = "1070006";
            /// <summary>
            /// 会员续费失败
            /// </summary>
            public const string MEMBER_1070007 = "1070007";
            /// <summary>
            /// 会员卡免收初始费
            /// </summary>
            public const string MEMBER_1070008 = "1070008";
            /// <summary>
            /// 保存会员信息失败
            /// </summary>
            public const string MEMBER_1070009 = "1070009";
            /// <summary>
            /// 保存会员卡信息失败
            /// </summary>
            public const string MEMBER_1070010 = "1070010";
            /// <summary>
            /// 查询会员级别表资料失败
            /// </summary>
            public const string MEMBER_1070011 = "1070011";
            /// <summary>
            /// 会员卡开卡失败
            /// </summary>
            public const string MEMBER_1070012 = "1070012";
            /// <summary>
            /// 卡类型折扣加载失败
            /// </summary>
            public const string MEMBER_1070013 = "1070013";
            /// <summary>
            /// 保存挂失记录失败
            /// </summary>
            public const string MEMBER_1070014 = "1070014";
            /// <summary>
            /// 会员退卡失败
            /// </summary>
            public const string MEMBER_1070015 = "1070015";
            /// <summary>
            /// 保存罚金记录失败
            /// </summary>
            public const string MEMBER_1070016 = "1070016";
            /// <summary>
            /// 保存赠费记录失败
            /// </summary>
            public const string MEMBER_1070017 = "1070017";
            /// <summary>
            /// 会员卡赠费失败
            /// </summary>
            public const string MEMBER_1070018 = "1070018";
            /// <summary>
            /// 会员卡充值失败
            /// </summary>
            public const string MEMBER_1070019 = "1070019";
            /// <summary>
            /// 会员软删除失败
            /// </summary>
            public const string MEMBER_1070020 = "1070020";
            /// <summary>
            /// 会员查询失败
            /// </summary>
            public const string MEMBER_1070021 = "1070021";
            /// <summary>
            /// 会员卡余额不足
            /// </summary>
            public const string MEMBER_1070022 = "1070022";
            /// <summary>
            /// 会员卡折扣类型有误
            /// </summary>
            public const string MEMBER_1070023 = "1070023";
            /// <summary>
            /// 会员卡免收初始费
            /// </summary>
            public const string MEMBER_1070024 = "1070024";
            /// <summary>
            /// 会员卡挂失失败
            /// </summary>
            public const string MEMBER_1070025 = "1070025";
            /// <summary>
            /// 会员退卡失败
            /// </summary>
            public const string MEMBER_1070026 = "1070026";
            /// <summary>
            /// 会员支付方式获取失败
            /// </summary>
            public const string MEMBER_1070028 = "1070028";
            /// <summary>
            /// 会员消费保存失败
            /// </summary>
            public const string MEMBER_1070029 = "1070029";
            /// <summary>
            /// 消费折扣异常
            /// </summary>
            public const string MEMBER_1070030 = "1070030";
            /// <summary>
            /// 保存会员消费及支付记录失败
            /// </summary>
            public const string MEMBER_1070031 = "1070031";
            /// <summary>
            /// 保存会员支付方式失败
            /// </summary>
            public const string MEMBER_1070032 = "1070032";
            /// <summary>
            /// 保存会员卡类型失败
            /// </summary>
            public const string MEMBER_1070033 = "1070033";
            /// <summary>
            /// 会员卡查询失败
            /// </summary>
            public const string MEMBER_1070034 = "1070034";
        }
        /// <summary>
        /// 操作日志
        /// </summary>
        public class OperationLog
        {
            /// <summary>
            /// 退出登录失败
            /// </summary>
            public const string OPERATION_LOG_1080001 = "1080001";
        }
        /// <summary>
        /// 点菜
        /// </summary>
        public class OrderDishErrorCode
        {
            /// <summary>
            /// 点菜转位失败
            /// </summary>
            public const string ORDER_DISH_1090001 = "1090001";
            /// <summary>
            /// 修改菜品赠送数量失败
            /// </summary>
            public const string ORDER_DISH_1090002 = "1090002";
            /// <summary>
            /// 记录菜品赠送日志失败
            /// </summary>
            public const string ORDER_DISH_1090003 = "1090003";
            /// <summary>
            /// 获取菜品赠送记录失败
            /// </summary>
            public const string ORDER_DISH_1090004 = "1090004";
            /// <summary>
            /// 保存菜品赠送信息失败
            /// </summary>
            public const string ORDER_DISH_1090005 = "1090005";
 
            /// <summary>
            /// 记录点菜日志失败
            /// </summary>
            public const string ORDER_DISH_1090006 = "1090006";
            /// <summary>
            /// "菜品转台失败
            /// </summary>
            public const string ORDER_DISH_1090007 = "1090007";
            /// <summary>
            /// 菜品操作无效
            /// </summary>
            public const string ORDER_DISH_1090008 = "1090008";
            /// <summary>
            /// 服务费收取失败
            /// </summary>
            public const string ORDER_DISH_1090009 = "1090009";
            /// <summary>
            /// 保存菜品桌台信息失败
            /// </summary>
            public const string ORDER_DISH_1090010 = "1090010";
            /// <summary>
            /// 移除订单菜品失败
            /// </summary>
            public const string ORDER_DISH_1090011 = "1090011";
            /// <summary>
            /// 获取菜品失败
            /// </summary>
            public const string ORDER_DISH_1090012 = "1090012";
            /// <summary>
            /// 保存菜品信息失败
            /// </summary>
            public const string ORDER_DISH_1090013 = "1090013";
            /// <summary>
            /// 催单操作失败
            /// </summary>
            public const string ORDER_DISH_1090014 = "1090014";
            /// <summary>
            /// 减菜操作失败
            /// </summary>
            public const string ORDER_DISH_1090015 = "1090015";
            /// <summary>
            /// 无效菜品数量
            /// </summary>
            public const string ORDER_DISH_1090016 = "1090016";
            /// <summary>
            /// 厨打失败
            /// </summary>
            public const string ORDER_DISH_1090017 = "1090017";
            /// <summary>
            /// 点菜单新增菜品失败
            /// </summary>
            public const string ORDER_DISH_1090018 = "1090018";
            /// <summary>
            /// 买单后不能修改退菜信息
            /// </summary>
            public const string ORDER_DISH_1090019 = "1090019";
            /// <summary>
            /// 一次服务费不能删除
            /// </summary>
            public const string ORDER_DISH_1090020 = "1090020";
            /// <summary>
            /// 订单不能为空
            /// </summary>
            public const string ORDER_DISH_1090021 = "1090021";
            /// <summary>
            /// 菜需求日志保存失败
            /// </summary>
            public const string ORDER_DISH_1090022 = "1090022";
            /// <summary>
            /// 菜需求保存参数为空
            /// </summary>
            public const string ORDER_DISH_1090023 = "1090023";
            /// <summary>
            /// These two codes carry the 109 prefix of the dish-ordering area.
            /// </summary>
            public const string ORDER_DISH_1090024 = "1090024";
            public const string ORDER_DISH_1090025 = "1090025";
        }
        /// <summary>
        /// 付款服务
        /// </summary>
        public class PaymentService
        {
            /// <summary>
            /// 更新台桌失败
            /// </summary>
            public const string PAYMENT_1100001 = "1100001";
            /// <summary>
            /// 更新台桌失败
            /// </summary>
            public const string PAYMENT_1100002 = "1100002";
            /// <summary>
            /// 订单结账失败
            /// </summary>
            public const string PAYMENT_1100003 = "1100003";
            /// <summary>
            /// 订单状态已经改变,请退出重试
            /// </summary>
            public const string PAYMENT_1100004 = "1100004";
            /// <summary>
            /// 保存支付记录失败
            /// </summary>
            public const string PAYMENT_1100005 = "1100005";
            /// <summary>
            /// 保存优惠券使用记录失败
            /// </summary>
            public const string PAYMENT_1100006 = "1100006";
            /// <summary>
            /// 保存折扣优惠记录失败
            /// </summary>
            public const string PAYMENT_1100007 = "1100007";
            /// <summary>
            /// 保存订单账单失败
            /// </summary>
            public const string PAYMENT_1100008 = "1100008";
            /// <summary>
            /// 保存订单交易记录失败
            /// </summary>
            public const string PAYMENT_1100009 = "1100009";
            /// <summary>
            /// 无效的付款订单类型
            /// </summary>
            public const string PAYMENT_1100010 = "1100010";
            /// <summary>
            /// 无效的台桌
            /// </summary>
            public const string PAYMENT_1100011 = "1100011";
            /// <summary>
            /// 中间结账失败
            /// </summary>
            public const string PAYMENT_1100012 = "1100012";
            /// <summary>
            /// 订单结账失败，订单状态已经改变
            /// </summary>
            public const string PAYMENT_1100013 = "1100013";
            /// <summary>
            /// 保存赠送赠额交易记录失败
            /// </summary>
            public const string PAYMENT_1100014 = "1100014";
            /// <summary>
            /// 临时台桌整单买单修改订单台桌失败
            /// </summary>
            public const string PAYMENT_1100015 = "1100015";

            /// <summary>
            /// 结账异常
            /// </summary>
            public const string PAYMENT_1100016 = "1100016";

            /// <summary>
            /// 已经存在相同的结账支付方式
            /// </summary>
            public const string PAYMENT_1100017 = "1100017";

        }
        /// <summary>
        /// 本地打印机服务
        /// </summary>
        public class PrinterKitService
        {
            /// <summary>
            /// 加载打印机列表失败
            /// </summary>
            public const string PRINTERKIT_1110001 = "1110001";
        }
        /// <summary>
        /// 小票打印服务
        /// </summary>
        public class PrinterPosService
        {
            /// <summary>
            /// 加载打印机列表失败
            /// </summary>
            public const string PRINTERPOS_1120001 = "1120001";
            /// <summary>
            /// 打印模板不存在
            /// </summary>
            public const string PRINTERPOS_1120002 = "1120002";
        }
        /// <summary>
        /// 打印服务
        /// </summary>
        public class PrintService
        {
            /// <summary>
            /// 添加订单打印请求失败
            /// </summary>
            public const string PRINT_1130001 = "1130001";
            /// <summary>
            /// 获取订单打印内容失败
            /// </summary>
            public const string PRINT_1130002 = "1130002";
            /// <summary>
            /// 暂不支持的打印类型
            /// </summary>
            public const string PRINT_1130003 = "1130003";
            /// <summary>
            /// 打印BOS单失败
            /// </summary>
            public const string PRINT_1130004 = "1130004";
            /// <summary>
            /// 打印MCB单失败
            /// </summary>
            public const string PRINT_1130005 = "1130005";
            /// <summary>
            /// 打印MCB退菜单失败
            /// </summary>
            public const string PRINT_1130006 = "1130006";
            /// <summary>
            /// 打印MCB减菜单失败
            /// </summary>
            public const string PRINT_1130007 = "1130007";
            /// <summary>
            /// 打印桌签单失败
            /// </summary>
            public const string PRINT_1130008 = "1130008";
            /// <summary>
            /// 打印点菜单失败
            /// </summary>
            public const string PRINT_1130009 = "1130009";
            /// <summary>
            /// 打印分菜单失败
            /// </summary>
            public const string PRINT_1130010 = "1130010";
            /// <summary>
            /// 打印麻辣烫单失败
            /// </summary>
            public const string PRINT_1130011 = "1130011";
            /// <summary>
            /// 打印打折单失败
            /// </summary>
            public const string PRINT_1130012 = "1130012";
            /// <summary>
            /// 打印赠送单失败
            /// </summary>
            public const string PRINT_1130013 = "1130013";
            /// <summary>
            /// 打印留底单失败
            /// </summary>
            public const string PRINT_1130014 = "1130014";
            /// <summary>
            /// 打印转台标识单
            /// </summary>
            public const string PRINT_1130015 = "1130015";
            /// <summary>
            /// 打印菜品厨打配置单
            /// </summary>
            public const string PRINT_1130016 = "1130016";
            /// <summary>
            /// 打印退菜通知单
            /// </summary>
            public const string PRINT_1130017 = "1130017";
            /// <summary>
            /// 打印退菜凭证单
            /// </summary>
            public const string PRINT_1130018 = "1130018";
            /// <summary>
            /// 打品项打印配置单
            /// </summary>
            public const string PRINT_1130019 = "1130019";
            /// <summary>
            /// 打印公务卡单据
            /// </summary>
            public const string PRINT_1130020 = "1130020";
            /// <summary>
            /// 打印菜品厨打单
            /// </summary>
            public const string PRINT_1130021 = "1130021";
            /// <summary>
            /// 打印菜品延迟厨打单
            /// </summary>
            public const string PRINT_1130022 = "1130022";
            /// <summary>
            /// 打印原单补打单
            /// </summary>
            public const string PRINT_1130023 = "1130023";
            /// <summary>
            /// 打印堂食预览单
            /// </summary>
            public const string PRINT_1130024 = "1130024";
            /// <summary>
            /// 打印退菜单
            /// </summary>
            public const string PRINT_1130025 = "1130025";
            /// <summary>
            /// 打印消防报警
            /// </summary>
            public const string PRINT_1130026 = "1130026";
            /// <summary>
            /// 台桌不能空
            /// </summary>
            public const string PRINT_1130027 = "1130027";
            /// <summary>
            /// 台桌未上柜或不存在
            /// </summary>
            public const string PRINT_1130028 = "1130028";
            /// <summary>
            /// 打印预定请求失败
            /// </summary>
            public const string PRINT_1130029 = "1130029";
            /// <summary>
            /// 打印预定通知单失败 
            /// </summary>
            public const string PRINT_1130030 = "1130030";
            /// <summary>
            /// 打印营业收入单失败
            /// </summary>
            public const string PRINT_1130031 = "1130031";
            /// <summary>
            ///  打印退菜失败
            /// </summary>
            public const string PRINT_1130032 = "1130032";
            /// <summary>
            ///  打印传菜单
            /// </summary>
            public const string PRINT_1130033 = "1130033";
            /// <summary>
            ///  打印厨房冲减单
            /// </summary>
            public const string PRINT_1130034 = "1130034";
            /// <summary>
            /// Three codes in sequence with no description, kept within the 113 printing range.
            /// </summary>
            public const string PRINT_1130035 = "1130035";
            public const string PRINT_1130036 = "1130036";
            public const string PRINT_1130037 = "1130037";
            /// <summary>
            /// 无效的打印机
            /// </summary>
            public const string PRINT_1130038 = "1130038";
            /// <summary>
            ///  打印叫号小票失败
            /// </summary>
            public const string PRINT_1130039 = "1130039";
            /// <summary>
            ///  保存打印记录日志失败
            /// </summary>
            public const string PRINT_1130040 = "1130040";
        }
        /// <summary>
        /// 报表服务
        /// </summary>
        public class ReportService
        {
            /// <summary>
            /// 保存交接班失败
            /// </summary>
            public const string REPORT_1140001 ="1140001";
            /// <summary>
            /// 查询交接班记录失败
            /// </summary>
            public const string REPORT_1140002 ="1140002";
            /// <summary>
            /// 查询营业收入统计报表失败
            /// </summary>
            public const string REPORT_1140003 ="1140003";
            /// <summary>
            /// 查询交班记录失败
            /// </summary>
            public const string REPORT_1140004 ="1140004";
           
        }
        /// <summary>
        /// The 115 prefix marks transaction and checkout errors.
        /// </summary>
        public class TransactionService
        {
            /// <summary>
            /// 中台结账失败 获取当前价格失败
            /// </summary>
            public const string TRANSACTION_1150001 ="1150001";
            /// <summary>
            /// 提交菜品事务错误
            /// </summary>
            public const string TRANSACTION_1150002 ="1150002";
            /// <summary>
            /// 无效的参数
            /// </summary>
            public const string TRANSACTION_1150003 ="1150003";
            /// <summary>
            /// 无效的订单
            /// </summary>
            public const string TRANSACTION_1150004 ="1150004";
            /// <summary>
            /// 一次服务费保存失败
            /// </summary>
            public const string TRANSACTION_1150005 ="1150005";
            /// <summary>
            /// 加蜂最低消费保存失败
            /// </summary>
            public const string TRANSACTION_1150006 ="1150006";
            /// <summary>
            /// 中台结账失败 订单结账失败
            /// </summary>
            public const string TRANSACTION_1150007 ="1150007";
            /// <summary>
            /// 中台结账提交优惠失败
            /// </summary>
            public const string TRANSACTION_1150008 ="1150008";
            /// <summary>
            /// 解析礼品卡兑换码异常
            /// </summary>
            public const string TRANSACTION_1150009 ="1150009";
            /// <summary>
            /// 结账结算优惠时，菜品优惠为null
            /// </summary>
            public const string TRANSACTION_1150010 ="1150010";
            /// <summary>
            /// 结账提交优惠时,菜品优惠与整单优惠数目不匹配
            /// </summary>
            public const string TRANSACTION_1150011 ="1150011";
        }
        /// <summary>
        /// 更新服务
        /// </summary>
        public class UpdateService
        {
            /// <summary>
            /// 数据库更新
            /// </summary>
            public const string UPDATE_1160001 ="1160001";
        }
    }
}
