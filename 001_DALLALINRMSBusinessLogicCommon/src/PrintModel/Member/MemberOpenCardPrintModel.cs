/*
 * Holds the fields of a member card-opening slip. SetPrintModelData fills this instance by
 * reflection, copying every public settable property from another MemberOpenCardPrintModel placed
 * in PrintData. Whoever builds the slip sets the fields on that source instance, and this copy is
 * the one that gets printed.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;

public class MemberOpenCardPrintModel : BasePrintModel
{
    [TicketItemParam(100, "票据名称", "基础信息", TicketCellType.Title, "会员开卡单", "")]
    [TicketItemStyle(0, 0, 2, 1, 0, 1)]
    public string TicketName { get; set; }

    [TicketItemParam(200, "门店名称", "基础信息", TicketCellType.Value, "", "门店名称")]
    public string OrgName { get; set; }

    [TicketItemParam(300, "卡号", "基础信息", TicketCellType.TitleValue, "卡号：", "325012574121")]
    public string CardFaceNumber { get; set; }

    [TicketItemParam(400, "会员卡名称", "基础信息", TicketCellType.TitleValue, "会员卡名称：", "VIP1")]
    public string CardName { get; set; }

    [TicketItemParam(500, "会员等级", "基础信息", TicketCellType.TitleValue, "会员等级：", "砖石会员")]
    public string MemberLevel { get; set; }

    [TicketItemParam(600, "会员名称", "基础信息", TicketCellType.TitleValue, "会员名称：", "王**昊")]
    public string MemberName { get; set; }

    [TicketItemParam(700, "会员手机号", "基础信息", TicketCellType.TitleValue, "会员手机号：", "18745210321")]
    public string Mobile { get; set; }

    [TicketItemParam(800, "开卡门店", "基础信息", TicketCellType.TitleValue, "开卡门店：", "xxxx门店")]
    public string OpenCardOrg { get; set; }
    
    [TicketItemParam(2000, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
    public string PrintTime => base.PrintTime;

    [TicketItemParam(2100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
    public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

    [TicketItemParam(3000, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
    public string CustomText { get; set; }

    public override void SetPrintModelData()
    {
        var model = PrintData as MemberOpenCardPrintModel;
        // GetProperties on the runtime type returns public instance properties, so a subclass's
        // extra public properties are copied as well. PrintData must then be of that same
        // subclass, or GetValue fails.
        var properties = this.GetType().GetProperties();
        foreach (var prop in properties)
        {
            // Read-only properties such as PrintTime are skipped because they have no setter.
            // Their value comes from the base class instead.
            if (prop.CanWrite)
            {
                // When model is null, because PrintData is not this type, GetValue on an instance
                // property throws. A source of the wrong type therefore fails here rather than
                // being skipped.
                var value = prop.GetValue(model);
                prop.SetValue(this, value);
            }
        }
    }
}
