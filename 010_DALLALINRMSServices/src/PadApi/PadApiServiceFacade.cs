/*
 * Serves a pad client: it checks a staff login and returns encrypted shop connection details,
 * lists dining tables filtered to the ones bound to the calling device, builds one table's order
 * details with amounts and timer records, and returns the system config list. Each method calls
 * the business singletons directly and packs its own result. None of the methods shown depends on
 * another having run first.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using MessagePack;
using System.Linq;
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Transactions;
using Sybase.Data.AseClient;

using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.BusinessLogicCommon;




namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        private bool IsCloudPOSMode { get; set; }

        /// <summary>
        /// Checks run in a fixed order, and the first failure throws with a message for the user:
        /// missing shop code, user name or password; unknown staff serial; a user whose status is
        /// 2; wrong password; and a shop whose EMenuVerType is not 2.
        /// </summary>
        public object PadCheckClient(PadV2Requests.PadCheckClientRequest request)
        {
            if (request.ShopCode.IsNullEmptyWhiteSpace() || request.UserName.IsNullEmptyWhiteSpace() || request.UserPwd.IsNullEmptyWhiteSpace())
                throw new MessageException("参数错误");

            var mustStaff = StaffBiz.Instance.GetStaffByStaffSerial(request.UserName);
            if (mustStaff == null)
                throw new MessageException("员工不存在！");

            var user = UserBiz.Instance.GetUserByStaffId(mustStaff.StaffId);
            if (user.UserStatus == 2)
                throw new MessageException("用户已被停用！");

            // The stored password must equal the MD5 of the submitted one, compared ignoring case,
            // so upper-case and lower-case hex digests both match.
            if (!user.LoginPassword.Equals(request.UserPwd.ConvertToMD5(), StringComparison.OrdinalIgnoreCase))
                throw new MessageException("密码输入错误！");

            var shopInfo = ROMShopProxy.Instance.GetShopInfo(false, 15);
            //商户信息校验
            if (shopInfo.EMenuVerType != 2)
                throw new MessageException("基础版不支持此功能，请开通智慧版！");
            // The API host is built from the shop info and is sent to the client as scanString.
            var scanString = ROMBase.GetNewPosApiHost(shopInfo);
            // Each field except isRegistered is DES-encrypted with its own key before the object
            // is turned into JSON.
            var resultObj = JsonConvert.SerializeObject(new
            {
                key = DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<SHOP_KEY_DES_KEY>", ShopConfig.Instance.ShopKey),
                shopCode = DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<SHOP_CODE_DES_KEY>", ShopConfig.Instance.ShopCode),
                shopName = DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<SHOP_NAME_DES_KEY>", ShopConfig.Instance.ShopName),
                shopOrg = DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<SHOP_ORG_DES_KEY>", ShopConfig.Instance.ShopOrg.ToString()),
                isRegistered = ShopConfig.Instance.IsRegistered,
                shopImageUrl = DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<IMAGE_URL_DES_KEY>", shopInfo.ImageUrl),
                scanString = DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<API_URL_DES_KEY>", scanString)
            });

            // The whole JSON string is encrypted once more with a separate key, so the client must
            // decrypt the outer layer before it can decrypt each field.
            return DALLALIN.RMS.Infrastructure.SecurityUtil.DesEncrypt("<RESULT_DES_KEY>", resultObj);
        }

        public string FindDiningTableList()
        {
            var source = OrderBiz.Instance.FindDiningTableList();
            // An empty list means no tables are bound to the device, and then every table is
            // returned.
            IList<int> binderTableIds = GetBindTableIdsByDevice();
            if (binderTableIds.Count > 0)
            {
                source = source.FindAll(o => binderTableIds.Contains(o.DiningTableId));
            }
            // The tables are packed with MessagePack, compressed with Zstd and then
            // Base64-encoded, so the client must undo these steps in reverse order.
            return Convert.ToBase64String(CompressUtil.CompressByZstd(MessagePackSerializerHelper.MessagePackSerialize(source)));
        }

        public PadV2Responses.GetTableDetailInfoResponse GetTableDetailInfo(long orderId, int tableTypeId)
        {
            var data = new PadV2Responses.GetTableDetailInfoResponse();
            // An order ID of 0 returns an empty response with default fields rather than throwing.
            if (orderId == 0)
                return data;

            //整单相关
            data.Order = OrderBiz.Instance.GetOrder(orderId);
            if (data.Order == null)
                return data;

            data.Dishes = OrderBiz.Instance.GetOrderDishViewsByOrderId(orderId);
            decimal summaryAmount = 0;
            decimal discountMoney = 0;
            // Both amounts come from the order's dish views through DishAmountCalc.
            DishAmountCalc dishAmountCalc = new DishAmountCalc(data.Dishes);
            summaryAmount = dishAmountCalc.AllMoney;
            discountMoney = dishAmountCalc.DiscountMoney;

            var typeInfo = TableTypeBiz.Instance.FindDiningTableTypeById(tableTypeId);


            //餐台计费设置为计时费的时候
            var orderTimers = new List<DALLALIN.RMS.DTO.DataModel.DiningOrderTimerInfo>();
            // Timer records are loaded only for fee type 4; for any other type OrderTimers is an
            // empty list, not null.
            if (typeInfo.TypeFeeCalculateType == 4)
            {
                //获取正在使用的计时信息(计时结算进行替换的只有餐台台费，其他的必须优先使用整单台费模式)
                orderTimers = DiningOrderTimerBiz.Instance.FindByOrderId(orderId);
            }

            data.OrderTimers = orderTimers;
            //数据返回处理
            data.DiscountMoney = discountMoney;
            data.SummaryAmount = summaryAmount;
            // TotalAmount is set to the same value as SummaryAmount. For example, AllMoney 120 and
            // DiscountMoney 20 give SummaryAmount 120, TotalAmount 120 and DiscountMoney 20.
            data.TotalAmount = summaryAmount;
            return data;
        }
        
        public List<DTO.SystemConfigInfo> PadGetSystemConfigs()
        {
            return SystemBiz.Instance.FindSystemConfigList();
        }
    }
}
