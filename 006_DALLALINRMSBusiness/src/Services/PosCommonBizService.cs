using DALLALIN.RMS.Business.Dals;
using SqlSugar;

namespace DALLALIN.RMS.Business.Services
{
    /// <summary>
    /// Pos一体机公共业务服务层
    /// </summary>
    public class PosCommonBizService
    {
        #region 外卖唯一标识相关业务

        /// <summary>
        /// 根据设备SN获取外卖唯一标识信息
        /// </summary>
        /// <param name="deviceSn">设备SN</param>
        /// <returns>外卖唯一标识信息</returns>
        public async Task<List<TpTakeoutPosBinderInfo>> GetByDeviceSn(string deviceSn)
        {
            // Returns every binding of the device, one per takeout type, selected or not.
            return await new CommonBusiness().QueryAsync<TpTakeoutPosBinderInfo>(t => t.DeviceSn == deviceSn, 0);
        }

        /// <summary>
        /// 设置外卖唯一标识为当前使用的
        /// </summary>
        /// <param name="deviceSn">设备SN</param>
        /// <param name="selected">是否选中</param>
        /// <param name="takeoutType">外卖类型</param>
        public async Task SetToCurrentBinder(string deviceSn, bool selected, int takeoutType)
        {
            // Checked before any database work, so an empty or whitespace SN never reaches the
            // query or the insert.
            if (string.IsNullOrWhiteSpace(deviceSn))
            {
                throw new MessageException("唯一标识不能为空");
            }

            CommonBusiness bll = new CommonBusiness();
            SqlSugarClient db = bll.GetDb();
            // The context opens its transaction only when none is active on the connection;
            // uow.Commit is what keeps the reset and the update together.
            using (var uow = db.CreateContext(db.Ado.IsNoTran()))
            {
                try
                {
                    // 先查询一体机已经绑定的外卖唯一标识
                    TpTakeoutPosBinderInfo? item = await bll.QueryFirstOrDefaultAsync<TpTakeoutPosBinderInfo>(t =>
                        t.DeviceSn == deviceSn && t.TakeoutType == takeoutType);

                    if (selected)
                    {
                        // 如果选中，则当前外卖类型下其他唯一标识设置为未选中
                        // The reset clears is_selected for every row of this takeout type,
                        // this device's row included, so the insert or update below must run
                        // after it to leave this row selected.
                        string sql = "UPDATE tp_takeout_pos_binder SET is_selected=0 WHERE takeout_type=@TakeoutType";
                        await db.Ado.ExecuteCommandAsync(sql, new { TakeoutType = takeoutType });
                    }

                    // 未绑定则新建绑定记录
                    if (item == null)
                    {
                        // A new binding is inserted with the requested state; when selected, the
                        // other bindings of the same type are reset first.
                        item = new TpTakeoutPosBinderInfo()
                        {
                            CreatedOn = DateTime.Now,
                            IsSelected = selected ? PosBinderSelectedEnum.Selected : PosBinderSelectedEnum.NoSelected,
                            LastAccessTime = DateTime.Now,
                            DeviceSn = deviceSn,
                            Id = SnowFlakeUtil.GetId(),
                            TakeoutType = takeoutType
                        };

                        await bll.CreateAsync(item);
                    }
                    else
                    {
                        // 已绑定则更新选中状态
                        item.IsSelected = selected ? PosBinderSelectedEnum.Selected : PosBinderSelectedEnum.NoSelected;

                        // 修改该唯一标识的选中状态
                        await bll.UpdateAsync<TpTakeoutPosBinderInfo>(item, fields: new string[] { "IsSelected" });
                    }

                    uow.Commit();
                    item = null;
                }
                catch (Exception e)
                {
                    // Failures are logged and rethrown, so callers still see the original
                    // exception; leaving the using block without Commit does not apply the
                    // changes.
                    LogUtil.Error("设置外卖唯一标识错误", e);
                    throw;
                }
            }
        }

        #endregion
    }
}
