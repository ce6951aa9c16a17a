/*
 * Wraps remote business calls for shift handover and daily settlement. Each public query builds a
 * BusinessRequest holding a method name, its parameters, usually the shop organization, and an MD5
 * of the shop key. It sends the request through the inherited RemoteCall and turns the returned
 * string into a bool, a DateTime, a string or a deserialized DataSet. The Fill methods then push
 * those DataSets' tables, by position, into a ShiftDataAdapter through FillShiftDataAdapter and
 * its deposit and credit helpers. Callers reach one shared instance through Instance, and Test
 * briefly changes the command timeout on the shared RZB data manager.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.Business;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    public class ROMSettlementShiftProxy : ROMBase
    {
        /// <summary>
        /// Lock object for the first creation in Instance; it is static so every caller contends on
        /// the same monitor.
        /// </summary>
        private static object _instanceLock = new object();
        /// <summary>
        /// Lazily created single instance; it stays null until Instance is first read.
        /// </summary>
        private static ROMSettlementShiftProxy _instance = null;

        /// <summary>
        /// Private so the only way to get an object is through Instance.
        /// </summary>
        private ROMSettlementShiftProxy()
        {
        }


        public static ROMSettlementShiftProxy Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, so later reads cost
                // only a null test.
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        // Re-checked inside the lock because another thread may have created the
                        // instance while this one waited; without it two objects could be built
                        // and the stored one replaced.
                        if (_instance == null)
                        {
                            _instance = new ROMSettlementShiftProxy();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 解决排他
        /// </summary>
        public bool Test()
        {
            // Two checks run in order: the remote "Test" call first, then a trivial query on the
            // RZB database, but only if the remote call answered "ok". Both must pass for true,
            // and any exception in either step is logged and counts as a failure rather than
            // propagating.
            bool bHQTestFlag = false;
            try
            {
                var request = new BusinessRequest();
                request.MethodName = "Test";
                request.Parameters = new Dictionary<string, object>();

                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                string ret = this.RemoteCall(request, 5);
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    // The comparison is case-insensitive through ToLower, so "OK" or "Ok" pass;
                    // any other non-blank text, or a blank or null reply, leaves the flag false.
                    bHQTestFlag = ret.ToLower().Equals("ok");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("交班线上网络检查异常【HQ-TEST】", ex);
            }

            bool bDBTestFlag = false;
            if (bHQTestFlag)//门店到总部网络排他性检查
            {
                try
                {
                    LogUtil.Debug("交班线上网络检查,RZB_DB_Connect");
                    // The command timeout is lowered to 5 only for this probe, so an unreachable
                    // database gives up sooner than under the normal limit.
                    DbUtil.DataManagers.RZB.IData.CommandTimeout = 5;
                    // The result is ignored; reaching the next line without an exception is what
                    // marks the database reachable.
                    DbUtil.DataManagers.RZB.IData.ExecuteNonQuery("SELECT NOW()");
                    bDBTestFlag = true;
                }
                catch (Exception ex)
                {
                    LogUtil.Error("检查XA连接失败！", ex);
                }
                finally
                {
                    // Runs whether the query succeeded or threw, so later commands on the same
                    // shared RZB data manager go back to 30; the value is set to 30, not to
                    // whatever it held before the probe.
                    DbUtil.DataManagers.RZB.IData.CommandTimeout = 30;
                }
            }

            // The DB flag can only be true when the HQ flag is, because the database probe is
            // skipped otherwise.
            return bDBTestFlag && bHQTestFlag;
        }

        /// <summary>
        /// Asks the remote side when the given user's shift on the given terminal started.
        /// DateTime.MinValue is returned both for a blank reply and when the call or conversion
        /// throws, so callers must treat MinValue as "no usable start time".
        /// </summary>
        public DateTime GetStartShiftExchangeDateTime(int userId, int terminalId)
        {
            try
            {
                var request = new BusinessRequest();
                request.MethodName = "GetStartShiftExchangeDateTime";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("UserId", userId);
                request.Parameters.Add("TerminalId", terminalId);

                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                string ret = this.RemoteCall(request, true, 0);
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    return TryConvertUtil.ToDateTime(ret);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("无法获取到交班开始时间", ex);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 是否存在交班操作
        /// </summary>
        public bool IsExistsShiftExchangeData(ShiftQueryPModel model)
        {
            // Exceptions are caught and logged, and false is returned for them as well as for a
            // blank reply, so a network failure reads the same as "no shift exchange found".
            try
            {
                var request = new BusinessRequest();
                request.MethodName = "IsExistsShiftExchangeData";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("UserId", model.UserId);
                request.Parameters.Add("ExcludeUserId", model.ExcludeUserId);
                request.Parameters.Add("SettlementId", model.SettlementId);
                // A null BusinessDate and one equal to DateTime.MinValue are both sent as
                // DateTime.MinValue formatted "yyyy-MM-dd HH:mm:ss", so the remote side gets one
                // sentinel string for "not set" and never a null; StartTime below follows the same
                // rule.
                request.Parameters.Add("BusinessDate", (model.BusinessDate.HasValue && model.BusinessDate > DateTime.MinValue) ? model.BusinessDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"));
                request.Parameters.Add("StartTime", (model.StartTime.HasValue && model.StartTime > DateTime.MinValue) ? model.StartTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"));
                // LastShiftDateTime is added without formatting, unlike the two dates above.
                request.Parameters.Add("LastShiftDateTime", model.LastShiftDateTime);
                // OrganizationId comes from ShopConfig, not from the model, so the query is scoped
                // to this shop whatever the model holds.
                request.Parameters.Add("OrganizationId", ShopConfig.Instance.ShopOrg);

                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                string ret = this.RemoteCall(request, true, 0);
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    return TryConvertUtil.ToBool(ret);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("交班线上网络检查异常【HQ-IsExistsShiftExchangeData】", ex);
            }
            return false;
        }

        /// <summary>
        /// 是否存在交班操作
        /// </summary>
        public bool IsExistsMulitShiftExchangeData(List<ShiftQueryPModel> queryList)
        {
            // Batch form of IsExistsShiftExchangeData: the whole list goes as one "queryList"
            // parameter, and the reply is a single bool for all of them, not one per query.
            // Failures and blank replies give false.
            try
            {
                var request = new BusinessRequest();
                request.MethodName = "IsExistsMulitShiftExchangeData";
                request.Parameters = new Dictionary<string, object>();
                request.Parameters.Add("queryList", queryList);
                request.Parameters.Add("OrganizationId", ShopConfig.Instance.ShopOrg);

                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                string ret = this.RemoteCall(request, true, 0);
                if (!string.IsNullOrWhiteSpace(ret))
                {
                    return TryConvertUtil.ToBool(ret);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("交班线上网络检查异常【HQ-IsExistsMulitShiftExchangeData】", ex);
            }
            return false;
        }

        /// <summary>
        /// 获取交班表相关数据
        /// </summary>
        public DataSet GetSettlementShiftData(ShiftQueryPModel model)
        {
            // Unlike the IsExists methods, there is no try/catch here, so network or
            // deserialization exceptions reach the caller; a blank reply gives null.
            var request = new BusinessRequest();
            request.MethodName = "GetSettlementShiftData";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("UserId", model.UserId);
            request.Parameters.Add("MergeOtherOperator", model.MergeOtherOperator);
            request.Parameters.Add("SettlementId", model.SettlementId);
            // BusinessDate is sent as a date only ("yyyy-MM-dd"), while StartTime keeps its time
            // part. Only null is replaced with DateTime.MinValue in the matching format; an
            // explicit MinValue produces the same string anyway.
            request.Parameters.Add("BusinessDate", model.BusinessDate?.ToString("yyyy-MM-dd") ?? DateTime.MinValue.ToString("yyyy-MM-dd"));
            request.Parameters.Add("StartTime", model.StartTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"));
            request.Parameters.Add("TerminalId", model.TerminalId);
            request.Parameters.Add("isOnlineData", model.isOnlineData);
            request.Parameters.Add("OrganizationId", ShopConfig.Instance.ShopOrg);

            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string ret = this.RemoteCall(request, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                return this.DeserializeObject<DataSet>(ret);
            }
            return null;
        }

        /// <summary>
        /// 【优化版本5.0】获取交班表相关数据
        /// </summary>
        public Dictionary<int, DataSet> GetSettlementShiftData2(List<ShiftQueryPModel> models)
        {
            // Batch version of GetSettlementShiftData: one request carries every model, and the
            // reply maps an int key to each query's DataSet. FillShiftDataFromROM2 looks up its
            // DTOs by those same keys. There is no exception handling, and a blank reply gives
            // null.
            var request = new BusinessRequest();
            request.MethodName = "GetSettlementShiftData2";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("queryList", models);
            request.Parameters.Add("OrganizationId", ShopConfig.Instance.ShopOrg);

            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string ret = this.RemoteCall(request, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                return this.DeserializeObject<Dictionary<int, DataSet>>(ret);
            }
            return null;
        }

        /// <summary>
        /// 日结上传当前营业日的消费单id列表
        /// </summary>
        /// <param name="businessDate">营业日</param>
        /// <param name="consumptionIds">消费单id列表</param>
        public void DaySettlementUploadConsumptionIds(DateTime businessDate, List<long> consumptionIds)
        {
            // The reply is discarded and any exception is only logged, so the caller is never told
            // whether the upload reached the remote side.
            try
            {
                var request = new BusinessRequest();
                request.MethodName = "DaySettlementUploadConsumptionIds";
                request.Parameters = new Dictionary<string, object>();
                // businessDate is added as a DateTime, not as a formatted string like the dates in
                // the other requests.
                request.Parameters.Add("businessDate", businessDate);
                request.Parameters.Add("consumptionIds", consumptionIds);
                request.Parameters.Add("OrganizationId", ShopConfig.Instance.ShopOrg);

                request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
                this.RemoteCall(request, true, 0);
            }
            catch (Exception ex)
            {
                LogUtil.Error("日结上传营业日的消费单id列表错误", ex);
            }
        }

        /// <summary>
        /// 获取交班表相关数据
        /// </summary>
        public DataSet GetSettlementDailyReportData(ShiftQueryPModel model)
        {
            // Same shape as GetSettlementShiftData, but bounded by BeginDate and EndDate with
            // their full time and narrowed by BusinessTimespanId. Exceptions propagate, and a
            // blank reply gives null.
            var request = new BusinessRequest();
            request.MethodName = "GetSettlementDailyReportData";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("UserId", model.UserId);
            request.Parameters.Add("SettlementId", model.SettlementId);
            // BeginDate and EndDate are formatted directly with ToString(format), which requires
            // non-nullable DateTime values on the model, so no MinValue fallback is applied to
            // them.
            request.Parameters.Add("BeginDate", model.BeginDate.ToString("yyyy-MM-dd HH:mm:ss"));
            request.Parameters.Add("EndDate", model.EndDate.ToString("yyyy-MM-dd HH:mm:ss"));
            request.Parameters.Add("StartTime", model.StartTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"));
            request.Parameters.Add("TerminalId", model.TerminalId);
            request.Parameters.Add("BusinessTimespanId", model.BusinessTimespanId);
            request.Parameters.Add("OrganizationId", ShopConfig.Instance.ShopOrg);

            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string ret = this.RemoteCall(request, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                return this.DeserializeObject<DataSet>(ret);
            }
            return null;
        }

        /// <summary>
        /// 获取交班用的SQL
        /// </summary>
        /// <param name="organizationId">门店组织ID</param>
        public string GetShiftSQL(int organizationId, List<int> listRechargeIds, List<int> listCreidtIds, List<int> listBookDepositIds, List<int> listCreditDetailIds, long settlementLogId)
        {
            // Null id lists are swapped for empty ones so the request carries an empty list in
            // their place.
            if (listRechargeIds == null)
            {
                listRechargeIds = new List<int>();
            }
            if (listCreidtIds == null)
            {
                listCreidtIds = new List<int>();
            }
            if (listBookDepositIds == null)
            {
                listBookDepositIds = new List<int>();
            }
            var request = new BusinessRequest();
            request.MethodName = "GetShiftSQL";
            request.Parameters = new Dictionary<string, object>();
            // organizationId comes from the caller here, whereas the other requests that send an
            // organization take it from ShopConfig.Instance.ShopOrg.
            request.Parameters.Add("organizationId", organizationId);
            request.Parameters.Add("listRechargeIds", listRechargeIds);
            request.Parameters.Add("listCreidtIds", listCreidtIds);
            request.Parameters.Add("settlementLogId", settlementLogId);
            request.Parameters.Add("listBookDepositIds", listBookDepositIds);
            request.Parameters.Add("listCreditDetailIds", listCreditDetailIds);
            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));

            // The reply text is returned unchanged; blank or whitespace-only replies become null.
            string ret = this.RemoteCall(request, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                return ret;
            }
            return null;
        }

        /// <summary>
        /// 获取交班数据
        /// </summary>
        public void FillShiftDataFromROM(ShiftQueryPModel model, ShiftDataAdapter adapter)
        {
            // Fetches and fills in one step: the DataSet goes straight into FillShiftDataAdapter,
            // which decides by table count which parts of the adapter get filled.
            DataSet ds = GetSettlementShiftData(model);
            FillShiftDataAdapter(ds, adapter);
        }

        /// <summary>
        /// 获取日结数据
        /// </summary>
        public void FillDailyReportDataFromROM(ShiftQueryPModel model, ShiftDataAdapter adapter)
        {
            // Uses the same filling path as FillShiftDataFromROM, so the daily-report DataSet is
            // read with the same table order as the shift DataSet.
            DataSet ds = GetSettlementDailyReportData(model);
            FillShiftDataAdapter(ds, adapter);
        }

        /// <summary>
        /// 【优化版本5.0】获取交班数据
        /// </summary>
        public void FillShiftDataFromROM2(List<ShiftQueryPModel> models, Dictionary<int, ROMShiftDTO> dtos)
        {
            // Instance is this same object, since the private constructor allows no other, so
            // calling through it is equivalent to calling on this.
            Dictionary<int, DataSet> dictionaryDataSet = Instance.GetSettlementShiftData2(models);
            foreach (var item in dictionaryDataSet.Keys)
            {
                // Each key in the reply picks the DTO with the same key from dtos and wraps it in
                // a fresh ReplaceShiftDataAdapter, so each query's tables fill only its own DTO.
                ShiftDataAdapter adapter = new ReplaceShiftDataAdapter(dtos[item]);
                DataSet ds = dictionaryDataSet[item];
                FillShiftDataAdapter(ds, adapter);
            }
        }

        /// <summary>
        /// Maps the DataSet tables, by index, onto adapter calls, with two layouts. Exactly three
        /// tables means deposit data only. Otherwise table 0 holds recharges, 1 recharge payments,
        /// 2 returned cards, 3 card flow ids, 4 to 6 deposits, and 7 tickets. Tables 8 to 10 hold
        /// credit totals, ids and payments, and 11 to 13 hold credit by customer, credit by member
        /// and credit detail ids. Each block is guarded by a minimum table count, and empty tables
        /// are skipped.
        /// </summary>
        private void FillShiftDataAdapter(DataSet ds, ShiftDataAdapter adapter)
        {
            List<DataTable> listDataTable = new List<DataTable>();
            // With exactly three tables they are read as the deposit trio and the method returns,
            // so the recharge branches below never see a three-table set.
            if (ds.Tables.Count == 3)
            {
                listDataTable.Add(ds.Tables[0]);
                listDataTable.Add(ds.Tables[1]);
                listDataTable.Add(ds.Tables[2]);
                FillDepositShiftDataAdapter(listDataTable, adapter);
                return;
            }

            if (ds.Tables.Count >= 1)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    decimal rCount = TryConvertUtil.ToDecimal(dr["recharge_num"], 0);
                    decimal rAmount = TryConvertUtil.ToDecimal(dr["recharge_money"], 0);
                    decimal nominalFee = TryConvertUtil.ToDecimal(dr["nominal_fee"], 0);
                    decimal rPerAmount = TryConvertUtil.ToDecimal(dr["preferential_money"], 0);

                    // Rows are routed by source first: a row whose source equals AddCardSources.ET
                    // goes to OnlineFillRecharge whatever its operate_type, and nominal_fee is not
                    // passed for it.
                    var source = TryConvertUtil.ToInt(dr["source"], 0);
                    var operateType = TryConvertUtil.ToInt(dr["operate_type"], 0);
                    if (source == (int)AddCardSources.ET)
                    {
                        adapter.OnlineFillRecharge(rCount, rAmount, rPerAmount);
                    }
                    else
                    {
                        // For other sources, operate_type picks the adapter call. PutCard also
                        // passes nominal_fee, DeductMoney goes to FillAdjust, and Recharge and
                        // PayMoney share FillRecharge. Any other operate_type value is skipped
                        // without error.
                        switch (operateType)
                        {
                            case (int)DALLALIN.RMS.DTO.Member.MemberAccountOperationType.PutCard:
                                adapter.FillSendCard(rCount, rAmount, nominalFee, rPerAmount);
                                break;
                            case (int)DALLALIN.RMS.DTO.Member.MemberAccountOperationType.DeductMoney:
                                adapter.FillAdjust(rCount, rAmount, rPerAmount);
                                break;
                            case (int)DALLALIN.RMS.DTO.Member.MemberAccountOperationType.Recharge:
                            case (int)DALLALIN.RMS.DTO.Member.MemberAccountOperationType.PayMoney:
                                adapter.FillRecharge(rCount, rAmount, rPerAmount);
                                break;
                        }
                    }
                }
            }
            if (ds.Tables.Count >= 2)
            {
                DataTable dt = ds.Tables[1];
                if (dt.Rows.Count > 0)
                {
                    // Each row becomes one ShiftPattern for the recharge payment breakdown; ToList
                    // below materializes the query once before handing it over.
                    var list = dt.AsEnumerable().Select(dr => new ShiftPattern
                    {
                        SltPatternId = TryConvertUtil.ToInt(dr["payment_pattern_id"], 0),
                        SltPatternCount = TryConvertUtil.ToDecimal(dr["pay_count"], 0),
                        SltPatternName = dr["payment_pattern_name"].ToString(),
                        SltPatternAmount = TryConvertUtil.ToDecimal(dr["pay_money"], 0),
                        SltActualIncome = TryConvertUtil.ToDecimal(dr["actual_income"], 0)
                    });

                    adapter.FillRechargeCash(list.ToList());
                }
            }
            if (ds.Tables.Count >= 3)
            {
                DataTable dt = ds.Tables[2];
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read, as a single summary of returned cards.
                    decimal noteCount = TryConvertUtil.ToDecimal(dt.Rows[0]["recharge_num"], 0);
                    decimal noteMoney = TryConvertUtil.ToDecimal(dt.Rows[0]["return_money"], 0);

                    adapter.FillReturnCard(noteCount, noteMoney);
                }
            }
            if (ds.Tables.Count >= 4)
            {
                DataTable dt = ds.Tables[3];
                if (dt.Rows.Count > 0)
                {
                    // detailIds is a deferred query, so each Select below converts the rows again.
                    // FillID keeps every id in row order, while FillCreatedBy gets distinct
                    // creators; for example, creators 3, 3 and 8 give [3, 8].
                    var detailIds = dt.AsEnumerable().Select(dr => new
                    {
                        Id = TryConvertUtil.ToInt(dr["card_money_flow_id"]),
                        CreatedBy = TryConvertUtil.ToInt(dr["created_by"])
                    });

                    adapter.FillID(detailIds.Select(t => t.Id).ToList());
                    adapter.FillCreatedBy(detailIds.Select(o => o.CreatedBy).Distinct().ToList());
                }
            }
            // Tables 4, 5 and 6 form the same deposit trio as the three-table layout. They reuse
            // listDataTable, which is still empty here because the three-table case returned
            // early.
            if (ds.Tables.Count >= 5)
            {
                listDataTable.Add(ds.Tables[4]);
                listDataTable.Add(ds.Tables[5]);
                listDataTable.Add(ds.Tables[6]);
                FillDepositShiftDataAdapter(listDataTable, adapter);
            }
            if (ds.Tables.Count >= 8)
            {
                DataTable dt = ds.Tables[7];
                if (dt.Rows.Count > 0)
                {
                    decimal requireCount = TryConvertUtil.ToDecimal(dt.Rows[0]["ticket_pay_num"], 0);
                    decimal requireAmount = TryConvertUtil.ToDecimal(dt.Rows[0]["pay_money"], 0);
                    adapter.FillTicket(requireCount, requireAmount);
                }
            }
            if (ds.Tables.Count >= 9)
            {
                DataTable dt = ds.Tables[8];
                if (dt.Rows.Count > 0)
                {
                    // Columns are read by position: column 1 goes in as the decimal amount and
                    // column 0 as the int count, so the column order of the reply matters here,
                    // not the names.
                    adapter.FillCreditAmount(TryConvertUtil.ToDecimal(dt.Rows[0][1], 0), TryConvertUtil.ToInt(dt.Rows[0][0], 0));
                }

                // Tables 9 and 10 are read under the same guard as table 8.
                dt = ds.Tables[9];
                if (dt.Rows.Count > 0)
                {
                    var detailIds = dt.AsEnumerable().Select(dr => new
                    {
                        Id = TryConvertUtil.ToInt(dr["credit_pay_bill_id"]),
                        CreatedBy = TryConvertUtil.ToInt(dr["created_by"])
                    });
                    adapter.FillCreditId(detailIds.Select(t => t.Id).ToList());
                    // FillCreatedBy is called again here with the creators of credit bills, so the
                    // adapter can receive creator ids from both table 3 and table 9 in one pass.
                    adapter.FillCreatedBy(detailIds.Select(o => o.CreatedBy).Distinct().ToList());
                }

                dt = ds.Tables[10];
                if (dt.Rows.Count > 0)
                {
                    // Same mapping as the recharge payments, plus coupon_money, which is stored as
                    // SltPatternVritualAmount.
                    var list = dt.AsEnumerable().Select(dr => new ShiftPattern
                    {
                        SltPatternId = TryConvertUtil.ToInt(dr["payment_pattern_id"], 0),
                        SltPatternCount = TryConvertUtil.ToDecimal(dr["pay_count"], 0),
                        SltPatternName = dr["payment_pattern_name"].ToString(),
                        SltPatternAmount = TryConvertUtil.ToDecimal(dr["pay_money"], 0),
                        SltActualIncome = TryConvertUtil.ToDecimal(dr["actual_income"], 0),
                        SltPatternVritualAmount = TryConvertUtil.ToDecimal(dr["coupon_money"], 0)
                    });
                    adapter.FillCreditCash(list.ToList());
                }
            }

            if (ds.Tables.Count >= 13)
            {
                // Tables 11, 12 and 13 are passed as a list of exactly three, which is the count
                // FillCreditCustomerAndMemberDataAdapter checks for.
                DataTable dtCreditAmountGroupByUnit = ds.Tables[11];
                DataTable dtCreditAmountGroupByMember = ds.Tables[12];
                DataTable dtCreditConsumeId = ds.Tables[13];

                FillCreditCustomerAndMemberDataAdapter(new List<DataTable>() { dtCreditAmountGroupByUnit, dtCreditAmountGroupByMember, dtCreditConsumeId }, adapter);
            }
        }

        /// <summary>
        /// Expects three tables in order: credit grouped by customer, credit grouped by member,
        /// then credit detail ids. Any other count does nothing, and a null or empty table skips
        /// only its own part.
        /// </summary>
        private void FillCreditCustomerAndMemberDataAdapter(List<DataTable> tables, ShiftDataAdapter adapter)
        {
            if (tables.Count == 3)
            {
                var dtCreditAmountGroupByUnit = tables[0];
                if (dtCreditAmountGroupByUnit != null && dtCreditAmountGroupByUnit.Rows.Count > 0)
                {
                    var lines = new List<DrpCreditCustomerLine>();
                    foreach (DataRow row in dtCreditAmountGroupByUnit.Rows)
                    {
                        var line = new DrpCreditCustomerLine
                        {
                            DrpCreditCustomerName = TryConvertUtil.ToString(row["customer_name"]),
                            DrpCreditCustomerNum = TryConvertUtil.ToInt(row["num"]),
                            DrpCreditCustomerAmount = TryConvertUtil.ToDecimal(row["amount"])
                        };
                        lines.Add(line);
                    }
                    adapter.FillCreditCustomer(lines);
                }

                var dtCreditAmountGroupByMember = tables[1];
                if (dtCreditAmountGroupByMember != null && dtCreditAmountGroupByMember.Rows.Count > 0)
                {
                    var lines = new List<DrpCreditMemberLine>();
                    foreach (DataRow row in dtCreditAmountGroupByMember.Rows)
                    {
                        var line = new DrpCreditMemberLine
                        {
                            DrpCreditMemberName = TryConvertUtil.ToString(row["member_name"]),
                            DrpCreditMemberNum = TryConvertUtil.ToInt(row["num"]),
                            DrpCreditMemberAmount = TryConvertUtil.ToDecimal(row["amount"])
                        };
                        lines.Add(line);
                    }
                    adapter.FillCreditMember(lines);
                }

                var dtCreitDetailId = tables[2];
                if (dtCreitDetailId != null && dtCreitDetailId.Rows.Count > 0)
                {
                    // The anonymous wrapper is unwrapped straight away, so the result is just the
                    // credit_detail_id values in row order.
                    var ids = dtCreitDetailId.AsEnumerable().Select(x => new
                    {
                        CreditDetailId = TryConvertUtil.ToInt(x["credit_detail_id"])
                    }).Select(x => x.CreditDetailId).ToList();
                    adapter.FillCreditDetailIdList(ids);
                }
            }
        }

        /// <summary>
        /// Takes three tables: a deposit summary, deposit payments by pattern, and deposit detail
        /// ids. All three must be present, since each is indexed without a count check.
        /// </summary>
        private void FillDepositShiftDataAdapter(List<DataTable> tables, ShiftDataAdapter adapter)
        {
            DataTable dt = tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first summary row is used, for count, amount and returned amount.
                int bdNum = TryConvertUtil.ToInt(dt.Rows[0]["deposit_num"], 0);
                decimal bdAmount = TryConvertUtil.ToDecimal(dt.Rows[0]["amount"], 0);
                decimal bdReceiveAmount = TryConvertUtil.ToDecimal(dt.Rows[0]["return_amount"], 0);
                adapter.FillBookDeposit(bdNum, bdAmount, bdReceiveAmount);
            }

            dt = tables[1];
            if (dt.Rows.Count > 0)
            {
                var list = dt.AsEnumerable().Select(dr => new ShiftPattern
                {
                    SltPatternId = TryConvertUtil.ToInt(dr["payment_pattern_id"], 0),
                    SltPatternCount = TryConvertUtil.ToDecimal(dr["pay_count"], 0),
                    SltPatternName = dr["payment_pattern_name"].ToString(),
                    SltPatternAmount = TryConvertUtil.ToDecimal(dr["pay_money"], 0),
                    SltActualIncome = TryConvertUtil.ToDecimal(dr["actual_income"], 0)
                });

                adapter.FillBookDepositCash(list.ToList());
            }

            dt = tables[2];
            if (dt.Rows.Count > 0)
            {
                // is_refund equal to 1 marks a refund, and any other value counts as a received
                // deposit. For example, rows with ids 5, 6 and 7 and is_refund 0, 1 and 0 send [5,
                // 7] to FillBookReceiveDepositId and [6] to FillBookReturnDepositId.
                var detailIds = dt.AsEnumerable().Select(dr => new
                {
                    Id = TryConvertUtil.ToInt(dr["book_deposit_id"]),
                    CreatedBy = TryConvertUtil.ToInt(dr["created_by"]),
                    IsRefund = TryConvertUtil.ToInt(dr["is_refund"], 0) == 1,
                });

                adapter.FillBookReceiveDepositId(detailIds.Where(t => !t.IsRefund).Select(t => t.Id).ToList());
                adapter.FillBookReturnDepositId(detailIds.Where(t => t.IsRefund).Select(t => t.Id).ToList());
                // Creator ids are gathered across received and refunded rows together, with
                // duplicates removed.
                adapter.FillBookDepositCreatedBy(detailIds.Select(o => o.CreatedBy).Distinct().ToList());
            }
        }

        /// <summary>
        /// Fetches per-card-type recharge totals between two business dates, both sent with their
        /// time part. Only the first table of the reply is read, giving one DrpCardTypeChargeSale
        /// per row.
        /// </summary>
        public List<DrpCardTypeChargeSale> GetCardTypeChargeList(DateTime beginBusinessDate, DateTime endBusinessDate)
        {
            // Created up front so that a blank reply or a reply with no tables gives an empty list
            // rather than null.
            var saleCards = new List<DrpCardTypeChargeSale>();

            var request = new BusinessRequest();
            request.MethodName = "GetCardTypeChargeSummary";
            request.Parameters = new Dictionary<string, object>();
            request.Parameters.Add("beginBusinessDate", beginBusinessDate.ToString("yyyy-MM-dd HH:mm:ss"));
            request.Parameters.Add("endBusinessDate", endBusinessDate.ToString("yyyy-MM-dd HH:mm:ss"));
            // The organization key here is "_organizationId", with a leading underscore, unlike
            // the "OrganizationId" key used by the other requests.
            request.Parameters.Add("_organizationId", ShopConfig.Instance.ShopOrg);

            request.Parameters.Add("shopKey", SecurityUtil.ConvertToMD5(ShopConfig.Instance.ShopKey));
            string ret = this.RemoteCall(request, true, 0);
            if (!string.IsNullOrWhiteSpace(ret))
            {
                DataSet ds = this.DeserializeObject<DataSet>(ret);
                if (ds.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        saleCards.Add(new DrpCardTypeChargeSale
                        {
                            DrpCardType = dr["card_type_name"].ToString(),
                            DrpChargeCount = TryConvertUtil.ToInt(dr["recharge_num"], 0),
                            DrpChargeAmount = TryConvertUtil.ToDecimal(dr["recharge_money"], 0),
                            DrpChargeGiveAmount = TryConvertUtil.ToDecimal(dr["preferential_money"], 0)
                        });
                    }
                }
            }

            return saleCards;
        }
    }
}
