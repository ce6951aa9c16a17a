/*
 * Business layer for text messages. A lazily created singleton may reload the system message
 * definitions on a background thread when first used, and it blocks calls that need those
 * definitions until the reload succeeds. SmsMessage fills templates with values from a DTO.
 * Business triggers (recharge, consumption, reservation and others) first check whether their
 * message type is enabled. They then render the template for each recipient, cut each text into
 * supplier-sized segments, and store a send box with one detail row per segment;
 * UpdateSmsSendStatus records a sender's outcome and removes the queued entries in one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.SMS;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
using System.Data;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.Sms
{
    public class SmsBiz
    {
        /// <summary>
        /// Set once, on the first access of Instance, so the constructor and its reload check run
        /// at most once per process.
        /// </summary>
        private static SmsBiz _instance;
        private static object _lock = new object();
        /// <summary>
        /// Shared by all threads. It is false until the system definitions are known to be current,
        /// either because the stored setting says so or because LoadResource saved them;
        /// CheckResource throws while it is false.
        /// </summary>
        private static bool _isHadLoadResource = false;

        /// <summary>
        /// Runs inside the lock in Instance. When sms_need_update_resource is "0", nothing is
        /// reloaded and resources count as ready at once. Any other value starts a background
        /// thread, so Instance returns immediately and calls guarded by CheckResource fail until
        /// the reload finishes. The same dictionary object is handed to the thread so it can write
        /// the cleared flag back.
        /// </summary>
        private SmsBiz()
        {
            if (_isHadLoadResource)
                return;
            var dic = this.SmsDic;
            _isHadLoadResource = dic["sms_need_update_resource"].Equals("0");
            if (_isHadLoadResource)
                return;

            var th = new System.Threading.Thread(LoadResource);
            // A background thread does not keep the process alive, so a shutdown during the reload
            // abandons it and the update flag is not cleared.
            th.IsBackground = true;
            th.Start(dic);
        }

        public static SmsBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // Checked again under the lock, so two threads that both saw null still
                        // construct only one instance.
                        _instance = _instance ?? new SmsBiz();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Thread entry point; it takes object because a parameterized thread start requires it.
        /// Existing resources are removed first, then four collections are saved in order
        /// (variables, types, type-to-variable mappings, templates) through SaveResource. Any
        /// exception is logged and swallowed, which leaves _isHadLoadResource false, so guarded
        /// calls keep throwing until a later start reloads successfully.
        /// </summary>
        private void LoadResource(object dic)
        {
            // The as cast yields null for any other argument type; then only the write-back of the
            // update flag is skipped.
            var configDic = dic as SmsConfigKeyValueCollect;
            try
            {
                RemoveResource();

                var listCollect = new List<ISmsBaseCollection>();
                //ii. 短信公共变量
                listCollect.Add(new SmsVariablesCollection());
                //	// iii. 短信类型
                listCollect.Add(new SmsTypeCollection());
                //	// iv. 短信映射变量
                listCollect.Add(new SmsTypeMappingCollection());
                //	// v. 短信模板
                listCollect.Add(new SmsTemplateCaseCollection());
                if (SaveResource(listCollect))
                {
                    // Set only after a commit, so guarded calls are allowed only once all four
                    // collections were saved together.
                    _isHadLoadResource = true;
                }

                // The update flag is cleared only after a successful save, so a failed load is
                // done again at the next start.
                if (configDic != null && _isHadLoadResource)
                    configDic["sms_need_update_resource"] = "0";
            }
            catch (Exception ex)
            {
                LogUtil.Error("加载短信资源出错：" + ex.ToString());
            }
        }

        #region 1. 短信系统配置

        /// <summary>
        /// Each access constructs a new SmsConfigKeyValueCollect. The keys read in this class are
        /// sms_need_update_resource, sms_retain_months and sms_supplier.
        /// </summary>
        public IDataDictionCollect SmsDic
        {
            get { return new SmsConfigKeyValueCollect(); }
        }
        #endregion

        /// <summary>
        /// Guard for methods that read the loaded type, variable and mapping data. While the reload
        /// has not succeeded, it throws a BusinessException asking the user to wait.
        /// </summary>
        private void CheckResource()
        {
            if (!_isHadLoadResource)
            {
                throw new BusinessException("正在加载短信资源，请稍后！"); //短信资源加载中，请稍后！
            }
        }

        /// <summary>
        /// Calls SaveSystemDefine on each collection in list order inside one DataManager
        /// transaction. The first exception rolls back the writes of every collection, is logged,
        /// and makes the method return false, so it does not throw. An empty list commits nothing
        /// and returns true.
        /// </summary>
        public bool SaveResource(List<ISmsBaseCollection> list)
        {
            DataManager.BeginTransaction();
            try
            {
                list.ForEach(l => l.SaveSystemDefine());
                DataManager.CommitTransaction();
                return true;
            }
            catch (Exception ex)
            {
                DataManager.RollbackTransaction();
                LogUtil.Error("短信资源保存失败：" + ex.ToString());
            }
            return false;
        }

        public void RemoveResource()
        {
            SmsRepository.Instance.RemoveResource();
        }

        #region 短信发送管理
        /// <summary>
        /// Passes the repository a cutoff of midnight today moved back by sms_retain_months. A
        /// missing or non-numeric setting counts as 1 month; a setting of 3 gives midnight three
        /// months before today.
        /// </summary>
        public void DeleteSmsSendBox()
        {
            // Formatting to a date-only string and parsing it back drops the time of day.
            var now = RMSDateTime.Now.ToString("yyyy-MM-dd");
            var retainMonths = TryConvertUtil.ToInt(SmsDic["sms_retain_months"], 1);
            SmsRepository.Instance.DeleteSmsSendBox(TryConvertUtil.ToDateTime(now)
                                                                                        .AddMonths(0 - retainMonths));
        }

        public List<SmsContactDTO> FindContacts()
        {
            return SmsRepository.Instance.FindContacts();
        }

        /// <summary>
        /// Loads the whole contact list on every call. It returns the first entry whose number
        /// matches ignoring case under the current culture, or null when none matches.
        /// </summary>
        public SmsContactDTO GetContact(string phoneNum)
        {
            return FindContacts().Find(l => l.PhoneNum.Equals(phoneNum, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Throws through CheckResource while resources load. A null result is left to callers such
        /// as IsEnableAutoSend.
        /// </summary>
        public SmsRelationTypeInfo GetRelationType(SmsType smsType)
        {
            CheckResource();
            return SmsRepository.Instance.GetRelationType(smsType);
        }

        public List<SmsQuequeInfo> FindSmsQuequeList(int limit)
        {
            return SmsRepository.Instance.FindSmsQuequeList(limit);
        }

        /// <summary>
        /// Applies one sender callback to a whole batch. Each queue entry's mapping row gets the
        /// callback's send time; its status is Success when Fla is true, otherwise Fail with ErrDes
        /// as remark. Status updates and queue deletions share a TransactionScope: if any step
        /// throws, Complete is skipped and work enlisted in the ambient transaction is rolled back
        /// on dispose.
        /// </summary>
        public void UpdateSmsSendStatus(List<SmsQuequeInfo> queue, SmsCallBackDTO back)
        {
            var list = new List<SmsSendStatusMappingInfo>();
            // Only MappingId is copied from the queue entry; the loop below sets the rest from the
            // callback, so every row in the batch gets identical values.
            queue.ForEach(q => list.Add(new SmsSendStatusMappingInfo { MappingId = q.MappingId, }));
            list.ForEach(mapping =>
            {
                mapping.SendTime = back.SendTime;
                if (back.Fla)
                {
                    mapping.SendStatus = (int)DALLALIN.RMS.DTO.SMS.SmsSendStatusType.Success;
                }
                else
                {
                    mapping.SendStatus = (int)DALLALIN.RMS.DTO.SMS.SmsSendStatusType.Fail;
                    mapping.Remark = back.ErrDes;
                }
            });
            using (var tran = new TransactionScope())
            {
                SmsRepository.Instance.UpdateSendStatusMapping(list);
                queue.ForEach(q => SmsRepository.Instance.DeleteQueue(q.QuequeId));
                tran.Complete();
            }
        }

        #endregion

        #region 短信模板
        /// <summary>
        /// 获取短信文本
        /// </summary>
        /// <param name="smsType"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public string GetSmsMessage(SmsType smsType, ISmsDTO o)
        {
            return GetSmsMessage(smsType, o, string.Empty);
        }


        public SmsMessage GetSmsMessageManager(SmsType smsType)
        {
            return GetSmsMessageManager(smsType, string.Empty);
        }

        /// <summary>
        /// Returns null for the default SmsType value, which GetSmsMessage turns into an empty
        /// string. A blank message means the template is fetched from the factory when first
        /// needed; a non-blank message is used as the template itself.
        /// </summary>
        public SmsMessage GetSmsMessageManager(SmsType smsType, string message)
        {
            if (smsType == default(SmsType))
                return null;

            var triggerFactory = new BaseSmsMessageMappingFactory(smsType);
            var typeName = smsType.GetRemark();
            if (triggerFactory == null)
            {
                throw new BusinessException(string.Format("没有实现{0}相关映射！", typeName));
            }
            return new SmsMessage(triggerFactory, message);
        }

        /// <summary>
        /// Renders o into the stored template for smsType, or into message when it is non-blank;
        /// SmsMessage.GetMessage does the placeholder filling.
        /// </summary>
        public string GetSmsMessage(SmsType smsType, ISmsDTO o, string message)
        {
            var smsMgr = GetSmsMessageManager(smsType, message);
            if (smsMgr == null)
                return string.Empty;
            message = smsMgr.GetMessage(o);
            return message;
        }
        #endregion

        #region 短信箱
        /// <summary>
        /// Stores a fully built box and its detail rows as given; the private overloads below build
        /// that model and end here.
        /// </summary>
        public void SaveSmsToSendBox(SmsSendBoxViewModel box)
        {
            SmsRepository.Instance.CreateSendBox(box);
        }
        #endregion

        #region 短信设置
        #region 短信发送常用
        #region 短信类型

        /// <summary>
        /// 获取变量及映射关系的视图对象
        /// </summary>
        /// <returns>List<SmsVariablesViewModel>.</returns>
        public List<SmsVariablesViewModel> FindVariablesView(SmsType smsType)
        {
            CheckResource();
            return SmsRepository.Instance.FindVariablesView(smsType);
        }

        /// <summary>
        /// 获取变量及映射关系的对象集合
        /// </summary>
        /// <returns>List<SmsVariablesViewModel>.</returns>
        public List<SmsVariablesInfo> FindVariables(SmsType smsType)
        {
            CheckResource();
            return SmsRepository.Instance.FindVariables(smsType);
        }

        /// <summary>
        /// 查询需要列表（系统需要或者自定义）
        /// </summary>
        /// <returns>List<SmsTypeInfo>.</returns>
        public List<SmsRelationTypeInfo> FindTypes(SmsTypeCategory typeCategory)
        {
            CheckResource();
            return SmsRepository.Instance.FindTypes(typeCategory);
        }

        /// <summary>
        /// 获取常用类型实体
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <returns>SmsTypeInfo.</returns>
        public SmsRelationTypeInfo GetUsefulType(int typeId)
        {
            return SmsRepository.Instance.GetUsefulType(typeId);
        }

        /// <summary>
        /// 新增常用类型
        /// </summary>
        /// <param name="info">类型实体</param>
        public void AddUsefulType(SmsRelationTypeInfo info)
        {
            CheckType(info);
            SmsRepository.Instance.CreateUsefulType(info);
        }

        /// <summary>
        /// The serial is checked before the name, so a record that clashes on both reports only the
        /// serial.
        /// </summary>
        private void CheckType(SmsRelationTypeInfo info)
        {
            if (SmsRepository.Instance.IsExistsUsefulTypeSerial(info.TypeSerial, info.TypeId))
            {
                throw new BusinessException("类型编号已存在！");
            }
            if (SmsRepository.Instance.IsExistsUsefulTypeName(info.TypeName, info.TypeId))
            {
                throw new BusinessException("类型名称已存在！");
            }
        }

        /// <summary>
        /// 修改常用类型
        /// </summary>
        /// <param name="info">类型实体</param>
        public void ModifyUsefulType(SmsRelationTypeInfo info)
        {
            CheckType(info);
            SmsRepository.Instance.UpdateUsefulType(info);
        }
        #endregion

        #region 常用短信

        /// <summary>
        /// 获取短信信息列表
        /// </summary>
        /// <returns>List<SmsUsefulViewModel>.</returns>
        public List<SmsUsefulDTO> FindUsefulSms()
        {
            return SmsRepository.Instance.FindUsefulSms();
        }

        /// <summary>
        /// 获取短信信息
        /// </summary>
        /// <param name="templateCaseId">短信id</param>
        /// <returns></returns>
        public SmsTemplateCaseInfo GetUsefulSms(int templateCaseId)
        {
            return SmsRepository.Instance.GetUsefulSms(templateCaseId);
        }

        /// <summary>
        /// Raises a BusinessException when the repository reports the serial as taken for this type
        /// and template case id.
        /// </summary>
        private void CheckSms(SmsTemplateCaseInfo info)
        {
            if (SmsRepository.Instance.IsExistsUsefulSmsSerial(info.TemplateCaseId, info.TemplateCaseSerial, info.TypeId))
            {
                throw new BusinessException("常用短信编号已存在！");
            }
        }

        /// <summary>
        /// 新增短信
        /// </summary>
        /// <param name="list">短信的集合</param>
        public void AddUsefulSms(List<SmsTemplateCaseInfo> list)
        {
            // Every item is checked before any is created, so one clash stops this call from
            // writing the batch.
            list.ForEach(l => CheckSms(l));
            SmsRepository.Instance.CreateUsefulSms(list);
        }

        /// <summary>
        /// 修改短信
        /// </summary>
        /// <param name="info">短信实体</param>
        public void ModifyUsefulSms(SmsTemplateCaseInfo info)
        {
            CheckSms(info);
            SmsRepository.Instance.UpdateUsefulSms(info);
        }

        /// <summary>
        /// 获取短信类型最大编号值
        /// </summary>
        /// <returns>短信类型最大编号值.</returns>
        public string GetUsefulSmsTypeMaxSerial()
        {
            return SmsRepository.Instance.GetUsefulSmsTypeMaxSerial();
        }

        /// <summary>
        /// 获取短信最大编号值
        /// </summary>
        /// <returns>短信最大编号值.</returns>
        public string GetUsefulSmsMaxSerial(int typeId)
        {
            return SmsRepository.Instance.GetUsefulSmsMaxSerial(typeId);
        }
        #endregion
        #endregion
        #region 未发送短信管理

        /// <summary>
        /// 查询未发送的短信
        /// </summary>
        /// <returns></returns>
        public DataTable FindNoSendSmsData()
        {
            return SmsRepository.Instance.FindNoSendSmsData();
        }
        #endregion
        #region 已发送短信管理
        /// <summary>
        /// 获取手机号
        /// </summary>
        /// <param name="sendBoxId">The sendbox unique identifier.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public List<string> GetMoblieNo(int sendBoxId)
        {
            return SmsRepository.Instance.GetMoblieNo(sendBoxId);
        }
        /// <summary>
        /// 查询已发送的短信
        /// </summary>
        /// <returns></returns>
        public DataTable FindSentSmsData(string phone, string content, DateTime start, DateTime end)
        {
            return SmsRepository.Instance.FindSentSmsData(phone, content, start, end);
        }
        /// <summary>
        /// 重新发送短信
        /// </summary>
        /// <param name="sendBoxId">短信箱编号</param>
        public void ReSendSms(int sendBoxId)
        {
            SmsRepository.Instance.ReSendSms(sendBoxId);
        }
        #endregion
        #region 短信设置

        /// <summary>
        /// 查询短信自动发送方案
        /// </summary>
        /// <returns></returns>
        public List<AutoSentTemplate> FindSmsAutoSentList()
        {
            return SmsRepository.Instance.FindSmsAutoSentList();
        }
        /// <summary>
        /// 保存短信自动发送方案
        /// </summary>
        /// <param name="list"></param>
        public void SaveSmsAutoSentList(List<AutoSentTemplate> list)
        {
            SmsRepository.Instance.SaveSmsAutoSentList(list);
        }
        #endregion

        #region 发送业务短信入库实现
        /// <summary>
        /// 短信任务发送方法
        /// </summary>
        public void TaskSendSms(Action sendSmsAction)
        {
            // Runs sendSmsAction on a thread-pool task and returns without waiting. The caller's
            // ServiceContext is captured as task state and installed as the worker's current
            // context, so the action sees the same user. Any exception is logged and not passed
            // back to the caller.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task((obj) =>
            {
                try
                {
                    var ctx = obj as ServiceContext;
                    ServiceContext.Current = ctx;
                    ServiceContext.Current.User = ctx.User;
                    sendSmsAction();
                }
                catch (Exception ex)
                {
                    LogUtil.Error("短信发送失败", ex);
                }
            }, ServiceContext.Current);
            task.Start();
        }

        /// <summary>
        /// 发送普通短信入库操作
        /// </summary>
        /// <param name="phoneNums">电话号码集合，以逗号分隔</param>
        /// <param name="list">list</param>
        /// <param name="message">短信内容，超长时根据短信设置发送拆分成多条发送</param>
        public void SendNormalSms(string phoneNums, List<NormalSmsDTO> list, string message)
        {
            // Needs no enabled type, unlike the business triggers: message is the template,
            // rendered once per DTO. phoneNums must hold as many comma-separated numbers as list
            // has items, paired by position.
            CheckResource();
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException("message");
            }
            var tempList = new List<ISmsDTO>();
            // Copied into a List<ISmsDTO> because a List<NormalSmsDTO> is not convertible to it.
            list.ForEach(o => tempList.Add(o));
            this.SaveSmsToSendBox(SmsType.Normal, phoneNums, tempList, message);
        }

        /// <summary>
        /// Core write path. Number i in phoneNums receives the template rendered with list[i], so
        /// "a,b" needs exactly two DTOs, and a trailing comma adds an empty number that also
        /// counts. The box row keeps the unrendered template, and CreatedBy falls back to 0 without
        /// a user. The detail rows carry the rendered, segmented text, each marked NotSend.
        /// </summary>
        private void SaveSmsToSendBox(SmsType smsType, string phoneNums, List<ISmsDTO> list, string message = "")
        {
            if (string.IsNullOrWhiteSpace(phoneNums))
            {
                throw new ArgumentNullException("phoneNums");
            }
            if (string.IsNullOrWhiteSpace(phoneNums))
            {
                throw new ArgumentNullException("phoneNums");
            }
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            var numArr = phoneNums.Split(',');
            if (numArr.Length != list.Count)
            {
                throw new BusinessException("手机号与联系人数量不匹配！");
            }

            var sms = GetSmsMessageManager(smsType, message);

            var model = new SmsSendBoxViewModel()
            {
                SendBox = new SmsSendBoxInfo
                {
                    Recipient = phoneNums,
                    SendContent = sms.GetTemplate(),
                    StatusCode = 1,
                    CreatedBy = ServiceContext.Current.User == null ? 0 : (int)ServiceContext.Current.User.StaffId,
                    CreatedOn = RMSDateTime.Now
                }
            };

            // Segment length by supplier. The setting "1" selects MoQi and 350 characters; any
            // other value selects YiMeng, which gives 70 as long as the two enum members differ.
            var maxNum = (SmsDic["sms_supplier"].Equals("1") ? (int)SmsSupplier.MoQi : (int)SmsSupplier.YiMeng) == (int)SmsSupplier.MoQi ? 350 : 70;
            var smsNum = 1;
            for (var i = 0; i < numArr.Length; i++)
            {
                var content = sms.GetMessage(list[i]);
                // Number of segments, rounded up, with length counted in UTF-16 characters. A
                // 160-character text with a limit of 70 gives 3 segments, cut at 0–70, 70–140 and
                // 140–160. An empty text gives 0 segments, so that recipient gets no detail row.
                smsNum = (int)Math.Ceiling(content.Length * 1m / maxNum);
                for (var j = 0; j < smsNum; j++)
                {
                    var start = j * maxNum;
                    var lefNum = content.Length - start;
                    // The last segment takes only the remainder, so Substring never reads past the
                    // end.
                    var subNum = lefNum > maxNum ? maxNum : lefNum;
                    model.ListDetail.Add(new SmsSendStatusMappingInfo
                   {
                       Recipient = numArr[i],
                       SendContent = content.Substring(start, subNum),
                       SendStatus = (int)DALLALIN.RMS.DTO.SMS.SmsSendStatusType.NotSend,
                       SmsNum = 1,
                       StatusCode = 1,
                   });
                }
            }
            this.SaveSmsToSendBox(model);
        }
        /// <summary>
        /// Used by the business triggers. It stamps the shop name from ShopConfig onto each DTO,
        /// which changes the caller's objects, then renders with the type's stored template because
        /// no message is passed.
        /// </summary>
        private void SaveSmsToSendBox(SmsType smsType, string phoneNums, List<BaseSmsDTO> list)
        {
            var tempList = new List<ISmsDTO>();
            list.ForEach(o =>
            {
                o.ShopName = ShopConfig.Instance.ShopName;
                tempList.Add(o);
            });
            this.SaveSmsToSendBox(smsType, phoneNums, tempList);
        }
        #endregion

        #region 根据业务触发，给会员发送短信信息
        /// <summary>
        /// 是否启用系统短信自动发送
        /// </summary>
        /// <param name="smsType">系统短信类型Enum</param>
        /// <returns></returns>
        public bool IsEnableAutoSend(SmsType smsType)
        {
            // True only when a relation type exists for smsType and its IsEnable is exactly 1.
            // While resources load it throws through CheckResource, and the trigger methods below
            // do not catch that.
            CheckResource();
            var smsRelationTypeInfo = GetRelationType(smsType);
            if (smsRelationTypeInfo == null)
            {
                return false;
            }
            return smsRelationTypeInfo.IsEnable == 1;

        }
        #region 会员模块
        /// <summary>
        /// 发送充值短信
        /// <para>smsType：短信类型:充值短信</para>
        /// <para> list：符合条件保存到数据库的短信集合</para>
        ///</summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The object.</param>
        public void SendMemberRechargeSms(string phoneNums, MemberRechargeSmsDTO o)
        {
            // Each trigger does nothing when its type is disabled or missing. Otherwise it passes
            // a one-item list, so phoneNums must be a single number: a blank value or "a,b" throws
            // from SaveSmsToSendBox.
            if (!IsEnableAutoSend(SmsType.MemberRecharge))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.MemberRecharge, phoneNums, new List<BaseSmsDTO> { o });
        }

        /// <summary>
        /// 发送消费短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The object.</param>
        public void SendMemberConsumptionSms(string phoneNums, MemberConsumptionSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.MemberConsumption))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.MemberConsumption, phoneNums, new List<BaseSmsDTO> { o });
        }
        /// <summary>
        /// 发送会员积分短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The object.</param>
        public void SendMemberScoreSms(string phoneNums, MemberScoreSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.MemberScore))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.MemberScore, phoneNums, new List<BaseSmsDTO> { o });
        }

        #endregion
        #region 预约模块
        /// <summary>
        /// 发送预约信息短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The object.</param>
        public void SendReservationSms(string phoneNums, ReservationSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.Reservation))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.Reservation, phoneNums, new List<BaseSmsDTO> { o });
        }

        /// <summary>
        /// 发送预约到店短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The object.</param>
        public void SendReservationArriveSms(string phoneNums, ReservationArriveSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.ReservationArrive))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.ReservationArrive, phoneNums, new List<BaseSmsDTO> { o });
        }
        #endregion

        /// <summary>
        /// 发送客户信用消费短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The o.</param>
        public void SendCreditConsumptionSms(string phoneNums, CreditConsumptionSmsDTO o)
        {
            // Returns silently on a blank number or a null DTO, where the other triggers would
            // throw from SaveSmsToSendBox on a blank number.
            if (string.IsNullOrWhiteSpace(phoneNums) || o==null)
            {
                return;
            }
            if (!IsEnableAutoSend(SmsType.CreditConsumption))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.CreditConsumption, phoneNums, new List<BaseSmsDTO> { o });
        }
        /// <summary>
        /// 发送客户还款短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The o.</param>
        public void SendCreditRepaymentSms(string phoneNums, CreditRepaymentSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.CreditRepayment))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.CreditRepayment, phoneNums, new List<BaseSmsDTO> { o });
        }
        /// <summary>
        /// 发送日营业统计短信
        /// </summary>
        /// <param name="phoneNums">The phone nums.</param>
        /// <param name="o">The o.</param>
        public void SendDayBusinessSms(string phoneNums, DayBusinessSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.DayBusiness))
            {
                return;
            }
            // Adds one reference to the same DTO per number, so the count check in
            // SaveSmsToSendBox passes and every recipient gets the same text; "a,b,c" yields three
            // entries.
            var numArr = phoneNums.Split(',');
            var list = new List<BaseSmsDTO>();
            for (var i = 0; i < numArr.Length; i++)
            {
                list.Add(o);
            }
            this.SaveSmsToSendBox(SmsType.DayBusiness, phoneNums, list);
        }

        /// <summary>
        /// 呼叫服务短信
        /// </summary>
        /// <param name="phoneNums"></param>
        /// <param name="o"></param>
        public void SendCallSms(string phoneNums, CallSmsDTO o)
        {
            if (!IsEnableAutoSend(SmsType.Call))
            {
                return;
            }
            this.SaveSmsToSendBox(SmsType.Call, phoneNums, new List<BaseSmsDTO> { o });
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// 短信内容
    /// </summary>
    public class SmsMessage
    {
        /// <summary>
        /// Supplies the type, the stored template and the property mapping for one SmsType.
        /// </summary>
        private BaseSmsMessageMappingFactory _factory;
        /// <summary>
        /// Empty or blank means not yet fetched; GetTemplate fills it from the factory.
        /// </summary>
        private string _template = string.Empty;

        public SmsMessage(BaseSmsMessageMappingFactory factory)
        {
            this._factory = factory;
        }

        public SmsMessage(BaseSmsMessageMappingFactory factory, string message)
            : this(factory)
        {
            this._template = message;
        }
        /// <summary>
        /// Static cache shared by all instances and threads. It maps an SmsType name to a map from
        /// placeholder name to the DTO property read for it. Entries are never removed, so a stored
        /// mapping lasts for the whole process.
        /// </summary>
        private static Dictionary<string, Dictionary<string, System.Reflection.PropertyInfo>> _dicMapping
            = new Dictionary<string, Dictionary<string, System.Reflection.PropertyInfo>>();
        private static object _lock = new object();

        /// <summary>
        /// Returns the cached map for the factory's type, or builds one from the factory using this
        /// dto. The map is stored under the lock and only if no entry exists yet, so the first
        /// stored map wins. A thread that built a map at the same time still returns its own copy
        /// for this call. Later calls reuse the stored map whatever DTO they pass.
        /// </summary>
        private Dictionary<string, System.Reflection.PropertyInfo> GetMapping(ISmsDTO dto)
        {
            Dictionary<string, System.Reflection.PropertyInfo> dic;
            var key = this._factory._smsType.ToString();
            if (_dicMapping.ContainsKey(key))
            {
                dic = _dicMapping[key];
            }
            else
            {
                dic = this._factory.GetVariablesMapping(dto);
                lock (_lock)
                {
                    if (!_dicMapping.ContainsKey(key))
                    {
                        _dicMapping[key] = dic;
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// A whitespace-only template counts as unset, so the factory is asked again on each call
        /// until it returns a non-blank one.
        /// </summary>
        public string GetTemplate()
        {
            if (string.IsNullOrWhiteSpace(this._template))
            {
                this._template = this._factory.GetTemplate();
            }
            return this._template;
        }

        /// <summary>
        /// Fills the template with values from dto. Only placeholders whose names are mapping keys
        /// are replaced. Each value is read from the mapped property by reflection: null becomes an
        /// empty string, and a failed read is logged and also gives an empty string. With a map
        /// holding only Name set to Bob, "Hi &lt;%Name%&gt;, owe &lt;%Amt%&gt;" gives "Hi Bob, owe
        /// &lt;%Amt%&gt;". Every occurrence of a name is replaced, and the finished text is logged.
        /// </summary>
        public string GetMessage(ISmsDTO dto)
        {
            // Called for its side effect of filling _template before the template is scanned.
            this.GetTemplate();
            var mapping = this.GetMapping(dto);
            var variables = new List<string>();
            this.FindTemplateVariables(this._template).ForEach(t =>
            {
                if (mapping.Keys.Contains(t.Replace("<%", string.Empty).Replace("%>", string.Empty)))
                {
                    variables.Add(t);
                }
            });
            var reallyValueDic = new Dictionary<string, string>();
            variables.ForEach(v =>
            {
                try
                {
                    // A name mapped to null gets no value, so its placeholder stays in the output
                    // unchanged.
                    if (mapping[v] == null)
                    {
                        return;
                    }
                    var temp = mapping[v].GetValue(dto, null);
                    reallyValueDic[v] = temp == null ? string.Empty : temp.ToString();
                }
                catch (Exception ex)
                {
                    reallyValueDic[v] = string.Empty;
                    RMS.Infrastructure.LogUtil.Error(string.Format("获取短信模板变量【{0}】值失败：", v) + ex);
                }
            });
            var message = this._template;
            reallyValueDic.Keys.ToList().ForEach(k =>
                                                     {
                                                         message = message.Replace(string.Format("<%{0}%>", k), reallyValueDic[k]);
                                                     });
            var typeName = this._factory._smsType.GetRemark();
            LogUtil.Info(string.Format("{0}内容：", typeName) + message);
            return message;
        }

        /// <summary>
        /// Splits on "&lt;%" and drops the first piece, which is the text before the first marker;
        /// a template with no marker gives an empty list. A remaining piece yields a name only when
        /// it holds exactly one "%&gt;". For example, "A&lt;%x%&gt;B&lt;%y%&gt;C" gives x and y,
        /// while a piece with no closing marker or with two is skipped. A name that appears more
        /// than once is listed more than once.
        /// </summary>
        private List<string> FindTemplateVariables(string template)
        {
            var variables = new List<string>();

            var temp = template.Split("<%").ToList();
            temp.RemoveAt(0);
            temp.ForEach(t =>
                             {
                                 var list = t.Split("%>").ToList();
                                 if (list.Count == 2)
                                 {
                                     variables.Add(list[0]);
                                 }
                             });
            return variables;
        }
    }
}
