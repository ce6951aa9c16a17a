/*
 * Builds image query strings for dishes, the merchant logo and the Mpos logo, and keeps two small
 * tables: device requests (DCBLastRequestInfo) and pending table calls. Every method goes through
 * the repositories and data manager inherited from BaseBiz, and callers reach the one shared
 * object through Instance. Image links are relative query strings made from an upload type, the
 * bare file name (Path.GetFileName drops the directory) and a folder name. Several writers read
 * the staff id from ServiceContext.Current, so they need a logged-in context.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Business.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using static DALLALIN.RMS.DTO.DictionaryDataKeys;

namespace DALLALIN.RMS.Business
{
    public class BasicDataBiz: BaseBiz
    {
        private static readonly object obj = new object();
        private static BasicDataBiz _instance;
        /// <summary>
        /// Creates the shared instance lazily with double-checked locking. The outer null test
        /// skips the lock once the instance exists, and the inner test keeps two threads that both
        /// passed the outer test from each building one.
        /// </summary>
        public static BasicDataBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BasicDataBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private BasicDataBiz() {}

        /// <summary>
        /// Inner-joins every dish from DishBiz with the active images (status_code 1) on ImageId. A
        /// dish with no matching image is left out, and an image shared by several dishes yields
        /// one entry per dish. For example, Img1 "photos/a.png" gives BigImage
        /// "?upLoadImgType=&lt;Dish value&gt;&amp;imageName=a.png&amp;imageFolder=Img1".
        /// </summary>
        public List<DishImageViewModel> GetDishImages()
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("status_code", 1));
            List<DishInfo> dishList = DishBiz.Instance.FindAllDishList();
            List<BiImageInfo> imageList = GetRepository<BiImageInfo>().ListModel(conditions);
            string imageUrl = "?upLoadImgType={0}&imageName={1}&imageFolder={2}";
            List<DishImageViewModel> viewModelList = dishList.Join(imageList, d => d.ImageId, i => i.ImageId, (d, i) => {
                // A pair with any of the three paths blank becomes null here, so a dish is
                // returned only when all three sizes exist; RemoveAll below drops the nulls.
                if (string.IsNullOrWhiteSpace(i.Img1) || string.IsNullOrWhiteSpace(i.Img2) || string.IsNullOrWhiteSpace(i.Img3)) return null;
                return new DishImageViewModel()
                {
                    DishId = d.DishId,
                    BigImage = string.Format(imageUrl, (int)UpLoadImgType.Dish, Path.GetFileName(i.Img1), "Img1"),
                    MidImage = string.Format(imageUrl, (int)UpLoadImgType.Dish, Path.GetFileName(i.Img2), "Img2"),
                    SmallImage = string.Format(imageUrl, (int)UpLoadImgType.Dish, Path.GetFileName(i.Img3), "Img3"),
                };
            }).ToList();
            viewModelList.RemoveAll(o => o == null);
            return viewModelList;
        }

        /// <summary>
        /// 获取商家Logo图片
        /// </summary>
        /// <returns></returns>
        public List<MerchantLogoInfoViewModel> GetMerchantLogoImages()
        {
            // Constructing the collection loads the iPad dictionary rows. Its indexer throws if
            // "ipad_log_ico" is not an allowed iPad key, and it returns an empty string when no
            // row holds it, which the conversion turns into the fallback 0.
            IDataDictionCollect config = new IpadConfigKeyValueCollect();
            var imageItem = GetRepository<BiImageInfo>().GetModel(TryConvertUtil.ToInt(config["ipad_log_ico"], 0));
            string url = "?upLoadImgType={0}&imageName={1}&imageFolder=Img1";
            // Logo types 1 and 2 are built from the same image record, and each path is empty when
            // no record was found.
            return new List<MerchantLogoInfoViewModel>() { 
                new MerchantLogoInfoViewModel(){LogoType=1,Path=imageItem == null ? string.Empty : string.Format(url, (int)UpLoadImgType.IpadLogo, Path.GetFileName(imageItem.Img1))},
                new MerchantLogoInfoViewModel(){LogoType=2,Path=imageItem == null ? string.Empty : string.Format(url, (int)UpLoadImgType.IpadLogo, Path.GetFileName(imageItem.Img1))},
            };
        }

        /// <summary>
        /// Reads the logo image id from the active dictionary row and builds its Img1 query string.
        /// It returns an empty string when the id is not positive or no image record matches.
        /// </summary>
        public string GetMposLogoPath() 
        {
            string sql = "SELECT data_value FROM dictionary_data WHERE data_type=1001 AND data_key='MposLogo' AND status_code=1";
            int imageId = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql), 0);
            if (imageId > 0)
            {
                var imageItem = GetRepository<BiImageInfo>().GetModel(imageId);
                string url = "?upLoadImgType={0}&imageName={1}&imageFolder=Img1";
                url = imageItem == null ? string.Empty : string.Format(url, (int)UpLoadImgType.Dish, Path.GetFileName(imageItem.Img1));
                return url;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup, but returns the image record itself, or null when no positive id is stored.
        /// </summary>
        public BiImageInfo GetMposLogoImage()
        {
            string sql = "SELECT data_value FROM dictionary_data WHERE data_type=1001 AND data_key='MposLogo' AND status_code=1";
            int imageId = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sql), 0);
            if (imageId > 0)
            {
               return GetRepository<BiImageInfo>().GetModel(imageId);
            }
            return null;
        }

        /// <summary>
        /// Saves the new request and deletes every earlier request with the same device number and
        /// last command text, all in one transaction, so only the newest remains for that pair. The
        /// matches are read before the insert, so the new row is never among those deleted. On any
        /// failure the transaction is rolled back, the error is logged, and a BusinessException
        /// carrying the original message is thrown.
        /// </summary>
        public void CreateDCBRequest(DCBLastRequestInfo model)
        {
            if (model == null)
            {
                throw new BusinessException("数据有误");
            }
            var list= GetDCBRequestList().FindAll(f => f.LastCommandText==model.LastCommandText&& f.DeviceNO==model.DeviceNO);
            model.CreatedOn = RMSDateTime.Now;
            model.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            try
            {
                DbUtil.DataManager.BeginTransaction();
                GetRepository<DCBLastRequestInfo>().Create(model);
                if (list != null)
                {
                    list.ForEach(r => {
                        GetRepository<DCBLastRequestInfo>().Delete(r.DCBRequestId);
                    }); 
                }
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception exp)
            {
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("点菜宝请求保存出现错误", exp);
                throw new BusinessException("操作出现错误，" + exp.Message);
            }
        }

        /// <summary>
        /// Needs a current user. Only the is_ok and command_text columns are passed to the update.
        /// </summary>
        public void UpdateDCBRequest(DCBLastRequestInfo model)
        {
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = RMSDateTime.Now;
            GetRepository<DCBLastRequestInfo>().Update(model, "is_ok,command_text");
        }

        public void DeleteDCBRequest(int requestId)
        {
            GetRepository<DCBLastRequestInfo>().Delete(requestId);
        }

        public void DeleteDCBRequest(string deviceNo)
        {
            // Null becomes an empty string, and backslashes and single quotes are doubled before
            // the value is placed inside the quoted SQL literal.
            string safeDeviceNo = (deviceNo ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
            DbUtil.DataManager.IData.ExecuteNonQuery("DELETE FROM dcb_request WHERE device_no='" + safeDeviceNo+"'");
        }

        /// <summary>
        /// 获取点菜宝请求信息
        /// </summary>
        public List<DCBLastRequestInfo> GetDCBRequestList()
        {
            return GetRepository<DCBLastRequestInfo>().ListModel(); 
        }

        /// <summary>
        /// 查询 访问员(客户)呼叫列表
        /// </summary>
        public List<TableCallInfo> GetTableCallList()
        {
            ConditionCollection conditions = new ConditionCollection();
            // Only calls whose is_processed is 0 are returned.
            conditions.Add(new Condition("is_processed", 0));

            return GetRepository<TableCallInfo>().ListModel(conditions);
        }

        /// <summary>
        /// 创建 访问员(客户)呼叫
        /// </summary>
        public void CreateTableCall(TableCallInfo model)
        {
            if (model == null)
            {
                throw new BusinessException("数据有误");
            }
            model.CreatedOn = DateTime.Now;
            // The creator falls back to 0 when there is no service context.
            model.CreatedBy = ServiceContext.Current == null ? 0 : (int)ServiceContext.Current.User.StaffId;
            GetRepository<TableCallInfo>().Create(model);
        }

        /// <summary>
        ///  更新为已处理
        /// </summary>
        /// <param name="model"></param>
        public void UpdateTableCall(TableCallInfo model)
        {
            // Needs ServiceContext.Current with a user; only is_processed is passed to the update.
            model.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.ModifiedOn = DateTime.Now;
            GetRepository<TableCallInfo>().Update(model, "is_processed");
        }

        /// <summary>
        /// 忽略所有请求
        /// </summary>
        public void IgnoreAllTableCall()
        {
            // Marks every pending call as processed and writes them all back in a single Update
            // call.
            List<TableCallInfo> list = GetTableCallList();
            foreach (var item in list)
            {
                item.IsProcessed = 1;
            }
            GetRepository<TableCallInfo>().Update(list);
        }
    }
}
