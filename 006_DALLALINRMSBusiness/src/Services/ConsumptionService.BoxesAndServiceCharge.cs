/*
 * Handles packing boxes for takeaway dishes, service charges, manual item discounts, scan-pay
 * pre-saving and fee updates for a consumption. Most methods wrap their work in
 * ExecuteAmountLogic, which hands a lambda an order-amount logic object and a database client; any
 * result the lambda produces comes back from that call. Operation-log objects are created before
 * that call, filled in by the logic inside it, and passed to DataWriteRetryHelper only after the
 * awaited call returns. A few methods read configuration rows straight from Db with raw SQL or
 * QueryNo.
 */
using Flurl.Http;
using Flurl.Http.Configuration;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.Common;
using DALLALIN.RMS.Print;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;


namespace DALLALIN.RMS.Business.Services
{
    public partial class ConsumptionService
    {
        /// <summary>
        /// Flips the takeaway flag of every dish and then adds or removes packing boxes to match.
        /// If any dish has an empty or null UniKey, it returns before changing anything.
        /// </summary>
        private static async Task IsTakeOut(List<ShowOrderItemVModel> dishes, ConsumptionService service)
        {
            //是否外带
            if (dishes.Any(x => x.Item.UniKey == "" || x.Item.UniKey == null))
            {
                return;
            }
            foreach (var item in dishes)
            {
                // Turns 0 into 1 and 1 into 0.
                item.Item.IsTakeOut = 1 - item.Item.IsTakeOut;
            }
            // The first dish's new flag decides the branch for the whole list. If that dish is now
            // 0 (dine-in), the boxes are removed by order number; otherwise a box map is built for
            // each dish and added.
            if (dishes.FirstOrDefault().Item.IsTakeOut == 0)
            {
                await service.RemoveShopCartPackingBox(dishes.Select(x => x.OrderNo));
                return;
            }

            var itemBoxMap = new List<Dictionary<string, OrderItemData>>();
            foreach (var item in dishes)
            {
                var map = GetPackingBoxes(item.Item);
                itemBoxMap.Add(map);
            }
            await service.AddShopCartPackingBox(itemBoxMap);
        }

        /// <summary>
        /// 清除购物车打包盒记录
        /// </summary>
        public async Task RemoveShopCartPackingBox(List<string> groupUniKeys)
        {
            // Removes cart packing-box records one group key at a time. The lambda does
            // synchronous work and hands back a completed task.
            await ExecuteAmountLogic((logic, db) =>
            {
                foreach (var groupUniKey in groupUniKeys)
                {
                    logic.RemoveShopCartPackingBox(groupUniKey);
                }
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// 增加购物车打包盒记录
        /// </summary>
        public async Task AddShopCartPackingBox(Dictionary<string, OrderItemData> itemBoxMap)
        {
            // The false passed to ExecuteAmountLogic here differs from the default the other
            // wrappers use.
            await ExecuteAmountLogic((logic, db) =>
            {
                logic.AddShopCartPackingBox(itemBoxMap);
                return Task.CompletedTask;
            }, false);

        }





        /// <summary>
        /// 清除菜单记录的打包盒
        /// </summary>
        /// <returns></returns>
        public async Task RemoveOrderPackingBox(List<string> groupUniKeys)
        {

            await ExecuteAmountLogic(async (logic, db) =>
            {
                foreach (var groupUniKey in groupUniKeys)
                {
                    await logic.RemoveOrderPackingBox(groupUniKey);
                }
            });

        }

        /// <summary>
        /// Removes packing boxes order by order. Each failure is caught on its own, so one failing
        /// id does not stop the remaining ids.
        /// </summary>
        public async Task RemoveOrderPackingBoxByOrderIds(List<long> orderIds)
        {
            await ExecuteAmountLogic(async (logic, db) =>
            {
                foreach (var id in orderIds)
                {
                    try
                    {
                        await logic.ReMoveOrderPackingBoxByOrderId(id);
                    }
                    catch (Exception ex)
                    {
                    }
                }

            });
        }

        /// <summary>
        /// Reads the WeChat downgrade merchant id from the first non-deleted sys_config row. A null
        /// column becomes "0" before ToLongSafe converts it.
        /// </summary>
        public async Task<long> GetWeChatMchId()
        {
            string tableName = $"sys_config";
            string query = $"SELECT wechat_downgrade_merchant_id FROM {tableName} where is_del=0 LIMIT 1";
            var weChatMchId = await Db.SqlQueryable<string>(query).FirstAsync();
            return (weChatMchId ?? "0").ToLongSafe();
        }

        /// <summary>
        /// 更新账单实付费用，长期执行中
        /// </summary>
        /// <param name="feeId"></param>
        /// <returns></returns>
        public async Task UpdateOrderFeePaidAmount(long feeId, SqlSugarClient db = null)
        {
            // The optional db is forwarded to ExecuteAmountLogic, and the update runs on the
            // client the lambda receives. If no fee in logic.OrderFees matches feeId, nothing is
            // written.
            await ExecuteAmountLogic(async (logic, db) =>
                {
                    var fee = logic.OrderFees.FirstOrDefault(x => x.Id == feeId);
                    if (fee != null)
                    {
                        // Copies the in-memory fee data into the persisted PosOrderFeeInfo shape
                        // so that Updateable can write it.
                        var model = fee.CopyFrom<OrderFeeData, PosOrderFeeInfo>();
                        await db.Updateable(model).ExecuteCommandAsync();
                    }
                }, true, db);
        }

        /// <summary>
        /// 扫码支付预先保存
        /// 微信支付宝台卡扫码支付 需要提前创建出paydetails并存储 支付宝与微信使用的byopenApi的 method
        /// </summary>
        public async Task<PosConsumptionPayInfo> ScanPayPreSave(ScanPayParamVModel param, CancellationSourceWithReason cancelToken)
        {
            // payResult is assigned inside the lambda, so after the await it is non-null only if
            // the lambda actually ran.
            ConsumptionPreSaveResult payResult = null;
            var result = await ExecuteAmountLogic((logic, db) =>
            {
                payResult = new ConsumptionPreSaveResult();
                return Task.FromResult(logic.ScanPayPreSave(param, payResult));
            });

            // The Flurl request is tied to the cancel token only when both the pay info and the
            // pre-save result exist.
            if (result != null && payResult != null)
            {
                CancelFlurlRequest(cancelToken, result, payResult);
            }
            return result;
        }

        /// <summary>
        /// 手动改菜折
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        /// <exception cref="FailException"></exception>
        public async Task ManualItemDiscount(ManualItemDiscountParamVModel val)
        {
            var oplog = new PosOperateLogInfo()
            {
                OperateType = (int)OperateLogEnum.ItemDiscount,
            };
            var oplog2s = new List<PosOperateLogInfo>();
            // Authentication runs inside the amount logic. A failed check throws FailException
            // before any discount is applied, and oplog and oplog2s stay unfilled.
            await ExecuteAmountLogic((logic, db) =>
            {
                //审核
                var check = logic.DiscountAuthenticate(OperaterType.Pos, val.OprateManualFree, val.OprateManualFreePassword);
                if (check == false)
                {
                    throw new FailException("审核不通过");
                }
                logic.ManualItemDiscount(val, oplog, oplog2s);
                return Task.CompletedTask;
            });
            // Both logs are queued only after the awaited logic call has returned.
            DataWriteRetryHelper.DataSending(oplog);
            DataWriteRetryHelper.DataSending(oplog2s);
        }





        public async Task ChangeConsumptionServiceCharge(long consumptionid, int servicechargestatus)
        {
            var oplog = new PosOperateLogInfo()
            {
                OperateType = (int)OperateLogEnum.DiscountServiceCharge,//免服务费
            };
            // The logic applies the requested service-charge status and records the change in
            // oplog.
            await ExecuteAmountLogic(async (logic, db) =>
            {
                await logic.ChangeConsumptionServiceCharge(consumptionid, servicechargestatus, oplog);
            });
            DataWriteRetryHelper.DataSending(oplog);
        }




        /// <summary>
        /// Builds the map of packing-box entries for one dish. Keys come from UniKey.AddTakeOut,
        /// and TryAdd keeps the first entry for a duplicate key.
        /// </summary>
        private static Dictionary<string, OrderItemData> GetPackingBoxes(OrderItemDTo item)
        {
            var map = new Dictionary<string, OrderItemData>();
            // For a set meal, each sub item gets an entry keyed by its CategoryId, with Num equal
            // to the dish count times the sub-item count. For example, 2 sets of a meal holding 3
            // of a sub item give 6. Two sub items that share a category keep only the first.
            if (item.SetmealItems?.Any() ?? false)
            {
                foreach (var setmealItem in item.SetmealItems)
                {
                    map.TryAdd(item.UniKey.AddTakeOut(setmealItem.CategoryId), new OrderItemData { ItemId = setmealItem.ItemId, ParentItemId = setmealItem.ParentItemId, IsSetMealSubItem = 1, SetmealItem = 0, UniKey = item.UniKey, Num = item.Num * setmealItem.Num });
                }
                if (item.PackingBoxDetailItem != null && item.PackingBoxDetailItem.Any())
                {
                    foreach (var packingBoxItem in item.PackingBoxDetailItem)
                    {
                        map.TryAdd(item.UniKey.AddTakeOut(packingBoxItem.ItemId), packingBoxItem);
                    }
                }
                return map;
            }
            // For a dish that is not a set meal but has box details, each box is added, then the
            // dish itself is added under its CategoryId. Its ItemId becomes 0 when null, its
            // ParentItemId is 0 taken from TmpId, and Num equals the dish count. A dish with
            // neither set-meal items nor boxes yields an empty map.
            if (item.PackingBoxDetailItem != null && item.PackingBoxDetailItem.Count > 0)
            {
                foreach (var packingBoxItem in item.PackingBoxDetailItem)
                {
                    map.TryAdd(item.UniKey.AddTakeOut(packingBoxItem.ItemId), packingBoxItem);
                }

                var existMealItem = new PosOrderItemToppingInfo()
                {
                    ItemId = item.ItemId,
                    ItemName = item.ItemName,
                    Price = decimal.Zero,
                    Status = 0,
                    Num = 1,
                    SetmealItem = 1,
                    TmpId = Convert.ToInt64(0),
                };
                existMealItem.UseTags.AddRange(item.UseTags);
                map.TryAdd(item.UniKey.AddTakeOut(item.CategoryId), new OrderItemData { ItemId = item.ItemId ?? 0, ParentItemId = existMealItem.TmpId, IsSetMealSubItem = 1, SetmealItem = 0, UniKey = item.UniKey, Num = item.Num * 1 });
                return map;
            }

            return map;
        }

        /// <summary>
        /// Checks the global settings before re-applying the service charge. The newest sys config
        /// row must exist and have AutoCharge equal to 1.
        /// </summary>
        public async Task ResetConsumptionServiceCharge(long consumptionId)
        {
            var results = Db.SqlQueryable<SysConfigInfo>($" select * from {Db.ServerConfig.TableName} order by id desc LIMIT 1 ").ToList();
            if (results == null || results.Count <= 0)
            {
                throw new FailException($"未能找到全局配置");
            }
            if (results[0].AutoCharge != 1)
            {
                throw new FailException($"未配置服务费");
            }
            // ChargeChoose 3 is rejected; the error message calls this a fixed service charge that
            // needs no re-application.
            if (results[0].ChargeChoose == 3)
            {
                throw new FailException($"固定服务费无需重新应用服务费");
            }
            //获取最新费用配置
            var flags = Db.SqlQueryable<SysChargeConfigInfo>($" select * from {Db.ChargeConfig.TableName} where is_del=0 and config_id=1 order by id desc LIMIT 1 ").ToList();
            if (flags == null || flags.Count <= 0)
            {
                throw new FailException($"未找到费用配置");
            }
            await ExecuteAmountLogic((logic, db) =>
            {
                logic.ResetConsumptionServiceCharge(consumptionId);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Returns the Rules value of the first non-deleted charge option with ConfigId 1. If there
        /// is none, it throws FailException.
        /// </summary>
        public decimal GetServiceChargeRatio()
        {
            var options = Db.QueryNo<SysChargeOptionInfo>(SysChargeOptionInfo._.IsDel == 0 && SysChargeOptionInfo._.ConfigId == 1);
            if (options == null || options.Count <= 0)
            {
                throw new FailException($"未能找到服务费配置");
            }
            return options[0].Rules;
        }
    }
}
