using Azure;
using DALLALIN.RMS.Business.InnerService;
using DALLALIN.RMS.Business.Services.BasicData;
using DALLALIN.RMS.Business.Services.Member.Impl;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Print;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Models.Menu;
using DALLALIN.RMS.BusinessLogicCommon.Models.Order;
using DALLALIN.RMS.BusinessLogicCommon.Models.OrderFlowFish;
using DALLALIN.RMS.BusinessLogicCommon.Models.Print.CallNumber;
using DALLALIN.RMS.BusinessLogicCommon.Models.Print.Common;
using DALLALIN.RMS.BusinessLogicCommon.Models.Print.Order;
using DALLALIN.RMS.BusinessLogicCommon.Models.Reception;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Cashiering;
using DALLALIN.RMS.BusinessLogicCommon.PrintModel.Member;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Common.Extends;
using DALLALIN.RMS.Common.Helpers;
using DALLALIN.RMS.Common.Result;
using DALLALIN.RMS.Common.SocketClient;
using DALLALIN.RMS.Common.SocketModel;
using DALLALIN.RMS.Models;
using DALLALIN.RMS.Models.Dtos.Order;
using DALLALIN.RMS.Models.Entitys;
using DALLALIN.RMS.Models.Entitys.PayParams.Cashiering;
using DALLALIN.RMS.Models.Entitys.PrintTask;
using DALLALIN.RMS.Models.ResponseModel.Member;
using DALLALIN.RMS.Models.ViewModels.Cashiering;
using DALLALIN.RMS.Models.ViewModels.Home;
using DALLALIN.RMS.Models.ViewModels.Member;
using DALLALIN.RMS.Models.ViewModels.Order;
using DALLALIN.RMS.Models.ViewModels.Print;
using DALLALIN.RMS.Print.Models.Labels;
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
            /// <summary>
            /// Identifies which ticket this result belongs to when several tickets are printed for
            /// one order.
            /// </summary>
            public PrintTicketType TicketType { get; set; }
            /// <summary>
            /// Defaults to 打印成功, so a freshly created result reports success until a failure path
            /// sets another status; any code that builds one of these for a failed print must
            /// overwrite this explicitly.
            /// </summary>
            public PrintStatusEnum PrintStatus { get; set; } = PrintStatusEnum.打印成功;
            /// <summary>
            /// Null until assigned, since it has no initializer.
            /// </summary>
            public string PrintContent { get; set; }

            /// <summary>
            /// Left null unless set, including on success; readers should not assume an empty
            /// string when there is no error.
            /// </summary>
            public string PrintErrorMsg { get; set; }
        }
    }
}
