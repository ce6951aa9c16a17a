/*
 * Maps one row of the dish table onto a serializable object whose properties are tied to columns
 * by TableMappingAttribute, with dish_id as the primary key, and which derives from Model so the
 * Evt.Framework data-access layer can load and save it. Most yes/no settings are int columns
 * rather than bool, so callers compare against 0 and 1, and a few such as IsDirect carry more than
 * two codes. Clone gives a field-by-field copy of the row, and CopyToDishModel turns the row into
 * the business-layer DishModel, carrying over only some of the columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Infrastructure.Util;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 菜品表映射
    /// </summary>
    [Serializable()]
    [TableMapping(TableName = "dish")]
    public class DishInfo : Model
    {   
        /// <summary>
        ///  dish_id:[primary,int(11),memo:菜品ID]
        /// </summary>		
		[TableMappingAttribute(FieldName = "dish_id", PrimaryKey = true)]
        public int DishId
        {
            // Primary key; as a plain int it reads 0 until assigned. The other tables in this
            // document hold this same id in their dish_id, main_dish_id and sub_dish_id columns.
            get;
            set;
        }		
        /// <summary>
        ///  dish_type_id:[int(11),memo:菜品所属分类]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_type_id")]
        public int DishTypeId
        {
            // Id of the dish category this dish is listed under; it is copied unchanged into
            // DishModel.DishTypeId.
            get;
            set;
        }
        /// <summary>
        ///  dish_name:[varchar(32),memo:菜品名称]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_name")]
        public string DishName
        {
            get;
            set;
        }
        /// <summary>
        ///  dish_name2:[varchar(32),memo:菜品别名]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_name2")]
        public string DishName2
        {
            // Second name kept next to DishName; both are varchar(32), so longer text does not fit
            // the column.
            get;
            set;
        }
        /// <summary>
        ///  package_category:[int(1),memo:套餐类型]
        /// </summary>		
        [TableMappingAttribute(FieldName = "package_category")]
        public int PackageCategory
        {
            // Package type code held as an int(1) column; CopyToDishModel passes it through as a
            // number with no check on its value.
            get;
            set;
        }

        /// <summary>
        /// 套餐金额分摊设置[int(1),memo:套餐金额分摊设置(0=均分，1=权重分摊，2=按子菜品售价)]
        /// </summary>
        [TableMappingAttribute(FieldName = "package_amount_apportionment_type")]
        public int PackageAmountApportionmentType
        {
            // Codes from the column memo: 0 splits a package's amount evenly, 1 splits it by
            // weight (the weights are DishAmountApportionmentRate on dish_package rows), and 2
            // splits it by each sub-dish's selling price. CopyToDishModel does not carry this
            // value.
            get; set;
        }

        /// <summary>
        ///  is_special:[int(1),memo:是否特色推荐]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_special")]
        public int IsSpecial
        {
            get;
            set;
        }		
        /// <summary>
        ///  dish_serial:[varchar(32),memo:菜品标识]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_serial")]
        public string DishSerial
        {
            get;
            set;
        }		
        /// <summary>
        ///  dish_spell:[varchar(64),memo:拼音缩写]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_spell")]
        public string DishSpell
        {
            // Pinyin abbreviation of the name, up to 64 characters, which is twice the width of
            // DishName.
            get;
            set;
        }		
        /// <summary>
        ///  dish_property:[int(1),memo:菜品属性]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_property")]
        public int DishProperty
        {
            // Stored as a plain int, but CopyToDishModel casts it to DishPropertyType, so the
            // values used here should match that enum's members.
            get;
            set;
        }		
        /// <summary>
        ///  is_random_price:[int(1),memo:是否时价菜]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_random_price")]
        public int IsRandomPrice
        {
            // Market-price flag as int(1): nonzero marks a dish whose price is set when it is
            // ordered.
            get;
            set;
        }
        /// <summary>
        ///  push_money_type:[int(1),memo:成交提成类型 0：无提成 1：固定金额]
        /// </summary>		
        [TableMappingAttribute(FieldName = "push_money_type")]
        public int PushMoneyType
        {
            // 0 means no sales commission and 1 means a fixed amount, which is then taken from
            // PushMoney.
            get;
            set;
        }
        /// <summary>
        ///  push_money:[double(8,2),memo:成交提成金额]
        /// </summary>		
        [TableMappingAttribute(FieldName = "push_money")]
        public decimal PushMoney
        {
            // The column is double(8,2) but the property is decimal; with two decimals, eight
            // digits cap the stored value at 999999.99.
            get;
            set;
        }		
        /// <summary>
        ///  is_confirm_weight:[int(1),memo:是否确认重量]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_confirm_weight")]
        public int IsConfirmWeight
        {
            // Flag for whether the weight must be confirmed when the dish is ordered; it is held
            // as an int.
            get;
            set;
        }		
        /// <summary>
        ///  shelf_life:[varchar(32),memo:保质期限，按月份数存储]
        /// </summary>		
        [TableMappingAttribute(FieldName = "shelf_life")]
        public string ShelfLife
        {
            // Shelf life as a count of months, but kept in a varchar, so callers parse it
            // themselves; for example "12" means twelve months.
            get;
            set;
        }		
        /// <summary>
        ///  created_by:[int(11),memo:创建人ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "created_by")]
        public int CreatedBy
        {
            // Id of the user who created the row; it is 0 when unset because the property is a
            // non-nullable int.
            get;
            set;
        }		
        /// <summary>
        ///  created_on:[timestamp,memo:创建时间,default:CURRENT_TIMESTAMP]
        /// </summary>		
        [TableMappingAttribute(FieldName = "created_on")]
        public DateTime CreatedOn
        {
            // Non-nullable DateTime, so an unset value is DateTime.MinValue and not null, even
            // though the column itself defaults to CURRENT_TIMESTAMP.
            get;
            set;
        }		
        /// <summary>
        ///  modified_by:[int(11),memo:修改人ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "modified_by")]
        public int ModifiedBy
        {
            get;
            set;
        }		
        /// <summary>
        ///  modified_on:[timestamp,memo:修改时间,default:CURRENT_TIMESTAMP]
        /// </summary>		
        [TableMappingAttribute(FieldName = "modified_on")]
        public DateTime ModifiedOn
        {
            // Same rule as CreatedOn: the column defaults to CURRENT_TIMESTAMP, but an unset
            // property reads DateTime.MinValue.
            get;
            set;
        }
        /// <summary>
        /// status_code:[int(1),memo:状态(0=正常，1=删除)]
        /// </summary>
        [TableMappingAttribute(FieldName = "status_code")]
        public int StatusCode
        {
            // Soft-delete marker: 1 means deleted and 0 means normal, so a deleted dish is still a
            // row, and queries that want live dishes compare this to 0.
            get;
            set;
        }		
        /// <summary>
        ///  image_id:[int(11),memo:对应图库中的图片ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "image_id")]
        public int ImageId
        {
            // Id of the dish picture in the image library; it is 0 when no picture has been set.
            get;
            set;
        }		
        /// <summary>
        ///  is_temporary:[int(1),memo:是否临时菜]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_temporary")]
        public int IsTemporary
        {
            get;
            set;
        }		
        /// <summary>
        ///  is_sync_pad:[int(1),memo:该菜是否下发PAD]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_sync_pad")]
        public int IsSyncPad
        {
            // Flag for whether the dish is pushed down to PAD devices; it is paired with IsSyncDCB
            // for the SMS ordering channel.
            get;
            set;
        }		
        /// <summary>
        ///  is_sync_dcb:[int(1),memo:该菜是否下发短信点菜宝]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_sync_dcb")]
        public int IsSyncDCB
        {
            get;
            set;
        }		
        /// <summary>
        ///  is_single_order:[int(1),memo:是否单品]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_single_order")]
        public int IsSingleOrder
        {
            get;
            set;
        }		
        /// <summary>
        ///  sort_index:[decimal(10,2),memo:排序]
        /// </summary>		
        [TableMappingAttribute(FieldName = "sort_index")]
        public decimal SortIndex
        {
            // decimal(10,2) allows fractional ordering, so a dish can be placed between 1.00 and
            // 2.00 with 1.50 without renumbering its neighbours.
            get;
            set;
        }		
        /// <summary>
        ///  is_direct:[int(1),memo:是否直供 0非直供   1预点菜直供   2当地直供]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_direct")]
        public int IsDirect
        {
            // Holds three codes, not a flag: 0 is not direct supply, 1 is direct supply for
            // pre-ordered dishes, and 2 is local direct supply. DirectMaterialId goes with the
            // nonzero codes.
            get;
            set;
        }		
        /// <summary>
        ///  direct_material_id:[int(11),memo:直供材料ID]
        /// </summary>		
        [TableMappingAttribute(FieldName = "direct_material_id")]
        public int DirectMaterialId
        {
            // Material id used when IsDirect is nonzero. Neither field is carried into DishModel.
            get;
            set;
        }		
        /// <summary>
        ///  is_modify_num:[int(1),memo:是否修改数量]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_modify_num")]
        public int IsModifyNum
        {
            get;
            set;
        }		
        /// <summary>
        ///  is_enable:[int(1),memo:是否启用]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_enable")]
        public int IsEnable
        {
            // Enable switch, kept apart from StatusCode: a dish can be disabled here without being
            // soft-deleted.
            get;
            set;
        }		
        /// <summary>
        ///  is_rate_discount:[int(1),memo:是否参与会员折扣]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_rate_discount")]
        public int IsRateDiscount
        {
            // Flag for whether member discount rates apply to this dish.
            get;
            set;
        }		
        /// <summary>
        ///  is_service_fee:[int(1),memo:是否收服务费]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_service_fee")]
        public int IsServiceFee
        {
            get;
            set;
        }		
        /// <summary>
        ///  allow_score:[int(1),memo:是否允许积分]
        /// </summary>		
        [TableMappingAttribute(FieldName = "allow_score")]
        public int AllowScore
        {
            get;
            set;
        }		
        /// <summary>
        ///  dish_summary:[varchar(255),memo:菜品介绍]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_summary")]
        public string DishSummary
        {
            get;
            set;
        }		
        /// <summary>
        ///  enabled_min_charge:[int(1),memo:是否启用最低消费 0：不启用，1：启用]
        /// </summary>		
        [TableMappingAttribute(FieldName = "enabled_min_charge")]
        public int EnabledMinCharge
        {
            // 0 means minimum-charge rules are off for the dish and 1 means they are on.
            get;
            set;
        }		
        /// <summary>
        ///  is_ticket_pay:[int(1),memo:是否参与消费券抵扣   0不参与  1参与  默认为0]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_ticket_pay")]
        public int IsTicketPay
        {
            // 0 keeps the dish out of voucher deductions and 1 lets it take part. The column
            // defaults to 0, and a new object also starts at 0 as an int.
            get;
            set;
        }		
        /// <summary>
        ///  is_allow_reduction_amount:[int(1),memo:是否允许折让金额]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_allow_reduction_amount")]
        public int IsAllowReductionAmount
        {
            // Flag for allowing a discount amount on this dish; CopyToDishModel does not carry it.
            get;
            set;
        }		
        /// <summary>
        ///  dish_box_price:[decimal(12,2),memo:菜品餐盒费]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_box_price")]
        public decimal DishBoxPrice
        {
            // Packaging box fee as decimal(12,2), separate from the dish price; it is copied into
            // DishModel.DishBoxPrice.
            get;
            set;
        }		
        /// <summary>
        ///  is_allow_use_card_balance:[int(1),memo:打包时是否允许使用会员储值]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_allow_use_card_balance")]
        public int IsAllowUseCardBalance
        {
            // Flag for allowing stored member card balance to pay for this dish when it is packed
            // as takeaway.
            get;
            set;
        }		
        /// <summary>
        ///  dish_introduction:[text,memo:菜品介绍]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_introduction")]
        public string DishIntroduction
        {
            // Long description in a text column, next to DishSummary, which is limited to
            // varchar(255). Only DishSummary reaches DishModel.
            get;
            set;
        }		
        /// <summary>
        ///  is_detail_img_slider:[int(1),memo:是否详情页图片轮播]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_detail_img_slider")]
        public int IsDetailImgSlider
        {
            get;
            set;
        }		
        /// <summary>
        ///  is_detail:[int(1),memo:是否置顶菜]
        /// </summary>		
        [TableMappingAttribute(FieldName = "is_detail")]
        public int IsDetail
        {
            // The column memo marks this flag as a pinned-to-top dish.
            get;
            set;
        }		
        /// <summary>
        ///  dish_label_pungency_degree:[int(1),memo:口感:辣度]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_label_pungency_degree")]
        public int DishLabelPungencyDegree
        {
            // Spiciness level as a small int code; like DishLabelRecommendLevel, it is not copied
            // into DishModel.
            get;
            set;
        }		
        /// <summary>
        ///  dish_label_recommend_level:[int(1),memo:推荐程度]
        /// </summary>		
        [TableMappingAttribute(FieldName = "dish_label_recommend_level")]
        public int DishLabelRecommendLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a shallow copy made by MemberwiseClone. Every property declared in this class is
        /// a value type or an immutable string, so setting a property on the clone leaves the
        /// source row as it was.
        /// </summary>
        public DishInfo Clone()
        {
            // MemberwiseClone returns object, so the result is cast; the copy has the same runtime
            // type as the instance it was made from.
            return (DishInfo)this.MemberwiseClone();
        }

        /// <summary>
        /// 转换为业务模型Model
        /// </summary>
        /// <returns>菜品模型信息</returns>
        public DishModel CopyToDishModel()
        {
            // Builds a new DishModel from a subset of the columns. PackageAmountApportionmentType,
            // ShelfLife, the created/modified audit fields, StatusCode, IsDirect,
            // DirectMaterialId, IsAllowReductionAmount, IsAllowUseCardBalance, DishIntroduction,
            // IsDetailImgSlider, IsDetail and both label levels are not set by this initializer.
            // DishProperty is cast from int to the enum with no range check, so a number with no
            // named member is kept as it is.
            return new DishModel
            {
                AllowScore = this.AllowScore,
                DishId = this.DishId,
                DishName = this.DishName,
                DishName2 = this.DishName2,
                DishProperty = (BusinessLogicCommon.Enums.DishPropertyType)this.DishProperty,
                DishSerial = this.DishSerial,
                DishSpell = this.DishSpell,
                DishSummary = this.DishSummary,
                DishTypeId = this.DishTypeId,
                EnabledMinCharge = this.EnabledMinCharge,
                ImageId = this.ImageId,
                IsConfirmWeight = this.IsConfirmWeight,
                IsEnable = this.IsEnable,
                IsModifyNum = this.IsModifyNum,
                IsRandomPrice = this.IsRandomPrice,
                IsRateDiscount = this.IsRateDiscount,
                IsServiceFee = this.IsServiceFee,
                IsSingleOrder = this.IsSingleOrder,
                IsSpecial = this.IsSpecial,
                IsSyncDCB = this.IsSyncDCB,
                IsSyncPad = this.IsSyncPad,
                IsTemporary = this.IsTemporary,
                IsTicketPay = this.IsTicketPay,
                PackageCategory = this.PackageCategory,
                PushMoney = this.PushMoney,
                PushMoneyType = this.PushMoneyType,
                SortIndex = this.SortIndex,
                DishBoxPrice = this.DishBoxPrice                
            };
        }
    }
}
