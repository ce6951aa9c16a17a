/*
 * Looks up, for one employee, the minimum and maximum discount rate per dish type from employee
 * discount settings that are active and audited (audit_status 2). The settings must also be
 * scheduled for today's weekday and apply either to all shops or to this shop's organization. Each
 * result row becomes an EmployeeDiscountSettingVModel. A non-positive staff id, an empty result or
 * any exception all give an empty list, and exceptions are logged.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.User
{
    public class EmployeeDiscountSettingBiz:BaseBiz
    {
        private static readonly object obj = new object();
        private static EmployeeDiscountSettingBiz _instance = null;
        public static EmployeeDiscountSettingBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new EmployeeDiscountSettingBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        private EmployeeDiscountSettingBiz()
        {
        }

        public List<EmployeeDiscountSettingVModel> GetEmployeeDiscountSetting(int staffId)
        {
            List<EmployeeDiscountSettingVModel> result = new List<EmployeeDiscountSettingVModel>();
            // result is assigned only after ToList finishes, so a failure anywhere leaves the
            // initial empty list to be returned.
            try
            {
                if (staffId<=0)
                {
                    return result;
                }
                // The week join is a left join, but the WHERE test on sw.week_day removes rows
                // without a matching week row, so a setting with no weekday rows never applies.
                // The weekday comes from DayOfWeek, where Sunday is 0, so on a Wednesday the query
                // tests week_day=3. A setting passes the shop test when is_all_shop=1 or one of
                // its organization rows matches ShopOrg. The joins can give several rows for the
                // same dish type, and nothing here merges them.
                string sql = $@"select 
                            sd.dish_type_id,
                            sd.min_discount_rate,
                            sd.max_discount_rate
                            From `bi_employee_discount_setting` main
                            inner join `bi_employee_discount_setting_detail` sd on main.employee_discount_setting_id=sd.employee_discount_setting_id and sd.status_code=1
                            inner join `bi_employee_discount_setting_employee` se on main.employee_discount_setting_id=se.employee_discount_setting_id and se.status_code=1
                            left join `bi_employee_discount_setting_organization_map` so on main.employee_discount_setting_id=so.employee_discount_setting_id and so.status_code=1
                            left join `bi_employee_discount_setting_week` sw on main.employee_discount_setting_id=sw.employee_discount_setting_id and sw.status_code=1
                            where main.status_code=1 and main.audit_status=2
                            and sw.week_day={(int)RMSDateTime.Now.DayOfWeek}
                            and se.employee_id={staffId} and (main.is_all_shop=1 or so.organization_id={ShopConfig.Instance.ShopOrg})";
                var dt = DataManager.IData.ExecuteDataTable(sql, false);
                if (dt != null && dt.Rows.Count>0)
                {
                    // Each rate column is read through TryConvertUtil.ToInt, so the view model
                    // holds integer rates.
                    result = dt.AsEnumerable().Select(x => new EmployeeDiscountSettingVModel()
                    {
                        DishTypeId = TryConvertUtil.ToInt(x["dish_type_id"]),
                        MinDiscountRate = TryConvertUtil.ToInt(x["min_discount_rate"]),
                        MaxDiscountRate = TryConvertUtil.ToInt(x["max_discount_rate"])
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error($"获取员工折扣设置异常", ex);
            }
            
            return result;
        }
    }
}
