/*
 * Records incoming customer phone calls. AddCustomerCall ignores blank or all-zero numbers. For
 * any other number it either refreshes the call time on the newest record still in the Calling
 * state, or inserts a new record in state 2. UpdateCustomerCall writes back only call time, call
 * state, dining order id and modifier fields, and only for a record that already exists. Both
 * write paths take the staff id from ServiceContext.Current.User.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Business
{
    public class CustomerCallBiz : BaseBiz 
    {
        /// <summary>
        /// Lock object for the double-checked creation in Instance.
        /// </summary>
        static object _lockCurrentObj = new object();

        private static CustomerCallBiz _instance;

        public static CustomerCallBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockCurrentObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new CustomerCallBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        CustomerCallBiz()
        {
        }

        /// <summary>
        /// Each listed state becomes an equality condition on CallState using the enum's integer
        /// value. All, or any value not listed, adds no condition, so every record is returned.
        /// </summary>
        public List<CustomerCallInfo> FindAllCustomerCall(CustomerCallStateEnum status)
        {
            ConditionCollection collection = new ConditionCollection();
            switch (status)
            {
                case CustomerCallStateEnum.Done:
                    collection.Add(new Condition("CallState", (int)status));
                    break;
                case CustomerCallStateEnum.Calling:
                    collection.Add(new Condition("CallState", (int)status));
                    break;
                case CustomerCallStateEnum.Ingnore:
                   collection.Add(new Condition("CallState", (int)status));
                    break;
                case CustomerCallStateEnum.None:
                    collection.Add(new Condition("CallState", (int)status));
                    break;
                case CustomerCallStateEnum.All:
                    break;
            }
           return GetRepository<CustomerCallInfo>().ListModel(collection);
        }
        /// <summary>
        /// Exact match on the stored number; the input is not trimmed.
        /// </summary>
        public List<CustomerCallInfo> FindCustomerCallByTel( string tel)
        {
            ConditionCollection collection = new ConditionCollection();
            collection.Add(new Condition("CustomerTel", tel));
            return GetRepository<CustomerCallInfo>().ListModel(collection);
        }
        /// <summary>
        /// 增加客户电话
        /// </summary>
        /// <param name="call">来电信息</param>
        public void AddCustomerCall(CustomerCallInfo call)
        {
            //新增电话或对上次响应电话的挂起，用于客户主动取消叫号的事件
            var tel = call.CustomerTel.Trim();
            // A number that is empty after trimming is dropped without storing anything.
            if (string.IsNullOrEmpty(tel))
            {
                return;
            }
            var cl = tel.ToArray().ToList();
            // Drops numbers made only of '0', for example "0000", where all 4 characters are
            // zeros.
            if (cl.Count < 1 || (cl.FindAll(l => l == '0').Count) == cl.Count)
            {
                return;
            }
            ConditionCollection wherecollection = new ConditionCollection();
            // Looks for an open call from the same number; the lookup uses the untrimmed
            // CustomerTel.
            wherecollection.Add(new Condition("CallState", (int)CustomerCallStateEnum.Calling));
            wherecollection.Add(new Condition("CustomerTel", call.CustomerTel));
            // When several records match, the one with the newest CreatedOn is taken.
            CustomerCallInfo model = GetRepository<CustomerCallInfo>().GetModel(wherecollection, "*", new OrderBy() { FieldName = "CreatedOn", SortType = Evt.Framework.Common.SortTypeEnum.Desc });
            if (model != null)
            {
                // A repeat call only moves CallTime forward, and UpdateCustomerCall stamps the
                // modifier.
                model.CallTime = RMSDateTime.Now;
                UpdateCustomerCall(model);
            }
            else
            {
                //处理新叫号情况
                call.CallState = 2;
                // A new call records the current time as both its call time and its creation time.
                call.CallTime = RMSDateTime.Now;
                call.CreatedBy = (int)ServiceContext.Current.User.StaffId;
                call.CreatedOn = RMSDateTime.Now;
                if (call.CustomerTel.Equals("000000000000"))
                {
                    return;
                }
               // The incoming object is inserted as given, apart from the state, time and creator
               // fields set above.
               GetRepository<CustomerCallInfo>().Create(call);
            }
        }
        /// <summary>
        /// 更新叫号
        /// </summary>
        /// <param name="call"></param>
        public void UpdateCustomerCall(CustomerCallInfo call)
        {
            // A null argument is ignored.
            if (call == null)
            {
                return;
            }
            ConditionCollection wherecollection = new ConditionCollection();
            wherecollection.Add(new Condition("CustomerCallId", call.CustomerCallId));
            // The record must already exist by CustomerCallId; otherwise nothing is written and no
            // error is raised.
            if (GetRepository<CustomerCallInfo>().GetModel(wherecollection) != null)
            {
                call.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
                call.ModifiedOn = RMSDateTime.Now;

                // Only these five columns change; other properties on call are not written.
                GetRepository<CustomerCallInfo>().Update(call, "CallTime,CallState,DiningOrderId,ModifiedBy,ModifiedOn");
            }
        }
    }
}
