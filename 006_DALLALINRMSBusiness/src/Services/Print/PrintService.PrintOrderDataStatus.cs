/*
 * Adds print-result fields to the nested partial PrintOrderData class: which ticket type was
 * printed, its status, its content and any error message.
 */
using Azure;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;
using DALLALIN.RMS.Common;
using Azure.Core;
using System.Collections.Concurrent;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text.Json;
using static DALLALIN.RMS.Business.Services.Print.PrintService;

namespace DALLALIN.RMS.Business.Services.Print
{
    /// <summary>
    /// 打印业务类 - 负责构建打印模型和调用打印服务
    /// </summary>
    public partial class PrintService : BaseService
    {
        public partial class PrintOrderData
        {
            public PrintTicketType TicketType { get; set; }
            /// <summary>
            /// Set to PrintStatusEnum.打印成功 on every new instance, so an instance whose status is
            /// never assigned reports that value.
            /// </summary>
            public PrintStatusEnum PrintStatus { get; set; } = PrintStatusEnum.打印成功;
            public string PrintContent { get; set; }

            /// <summary>
            /// Has no initializer, so it stays null until a value is assigned.
            /// </summary>
            public string PrintErrorMsg { get; set; }
        }
    }
}
