/*
 * Holds the single, process-wide list of settlement-screen operator functions and keeps each
 * function's display order and shortcut key in step with stored dictionary data of type
 * FuncDisplayIndex. The private constructor builds the defaults and then calls Refresh. Refresh
 * reads the stored entries, writes back any entry or shortcut key that is missing, copies the
 * stored values onto the functions and re-sorts the list. Callers read Functions, look up one
 * function with GetByCode, or collect the linked dictionary items with GetDictionaryDatas, which
 * follow the latest sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Services.BarcodePay;

namespace DALLALIN.RMS.Services
{
    //功能定义
    public class SettleFunction
    {
        private static SettleFunction _instance = null;
        private static object _instanceLock = new object();
        public static SettleFunction Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building an
                // instance.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new SettleFunction();
                        }
                    }
                }
                return _instance;
            }
        }

        private List<OperatorFunctionDTO> _functions = new List<OperatorFunctionDTO>();
        public List<OperatorFunctionDTO> Functions
        {
            get { return _functions; }
        }

        private SettleFunction()
        {
            _functions.Clear();
            // Each entry gets a default sort number equal to its position, counting from 0, and a
            // default shortcut key; Refresh replaces both with stored values where they exist.
            _functions.Add(new OperatorFunctionDTO("预结", "beforehand_settle", "BilledOrder", 0, "6"));
            _functions.Add(new OperatorFunctionDTO("会员消费", "member", "MemberConsumption", 1, "1"));
            _functions.Add(new OperatorFunctionDTO("折扣方案", "discount_schame", "DiscountSchame", 2, "3"));
            _functions.Add(new OperatorFunctionDTO("减免金额", "discount_amount", "DiscountAmount", 3, "-"));
            _functions.Add(new OperatorFunctionDTO("加菜", "add_dish", "AddDish", 4, "99"));
            // Concatenating with an empty string turns a null description into an empty string.
            _functions.Add(new OperatorFunctionDTO("" + ROMConfig.ReturnDishDescption, "return_dish", "ReturnDishes", 5, "25"));
            _functions.Add(new OperatorFunctionDTO("赠送/取消", "free_dish", "FreeDishes", 6, "26"));
            _functions.Add(new OperatorFunctionDTO("整单折扣", "bill_discount", "BillDiscount", 7, "2"));
            _functions.Add(new OperatorFunctionDTO("商品折扣", "dish_discount", "DishDiscount", 8, "4"));
            _functions.Add(new OperatorFunctionDTO("预结预览", "pay_review", "PrintPreview", 9, "5"));
            _functions.Add(new OperatorFunctionDTO("免服务费", "free_svc_charge", "FreeServiceFee", 10, "8"));
            _functions.Add(new OperatorFunctionDTO("免最低消费补差", "free_min_charge", "FreeMinCharge", 11, "9"));
            _functions.Add(new OperatorFunctionDTO("停电预结", "poweroff_pay", "PowerOffPay", 12, "14"));
            _functions.Add(new OperatorFunctionDTO("开发票", "invoice", "Invoice", 13, "15"));
            _functions.Add(new OperatorFunctionDTO("预打印", "preview_print", "PreparePrintBeforePayment", 14, "16"));
            _functions.Add(new OperatorFunctionDTO("比例折", "proportion_discount", "RatioDiscount", 15, "22"));
            _functions.Add(new OperatorFunctionDTO("免茶位", "free_tea", "FreeTea", 16, "27"));
            _functions.Add(new OperatorFunctionDTO("手机支付", "online_payment", "FindOnlinePay", 17, "28"));
            _functions.Add(new OperatorFunctionDTO("押金", "consumption_deposit", "ConsumptionDeposit", 18, "29"));
            _functions.Add(new OperatorFunctionDTO("会员开票", "member_invoice_quata", "MemberInvoiceQuata", 19, "31"));
            _functions.Add(new OperatorFunctionDTO("新增会员", "member_send_card", "MemberSendCard", 20, "30"));
            _functions.Add(new OperatorFunctionDTO("取消折扣", "cancel_all_discount", "CancelAllDiscount", 21, "32"));
            _functions.Add(new OperatorFunctionDTO("取消所有优惠", "cancel_all_preferential", "CancelAllPreferential", 22, "33"));
            // The social-security-card function, with sort number 23, is only offered when
            // ConfigUtil.IsOpenHBSbykt is set, so the list holds 23 or 24 entries.
            if (ConfigUtil.IsOpenHBSbykt)
            {
                _functions.Add(new OperatorFunctionDTO("读取社保卡", "social_security_card", "SocialSecurityCard", 23, "34"));
            }
            Refresh();
        }

        /// <summary>
        /// 获取所有的字典控制信息
        /// </summary>
        /// <returns></returns>
        public List<DictionaryDataInfo> GetDictionaryDatas()
        {
            List<DictionaryDataInfo> infos = new List<DictionaryDataInfo>();
            _functions.ForEach(fun => {
                infos.Add(fun.DictionaryData);
            });
            return infos;
        }

        /// <summary>
        /// 根据编码获取
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public OperatorFunctionDTO GetByCode(string code)
        {
            // Null or empty codes return null without searching; otherwise the result is the first
            // function whose Code matches, or null.
            if (string.IsNullOrEmpty(code)) return null;
            return _functions.FirstOrDefault(m => m.Code == code);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void Refresh()
        {
            var dictionaryType = DictionaryDataTypeEnums.FuncDisplayIndex;
            var dictionaryDatas = DictionaryDataBiz.Instance.FindDictionaryList(dictionaryType) ?? new List<DictionaryDataInfo>();
            // max starts at the last entry's sort number, which is 22 or 23 on the first run,
            // grows by one per function and is capped at 255; it is the fallback passed to
            // ConvertUtil.ToInt, so on a 23-entry first run the fifth function falls back to 27.
            var max = _functions[_functions.Count - 1].SortNo;
            foreach (var info in _functions)
            {
                var item = dictionaryDatas.Find(m => m.DataKey == info.Code);
                max++;
                if (max >= 255)
                {
                    max = 255;
                }
                if (item == null)
                {
                    // A function with no stored entry is written with its default sort number and
                    // shortcut key, then read back so that item refers to the stored record.
                    DictionaryDataBiz.Instance.ModifyMultDictionaryData(info.Code, info.SortNo.ToString(), dictionaryType, info.ShortKey, info.Text);
                    item = DictionaryDataBiz.Instance.GetDictionaryItemByKey(info.Code, dictionaryType);
                }
                info.SortNo = ConvertUtil.ToInt(item.DataValue, max);
                // A stored shortcut key wins over the default; a blank one is filled with the
                // current key and saved together with the resolved sort number.
                if (!string.IsNullOrWhiteSpace(item.DataValue3))
                {
                    info.ShortKey = item.DataValue3;
                }
                else
                {
                    item.DataValue3 = info.ShortKey;
                    DictionaryDataBiz.Instance.ModifyMultDictionaryData(info.Code, info.SortNo.ToString(), dictionaryType, info.ShortKey, info.Text);
                }
                // GetDictionaryDatas later returns the dictionary item kept here.
                info.DictionaryData = item;
            }
            //按排序号排序
            _functions.Sort((a, b) =>
            {
                // Sorts ascending by SortNo; List.Sort is not stable, so functions that share a
                // sort number have no fixed relative order.
                return a.SortNo > b.SortNo ? 1 : (a.SortNo == b.SortNo ? 0 : -1);
            });
        }
    }
}
