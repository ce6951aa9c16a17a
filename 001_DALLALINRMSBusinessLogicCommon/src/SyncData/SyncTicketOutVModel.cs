using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// 同步的出品票据view model类
    /// </summary>
    public class SyncTicketOutVModel
    {
        /// <summary>
        /// 票据主表集合
        /// </summary>
        public List<SyncTicketOutDataModel> Masters { get; set; }
        
        /// <summary>
        /// 票据明细表集合
        /// </summary>
        public List<SyncTicketOutDetailDataModel> Details { get; set; }
        
        /// <summary>
        /// 票据外卖明细表集合
        /// </summary>
        public List<SyncTicketOutDetailTakeoutDataModel> TakeoutDetails { get; set; }
    }

    /// <summary>
    /// 同步的出品票据主实体类
    /// </summary>
    public class SyncTicketOutDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 出品票据ID
        /// </summary>
        public long TicketOutId { get; set; }
        
        /// <summary>
        /// 出品票据名称
        /// </summary>
        public string TicketOutName { get; set; }
        
        /// <summary>
        /// 出品单类型(1:厨打票 2:标签打印票)
        /// </summary>
        public int TicketOutType { get; set; }
        
        /// <summary>
        /// 订单类型列表
        /// </summary>
        public string OrderTypeList { get; set; }
        
        /// <summary>
        /// 点单来源
        /// </summary>
        public string OrderSourceList { get; set; }
        
        /// <summary>
        /// 菜品排序方式
        /// </summary>
        public int DishSortType { get; set; }
        
        /// <summary>
        /// 菜品是否合并显示
        /// </summary>
        public int DishMerge { get; set; }
        
        /// <summary>
        /// 是否关联终端
        /// </summary>
        public int RelatedTerminal { get; set; }
        
        /// <summary>
        /// 是否关联餐桌
        /// </summary>
        public int RelatedDiningTable { get; set; }
        
        /// <summary>
        /// 菜品和档口映射方式
        /// </summary>
        public int DishMappingType { get; set; }
        
        /// <summary>
        /// 是否打印菜品别名
        /// </summary>
        public int IsPrintDishAlias { get; set; }
        
        /// <summary>
        /// 是否打印沽清菜品
        /// </summary>
        public int IsPrintNetDish { get; set; }
        
        /// <summary>
        /// 关联票据集合
        /// </summary>
        public string RelatedTicketListJson { get; set; }
        
        /// <summary>
        /// 创建来源
        /// </summary>
        public int CreatedSource { get; set; }
        
        /// <summary>
        /// 创建机构Id
        /// </summary>
        public long CreatedOrg { get; set; }
        
        /// <summary>
        /// 创建者Id
        /// </summary>
        public long CreatedBy { get; set; }
        
        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
        
        /// <summary>
        /// 修改者Id
        /// </summary>
        public long ModifiedBy { get; set; }
        
        /// <summary>
        /// 修改时间
        /// </summary>
        public System.DateTime ModifiedOn { get; set; }
        
        /// <summary>
        /// 状态码
        /// </summary>
        public int StatusCode { get; set; }
        
        /// <summary>
        /// 时间戳
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// 同步的出品票据明细实体类
    /// </summary>
    public class SyncTicketOutDetailDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        
        /// <summary>
        /// 出品票据ID
        /// </summary>
        public long TicketOutId { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 明细数据类型(1:楼层 2:终端机 3:点菜方式 4:库房)
        /// </summary>
        public int DataType { get; set; }
        
        /// <summary>
        /// 明细数据ID
        /// </summary>
        public long DataId { get; set; }
    }

    /// <summary>
    /// 同步的出品票据外卖明细实体类
    /// </summary>
    public class SyncTicketOutDetailTakeoutDataModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public long Id { get; set; }
        
        /// <summary>
        /// 出品票据ID
        /// </summary>
        public long TicketOutId { get; set; }
        
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId { get; set; }
        
        /// <summary>
        /// 明细数据类型(1:楼层 2:终端机 3:点菜方式 4:库房)
        /// </summary>
        public int DataType { get; set; }
        
        /// <summary>
        /// 明细数据ID
        /// </summary>
        public string DataId { get; set; }
    }
}
