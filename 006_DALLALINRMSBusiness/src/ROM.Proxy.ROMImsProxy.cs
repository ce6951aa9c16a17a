/*
 * Calls remote stock-related methods for the current shop through one shared ROMBase proxy. It
 * checks whether daily settlement is enabled for a business date, and reads ingredient stock and
 * dish supply records as JSON arrays mapped to model lists. It fetches today's stock-in data as a
 * DataTable and marks supply records as handled. Each request carries the shop key passed through
 * SecurityUtil.ConvertToMD5, and most also send ShopConfig's organization. A blank response gives
 * false, an empty list or null instead of parsed data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json.Linq;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business
{
    public class ROMImsProxy : ROMBase
    {
        private static object _lock = new object();
        
        private ROMImsProxy()
            : base()
        { }

        private static ROMImsProxy _instance;

        /// <summary>
        /// The ?? inside the lock re-tests for null, so two threads that both pass the outer check
        /// still create only one instance.
        /// </summary>
        public static ROMImsProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        _instance = _instance ?? new ROMImsProxy();
                    }
                }

                return _instance;
            }
        }

        public bool GetIsEnableDailySettlement(DateTime businessDate)
        {
            var request = new BusinessRequest()
            {
                MethodName = "GetIsEnableDailySettlement",
            };
            var headers = new Dictionary<string, string>();
            // This method builds its own URL instead of sending request parameters. It starts from
            // GetRequestUrl's URL, forces exactly one trailing "/", then appends a query with the
            // shop code and the converted shop key.
            string uri = GetRequestUrl(request.MethodName, string.Empty);
            uri = uri.TrimEnd('/') + "/";
            uri += string.Format("?sc={0}&shopKey={1}", ShopConfig.Instance.ShopCode, SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The organization and business date go in headers. The date is a four-digit year,
            // two-digit month and two-digit day joined by hyphens.
            headers.Add("createdOrg", ShopConfig.Instance.ShopOrg.ToString());
            headers.Add("businessDate", businessDate.ToString("yyyy-MM-dd"));
            var responseBody = (string)base.RemoteCall(uri, headers, 20, null, true);
            if (!string.IsNullOrWhiteSpace(responseBody))
            {
                // Only a body equal to "true" in any letter case yields true. "1", "yes" or a
                // JSON-quoted "\"true\"" give false, as does a blank body.
                return string.Equals(responseBody, "true", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// 获取分店的配料库存
        /// </summary>
        public List<ShiftDirectStockModel> GetDrinkMaterialStock(int timeOut = 10)
        {
            List<ShiftDirectStockModel> shiftDirectStocks = new List<ShiftDirectStockModel>();

            var request = new BusinessRequest()
            {
                MethodName = "GetDrinkMaterialStock",
                Parameters = new Dictionary<string, object>(),
            };
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            object dataResult = RemoteCall(request, timeOut, false);

            // The result is cast to string. An empty or whitespace body returns the empty list
            // without reaching the JSON parser.
            if (!string.IsNullOrWhiteSpace((string)dataResult))
            {
                var data = this.DeserializeObject<JArray>((string)dataResult);
                foreach (var item in data)
                {
                    // Each row reads the snake_case keys dish_id, qty and unit_id through
                    // TryConvertUtil, with 0 as the fallback value.
                    shiftDirectStocks.Add(new ShiftDirectStockModel()
                    {
                        DishId = TryConvertUtil.ToInt(item["dish_id"], 0),
                        StockNum = TryConvertUtil.ToDecimal(item["qty"], 0),
                        UnitId = TryConvertUtil.ToInt(item["unit_id"], 0)
                    });
                }
            }
            return shiftDirectStocks;
        }

        /// <summary>
        /// 获取门店商品补充记录
        /// </summary>
        public List<DALLALIN.RMS.DTO.DataDTO.Dish.DishStockSupplyLogInfo> GetDishStockSupplyList(int timeOut = 10)
        {
            List<DALLALIN.RMS.DTO.DataDTO.Dish.DishStockSupplyLogInfo> lstDishStockSuppllyLogInfos = new List<DALLALIN.RMS.DTO.DataDTO.Dish.DishStockSupplyLogInfo>();
            var request = new BusinessRequest()
            {
                MethodName = "GetSupplyDishNum",
                Parameters = new Dictionary<string, object>(),
            };
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("orgId",ShopConfig.Instance.ShopOrg);
            object dataResult = RemoteCall(request, timeOut, false);
            if (!string.IsNullOrWhiteSpace((string)dataResult))
            {
                var data = this.DeserializeObject<JArray>((string)dataResult);
                foreach (var item in data)
                {
                    // These rows use PascalCase keys. SerialNo is taken with ToString() directly,
                    // while the numeric fields go through TryConvertUtil with a fallback of 0.
                    lstDishStockSuppllyLogInfos.Add(new DALLALIN.RMS.DTO.DataDTO.Dish.DishStockSupplyLogInfo()
                    {
                        SupplyDishId = TryConvertUtil.ToInt(item["SupplyDishId"], 0),
                        SerialNo = item["SerialNo"].ToString(),
                        OrgId = TryConvertUtil.ToInt(item["OrgId"], 0),
                        DishId = TryConvertUtil.ToInt(item["DishId"], 0),
                        DishUnitId = TryConvertUtil.ToInt(item["DishUnitId"], 0),
                        DishNum = TryConvertUtil.ToDecimal(item["DishNum"], 0)
                    });
                }
            }
            return lstDishStockSuppllyLogInfos;
        }

        public DataTable GetStockInBizInfoByDate(int timeOut = 10)
        {
            var request = new BusinessRequest()
            {
                MethodName = "GetStockInBizInfoByDate",
                Parameters = new Dictionary<string, object>()
            };

            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            request.Parameters.Add("orgId", ShopConfig.Instance.ShopOrg);
            // The date is the current local day of this machine, so the query always asks for
            // today's stock-in data.
            request.Parameters.Add("date", DateTime.Now.ToString("yyyy-MM-dd"));
            var dataResult = RemoteCall(request, timeOut, false);
            if (!string.IsNullOrWhiteSpace((string)dataResult))
            {
                // The JSON body is deserialized straight into a DataTable. A blank body returns
                // null, so callers must check for null.
                return this.DeserializeObject<DataTable>((string)dataResult);
            }
            return null;
        }

        /// <summary>
        /// 更新处理状态
        /// </summary>
        public void UpdateHandleStatus(List<int> supplyIds, int timeOut = 10)
        {
            var request = new BusinessRequest()
            {
                MethodName = "UpdateHandleStatus",
                Parameters = new Dictionary<string, object>()
            };
            request.Parameters.Add("orgId", ShopConfig.Instance.ShopOrg);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            // The whole id list is one parameter value, and the result of the call is not read.
            request.Parameters.Add("supplyIds", supplyIds);
            object dataResult = RemoteCall(request, timeOut, true);
        }
    }
}
