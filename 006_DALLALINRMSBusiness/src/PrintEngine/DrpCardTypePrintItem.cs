/*
 * Defines restaurant report print items, each of which reports one constant ItemKey. Nine classes
 * read a single field of a per-row object: the card-type charge, credit-customer and credit-member
 * families pass their object argument to a loop base class, then copy one field from its
 * Current... property into Value. C# runs the base constructor before the derived body, so that
 * property is read only after the base has received the argument. The three total items hand only
 * the format detail to BasePrintItem and set no Value in their own code.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_会员卡类型
    /// </summary>
    public class DrpCardTypePrintItem : BaseLoopDrpCardTypeChargePrintItem
    {
        /// <summary>
        /// Overrides the base key with a fixed literal, so every call returns the same text. Any
        /// code elsewhere that compares keys against this text would stop matching if the literal
        /// were edited.
        /// </summary>
        public override string ItemKey { get { return "DrpCardType"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="cardTypeCharge">会员充值类型</param>
        public DrpCardTypePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object cardTypeCharge) : base(printFormatDetailInfo, cardTypeCharge)
        {
            // Copies DrpCardType unchanged from the row that the base class exposes. If
            // CurrentDrpCardTypeCharge is null at this point, the member access throws
            // NullReferenceException.
            Value = CurrentDrpCardTypeCharge.DrpCardType;
        }
    }

    /// <summary>
    /// 餐厅_充值笔数
    /// </summary>
    public class DrpChargeCountPrintItem : BaseLoopDrpCardTypeChargePrintItem
    {
        /// <summary>
        /// This key is distinct from DrpRechargeCount, the whole-report recharge count, even though
        /// both classes carry the same summary text. The two items therefore cannot stand in for
        /// each other by key.
        /// </summary>
        public override string ItemKey { get { return "DrpChargeCount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="cardTypeCharge">会员充值类型</param>
        public DrpChargeCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object cardTypeCharge) : base(printFormatDetailInfo, cardTypeCharge)
        {
            // Follows the same pattern as DrpCardType: one field of the current card-type charge
            // row is copied into Value once, at construction. A later reassignment of that field
            // on the row is not seen by this item.
            Value = CurrentDrpCardTypeCharge.DrpChargeCount;
        }
    }

    /// <summary>
    /// 餐厅_充值金额
    /// </summary>
    public class DrpChargeAmountPrintItem : BaseLoopDrpCardTypeChargePrintItem
    {
        public override string ItemKey { get { return "DrpChargeAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="cardTypeCharge">会员充值类型</param>
        public DrpChargeAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object cardTypeCharge) : base(printFormatDetailInfo, cardTypeCharge)
        {
            // Stores the amount as the row provides it, with no rounding or formatting in this
            // class.
            Value = CurrentDrpCardTypeCharge.DrpChargeAmount;
        }
    }

    /// <summary>
    /// 餐厅_挂账客户名称
    /// </summary>
    public class DrpCreditCustomerNamePrintItem : BaseLoopDrpCreditCustomerPrintItem
    {
        /// <summary>
        /// Credit-customer items receive their row through the creditCusomter argument and read it
        /// back through CurrentCreditCustomer rather than through the raw object.
        /// </summary>
        public override string ItemKey { get { return "DrpCreditCustomerName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="creditCusomter">挂账客户</param>
        public DrpCreditCustomerNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditCusomter) : base(printFormatDetailInfo, creditCusomter)
        {
            // The name, count and amount items for a credit customer all read the same
            // CurrentCreditCustomer property. Building all three from one row object keeps their
            // values tied to the same customer.
            Value = CurrentCreditCustomer.DrpCreditCustomerName;
        }
    }

    /// <summary>
    /// 餐厅_挂账客户单数
    /// </summary>
    public class DrpCreditCustomerNumPrintItem : BaseLoopDrpCreditCustomerPrintItem
    {
        public override string ItemKey { get { return "DrpCreditCustomerNum"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="creditCusomter">挂账客户</param>
        public DrpCreditCustomerNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditCusomter) : base(printFormatDetailInfo, creditCusomter)
        {
            Value = CurrentCreditCustomer.DrpCreditCustomerNum;
        }
    }

    /// <summary>
    /// 餐厅_挂账客户金额
    /// </summary>
    public class DrpCreditCustomerAmountPrintItem : BaseLoopDrpCreditCustomerPrintItem
    {
        public override string ItemKey { get { return "DrpCreditCustomerAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="creditCusomter">挂账客户</param>
        public DrpCreditCustomerAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditCusomter) : base(printFormatDetailInfo, creditCusomter)
        {
            Value = CurrentCreditCustomer.DrpCreditCustomerAmount;
        }
    }

    /// <summary>
    /// 餐厅_挂账客户合计笔数
    /// </summary>
    public class DrpCreditCustomerTotalNumPrintItem : BasePrintItem
    {
        /// <summary>
        /// The total items derive from BasePrintItem rather than from a loop base and take no row
        /// object. Any value shown for this key must therefore be supplied outside this class.
        /// </summary>
        public override string ItemKey { get { return "DrpCreditCustomerTotalNum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpCreditCustomerTotalNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_挂账客户合计金额
    /// </summary>
    public class DrpCreditCustomerTotalAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpCreditCustomerTotalAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpCreditCustomerTotalAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_挂账会员名称
    /// </summary>
    public class DrpCreditMemberNamePrintItem : BaseLoopDrpCreditMemberPrintItem
    {
        /// <summary>
        /// Credit-member items mirror the credit-customer items but read through
        /// CurrentCreditMember.
        /// </summary>
        public override string ItemKey { get { return "DrpCreditMemberName"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="creditMember">挂账会员</param>
        public DrpCreditMemberNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditMember) : base(printFormatDetailInfo, creditMember)
        {
            Value = CurrentCreditMember.DrpCreditMemberName;
        }
    }

    /// <summary>
    /// 餐厅_挂账会员单数
    /// </summary>
    public class DrpCreditMemberNumPrintItem : BaseLoopDrpCreditMemberPrintItem
    {
        public override string ItemKey { get { return "DrpCreditMemberNum"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="creditMember">挂账会员</param>
        public DrpCreditMemberNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditMember) : base(printFormatDetailInfo, creditMember)
        {
            Value = CurrentCreditMember.DrpCreditMemberNum;
        }
    }

    /// <summary>
    /// 餐厅_挂账会员金额
    /// </summary>
    public class DrpCreditMemberAmountPrintItem : BaseLoopDrpCreditMemberPrintItem
    {
        public override string ItemKey { get { return "DrpCreditMemberAmount"; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        /// <param name="creditMember">挂账会员</param>
        public DrpCreditMemberAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object creditMember) : base(printFormatDetailInfo, creditMember)
        {
            Value = CurrentCreditMember.DrpCreditMemberAmount;
        }
    }

    /// <summary>
    /// 餐厅_挂账会员合计笔数
    /// </summary>
    public class DrpCreditMemberTotalNumPrintItem : BasePrintItem
    {
        /// <summary>
        /// This total count item follows the same shape as the customer totals and assigns no Value
        /// here.
        /// </summary>
        public override string ItemKey { get { return "DrpCreditMemberTotalNum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpCreditMemberTotalNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
