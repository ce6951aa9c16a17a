/*
 * Adapts CanDaoApi to one stored binding: a persisted binder record supplies the access key,
 * secret and third-party store id, and each operation builds a fresh CanDaoApi from them.
 * InitBinder loads that record at construction and again after Bind or UnBind, so the properties
 * always reflect the saved state. Without a binding, the key and secret come back empty and any
 * remote call fails in the CanDaoApi constructor; GetStores is the exception, since it takes
 * credentials directly so stores can be listed before binding. The auto-accept switch is kept in
 * the system key-value settings rather than in the binder.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 餐道 接口
    /// </summary>
    public class CanDaoApiService
    {
        public const int platform = 1;

        /// <summary>
        /// Replaced by InitBinder in the constructor, so the initializer only matters if loading
        /// throws before the assignment.
        /// </summary>
        private JuTakeoutBinderInfo binder = new JuTakeoutBinderInfo();

        /// <summary>
        /// Private, so instances come only from CreateService, and each one loads the binder fresh.
        /// </summary>
        private CanDaoApiService() 
        {
            InitBinder();
        }

        /// <summary>
        /// A failure while loading is logged and swallowed. The binder then stays at its previous
        /// value, or becomes an empty record when none is found.
        /// </summary>
        private void InitBinder()
        {
            try
            {
                this.binder = DALLALIN.RMS.Business.JuTakeoutBiz.Instance.GetBinder((int)TakeoutPlatformEnum.CanDao);
            }
            catch (Exception ex) 
            {
                LogUtil.Error("获取餐道出现错误",ex);
            }
            // Guarantees a non-null binder after every reload, so later property reads and Bind
            // can use it directly.
            if (this.binder == null)
            {
                this.binder = new JuTakeoutBinderInfo();
            }
        }

        /// <summary>
        /// Yields an empty string when unbound. Passing that to CanDaoApi throws MessageException.
        /// </summary>
        public string AccessKey
        {
            get
            {
                if (this.binder == null ||this.binder.AccessKey == null)
                {
                    return string.Empty;
                }
                return this.binder.AccessKey;
            }
        }

        /// <summary>
        /// 解绑餐道
        /// </summary>
        public void UnBind()
        {
            // Does nothing when no complete binding exists.
            if (!this.IsBind) 
            {
                return;
            }
            try
            {
                // The binder row and all dishes bound to this platform are deleted together, so
                // neither remains without the other.
                Business.Infrastructure.DbUtil.DataManager.BeginTransaction();
                JuTakeoutBiz.Instance.DeleteBinder(this.binder.BinderId);
                JuTakeoutBiz.Instance.DeleteBindDishes((int)TakeoutPlatformEnum.CanDao);
                Business.Infrastructure.DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back and rethrows. The in-memory binder is then not reloaded and still
                // shows the old binding.
                Business.Infrastructure.DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("解绑错误", ex);
                throw;
            }

            // After a successful delete, the reload finds no record, so IsBind becomes false.
            this.InitBinder();

        }

        /// <summary>
        /// 餐道绑定
        /// </summary>
        /// <param name="accessKey"></param>
        /// <param name="secret"></param>
        /// <param name="store"></param>
        public void Bind(string accessKey, string secret,DTO.DataModel.CanDao.Stores.Store store)
        {
            // Platform is set only on an unbound record. An existing binder keeps its identity and
            // is overwritten in place.
            if (!this.IsBind) 
            {
                this.binder.Platform = (int)TakeoutPlatformEnum.CanDao;
            } 
            this.binder.AccessKey = accessKey;
            this.binder.Secret = secret;
            // The store id is stored as text and parsed back by StoreId.
            this.binder.ThirdStoreId = store.storeId.ToString();
            DALLALIN.RMS.Business.JuTakeoutBiz.Instance.Save(this.binder);

            // Reloads so the properties reflect what was saved, not just the values assigned
            // above.
            this.InitBinder();
        }

        public string Secret
        {          
            get 
            {
                if (this.binder == null || this.binder.Secret == null)
                {
                    return string.Empty;
                }
                return this.binder.Secret;
            }
        }

        /// <summary>
        /// Returns 0 when the store id is missing or does not parse as a number, so remote calls
        /// would then target store "0".
        /// </summary>
        public long StoreId
        {
            get
            {
                if (this.binder == null || this.binder.ThirdStoreId == null)
                {
                    return 0L;
                }
                return TryConvertUtil.ToBigInt(this.binder.ThirdStoreId, 0L);
            }
        }

        public static CanDaoApiService CreateService() 
        {
            return new CanDaoApiService();
        }

        /// <summary>
        /// 是否已经绑定
        /// </summary>
        public bool IsBind
        {
            get 
            {
                // All three values must be non-blank. A record with only a key and secret counts
                // as unbound.
                return (this.binder != null && !string.IsNullOrWhiteSpace(binder.AccessKey) && !string.IsNullOrWhiteSpace(binder.Secret) && !string.IsNullOrWhiteSpace(binder.ThirdStoreId));
            }
        }

        /// <summary>
        /// 获取门店
        /// </summary>
        /// <returns></returns>
        public List<DTO.DataModel.CanDao.Stores.Store> GetStores(string accessKey, string secret)
        {
            // Uses the caller's credentials, not the stored ones, so this works before Bind. Blank
            // values still throw in the CanDaoApi constructor.
            var api = new CanDaoApi(accessKey,secret);
            return api.GetStores();
        }

       
        /// <summary>
        /// 获取菜品
        /// </summary>
        /// <returns></returns>
        public List<DTO.DataModel.CanDao.GetProductMenuResult.BigCategory> GetProductMenu() 
        {
            // Uses the stored credentials. When unbound, both are empty and this line throws.
            var api = new CanDaoApi(AccessKey, Secret);
            var result = api.GetProductMenu(this.StoreId.ToString());
            // Only the top-level category list is returned from the menu result.
            return result.bigCategory;
        }

        /// <summary>
        /// 获取未读订单
        /// </summary>
        /// <param name="type">取类型 0.全部订单 1.新订单  2.商家已读 3.商家接单 4.商家拒绝接单 5.备餐完成 6.骑士接单 7.送餐完成 15.退单申请中 16.退单成功 17.退单驳回 18.下单失败（餐道）  22.约时单   23约时单预出餐（错峰出餐）24，退款成功 25线下已支付 26已催单 27预结算（老格式） 28预结算新（骑士信息）</param>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetUnReadOrderResult.Root GetUnreadOrder(int type,DateTime lastRequestTime)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            // Passes lastRequestTime through, so DateTime.MinValue triggers CanDaoApi's one-hour
            // fallback window.
            return api.GetUnreadOrder(type,this.StoreId.ToString(),lastRequestTime);
        }

        /// <summary>
        /// 拉取退款单
        /// </summary>
        public DTO.DataModel.CanDao.GetRefundApplyResult.Root GetRefundApply(DateTime lastRequestDate)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            return api.GetRefundApplyByBrandId(this.StoreId.ToString(), lastRequestDate);

        }

        /// <summary>
        /// 接单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public void ExtAcceptOrder(long orderId)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            api.ExtAcceptOrder(orderId);
        }

        /// <summary>
        /// 同意退款
        /// </summary>
        /// <param name="orderId"></param>
        public void AgreeRefund(long orderId)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            // Status 3 with an empty reason is what this class sends to agree to a refund.
            api.MerHandleOrderRefund(orderId, 3, string.Empty);
        }

        /// <summary>
        /// 拒绝退款
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="remark"></param>
        public void RefuseRefund(long orderId,string remark)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            // Status 4 carries the remark as the refusal reason.
            api.MerHandleOrderRefund(orderId, 4, remark);
        }

        /// <summary>
        /// 餐道获取订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetOrderResult.Root GetOrder(string orderId)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            return api.GetOrder(orderId);
        }

        /// <summary>
        /// 外卖订单备餐完成
        /// </summary>
        /// <param name="orderId">订单ID</param>
        public void ExtFinishOrder(long orderId)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            api.ExtFinishOrder(orderId);
        }

        public void SetReadyTime(string orderId)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            // Always reports the current RMSDateTime.Now as the ready time, and treats orderId as
            // not an external id.
            api.SetReadyTime(orderId, false, RMSDateTime.Now);
        }

        /// <summary>
        /// 反馈订单已读
        /// </summary>
        /// <param name="type"></param>
        /// <param name="orderIds"></param>
        public void OrderReadCallback(int type,List<string> orderIds)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            api.OrderReadCallback(type, orderIds);
        }

        /// <summary>
        /// 获取门店信息
        /// </summary>
        /// <returns></returns>
        public DTO.DataModel.CanDao.GetStoreInfoResult.Root GetStoreInfo()
        {
            var api = new CanDaoApi(AccessKey, Secret);
            // The long StoreId is cast to int for this call.
            return api.GetStoreInfo((int)this.StoreId);
        }

        /// <summary>
        /// 获取是否忙碌 true忙碌
        /// </summary>
        /// <returns></returns>
        public bool IsBusy()
        {
            // Each call makes a fresh remote store-info request; nothing is cached.
            var result = this.GetStoreInfo();
            return result.isBusy;
        }

        /// <summary>
        /// 修改忙碌状态
        /// </summary>
        /// <param name="busy">true忙碌</param>
        public void UpdateBusyStatus(bool busy)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            // Sends the single bound store, cast to int, to the remote busy switch.
            api.UpdateBusy((int)this.StoreId, busy);
        }

        /// <summary>
        /// 自动接单
        /// </summary>
        /// <param name="enable"></param>
        public static void SetAutoConfirmOrder(bool enable)
        {
            ConfigKeyValueCollect systemKeyVal = new SystemKeyValueCollect();
            // Stored as "1" or "0". Reads go through IsAutoTakeOrder.
            systemKeyVal["EnabledCdAutoAcceptOrder"] = enable ? "1" : "0";
        }

        /// <summary>
        /// 获取备注分组
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="pid">31备注分组 32备注编辑</param>
        public DTO.DataModel.CanDao.GetGroupDataResult.Root GetGroupData( int menuId, int pid)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            return api.GetGroupData((int)this.StoreId, menuId, pid);
        }

        /// <summary>
        /// 是否自动接单
        /// </summary>
        /// <returns></returns>
        public static bool IsAutoTakeOrder()
        {
            ConfigKeyValueCollect systemKeyVal = new SystemKeyValueCollect();
            // Any value other than "1", including a missing one, counts as disabled.
            return systemKeyVal["EnabledCdAutoAcceptOrder"] == "1";
        }

        /// <summary>
        /// 骑手信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="deliverName"></param>
        /// <param name="deliverPhone"></param>
        public void ReceiveDeliveryInfo(long orderId, string deliverName, string deliverPhone)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            api.ReceiveDeliveryInfo(orderId, deliverName, deliverPhone);
        }


        /// <summary>
        /// 外卖取消订单
        /// </summary>
        /// <param name="orderId">外卖订单号</param>
        /// <param name="remark"></param>
        public void ExtApiCancelOrder(string orderId, string remark)
        {
            var api = new CanDaoApi(AccessKey, Secret);
            api.ExtApiCancelOrder(orderId, remark);
        }

        /// <summary>
        /// 外卖来源渠道
        /// </summary>
        /// <param name="fromTypeEnum"></param>
        /// <returns></returns>
        public static string GetTakeoutFromType(CanDaoFromTypeEnum fromTypeEnum)
        {
            // Returns the text of the enum member's description attribute.
            return EnumDescriptionAttribute.GetDescription(fromTypeEnum);
        }

        public static string GetTakeoutFromType(int fromType)
        {
            // The cast does not check that fromType is a defined member of CanDaoFromTypeEnum.
            return GetTakeoutFromType((CanDaoFromTypeEnum)fromType);
        }

    }
}
