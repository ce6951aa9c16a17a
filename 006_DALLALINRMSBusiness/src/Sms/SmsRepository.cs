/*
 * Provides the data access for SMS features through one lazily created shared instance. It
 * installs variable, type and mapping rows, reads contacts and templates, writes send boxes with
 * their per-recipient status rows and queue rows, and queries, resends and purges sent messages.
 * The type, mapping and variable rows behind FindVariablesView, FindVariables and GetRelationType
 * come from one in-memory tuple. FindVariablesResource loads that tuple on first use, and
 * RemoveResource and SaveSmsAutoSentList set it back to null after their writes so the next read
 * reloads it. CreateSendBox, ReSendSms and SaveSmsAutoSentList commit their writes through
 * DataManager at the end and roll them back on any exception, while RemoveResource runs inside a
 * TransactionScope.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.SMS;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.Sms
{
    /// <summary>
    /// 短信业务
    /// </summary>
    internal class SmsRepository : BaseBiz
    {
        /// <summary>
        /// One lock object shared by the Instance getter and FindVariablesResource, so creating the
        /// instance and filling the cache both serialize on it.
        /// </summary>
        static object _lock = new object();
        static SmsRepository _instance;
        /// <summary>
        /// Cache of Item1 types, Item2 type/variable mappings and Item3 variables. Null means not
        /// yet loaded or invalidated. Because the class has one instance, this field acts as
        /// process-wide shared state.
        /// </summary>
        Tuple<List<SmsRelationTypeInfo>, List<SmsRelationTypeVariablesMappingInfo>, List<SmsVariablesInfo>> _tupleResource;

        /// <summary>
        /// Singleton
        /// </summary>
        private SmsRepository() { }

        /// <summary>
        /// Singleton Factory
        /// </summary>
        public static SmsRepository Instance
        {
            get
            {
                // Double-checked creation: the unlocked null test skips the lock once the instance
                // exists, and the ?? inside the lock keeps a second thread that waited on the lock
                // from replacing an instance created meanwhile.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        _instance = _instance ?? new SmsRepository();
                    }
                }
                return _instance;
            }
        }

        #region 安装数据插入

        /// <summary>
        /// 批量插入变量
        /// </summary>
        /// <param name="list"></param>
        public void SaveVariables(List<SmsVariablesInfo> list)
        {
            // An empty list is rejected with the same ArgumentNullException as null. Nothing in
            // these three save methods resets _tupleResource, so an already loaded cache does not
            // show the new rows until it is invalidated.
            if (list == null || list.Count == 0) { throw new ArgumentNullException("list"); }
            GetRepository<SmsVariablesInfo>().Create(list, true);
        }
        /// <summary>
        /// 批量插入类型
        /// </summary>
        /// <param name="list"></param>
        public void SaveTypes(List<SmsRelationTypeInfo> list)
        {
            if (list == null || list.Count == 0) { throw new ArgumentNullException("list"); }
            GetRepository<SmsRelationTypeInfo>().Create(list, true);
        }
        /// <summary>
        /// 批量插入类型映射
        /// </summary>
        /// <param name="list"></param>
        public void SaveTypeMappings(List<SmsRelationTypeVariablesMappingInfo> list)
        {
            if (list == null || list.Count == 0) { throw new ArgumentNullException("list"); }
            GetRepository<SmsRelationTypeVariablesMappingInfo>().Create(list, true);
        }

        #endregion

        #region 本地基础数据查询

        /// <summary>
        /// Merges people with a non-empty phone number from six sources into one list, tagged by
        /// GroupType: 1 members, 2 credit customers, 3 suppliers, 4 staff, 5 customers, 6 dining
        /// bookings.
        /// </summary>
        public List<SmsContactDTO> FindContacts()
        {
            List<SmsContactDTO> result = new List<SmsContactDTO>();
            string sql = string.Empty;
            // Column names come from the aliases of the first SELECT and must match SmsContactDTO
            // properties for ToList to fill them. `mobile > ''` drops both empty and NULL numbers.
            // Only the booking part uses UNION, so identical name/phone pairs across current and
            // history orders collapse to one row, while the UNION ALL branches keep duplicates.
            sql = @"SELECT '' AS 'Serial', member_name AS 'Name', mobile AS 'PhoneNum', 1 AS 'GroupType', sex AS 'Gender', 1 AS 'IsEnable' FROM member WHERE status_code = 1 AND mobile > ''
                    UNION ALL
                    SELECT `customer_serial`, `customer_name`, `mobile`, 2, 0, is_enable FROM `credit_customer` WHERE `status_code` =  1 AND `mobile` > ''
                    UNION ALL 
                    SELECT `supplier_code`, `supplier_name`, `mobile`, 3, 0, is_enable FROM `jxc_supplier` WHERE `status_code` = 1 AND `mobile` > ''
                    UNION ALL
                    SELECT `staff_serial`, `staff_name`, `mobile`, 4, sex, is_enable FROM `staff` WHERE `status_code` = 1 AND `mobile` > ''
                    UNION ALL
                    SELECT '', `customer_name`, `telephone`, 5, sex, 1 FROM `customer` WHERE `status_code` = 1 AND `telephone` > ''
                    UNION ALL
                    SELECT '', `book_username`, `book_tel`, 6, 0, 1 FROM (
                    SELECT `book_username`, `book_tel` FROM `dining_book_order` WHERE `status_code` = 1 AND `book_tel` > ''
                    UNION
                    SELECT `book_username`, `book_tel`FROM `dining_book_order_history` WHERE `status_code` = 1 AND `book_tel` > ''
                    ) t;
                    ";
            DataTable dataTable = DataManager.IData.ExecuteDataTable(sql);
            // A null or empty table yields an empty list rather than null.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                result.AddRange(dataTable.ToList<SmsContactDTO>());
            }
            return result;
        }

        /// <summary>
        /// 短信变量信息
        /// </summary>
        /// <param name="smsType"></param>
        /// <returns></returns>
        public List<SmsVariablesViewModel> FindVariablesView(SmsType smsType)
        {
            List<SmsVariablesViewModel> res = new List<SmsVariablesViewModel>();
            var resources = FindVariablesResource();
            var mainType = GetRelationType(smsType);
            // No matching type among the cached rows gives an empty list.
            if (mainType == null) { return res; }
            List<int> types = new List<int> { mainType.TypeId };
            types.AddRange(resources.Item2.FindAll(i => i.ParentId == mainType.TypeId && i.CategoryId == 1).Select(o => o.Id).ToList());
            types.ForEach(s =>
            {
                // For each type, the variable mappings hang under it by ParentId. The join keeps
                // the cached variables whose VariablesId equals a mapping's Id, and VariablesType
                // is null when that type id is not in the cached type list.
                var mappings = resources.Item2.FindAll(i => i.ParentId == s && i.CategoryId == (int)SmsTypeCategory.Variables);
                res.Add(new SmsVariablesViewModel
                {
                    VariablesType = resources.Item1.Find(i => i.TypeId == s),
                    ListVariables = (from t1 in resources.Item3
                                     join t2 in mappings on t1.VariablesId equals t2.Id
                                     select t1).ToList()
                });
            });
            return res;
        }

        /// <summary>
        /// Flattens the variables of every group returned by FindVariablesView into one list.
        /// Duplicates are kept when a variable belongs to more than one group.
        /// </summary>
        public List<SmsVariablesInfo> FindVariables(SmsType smsType)
        {
            List<SmsVariablesInfo> result = new List<SmsVariablesInfo>();
            this.FindVariablesView(smsType).ForEach(t =>
            {
                result.AddRange(t.ListVariables);
            });
            return result;
        }

        /// <summary>
        /// 获取对应的类型
        /// </summary>
        /// <param name="smsType"></param>
        /// <returns></returns>
        public SmsRelationTypeInfo GetRelationType(SmsType smsType)
        {
            // Searches only the cached types, which hold Variables-category types plus
            // Sms-category types with SmsType greater than 0. A type with SmsType 0 therefore
            // never matches, and null is returned when nothing matches.
            return FindVariablesResource().Item1.Find(i => i.SmsType == (int)smsType);
        }

        /// <summary>
        /// 删除短信发送记录
        /// </summary>
        /// <param name="minDate"></param>
        public void DeleteSmsSendBox(DateTime minDate)
        {
            string sql = string.Empty;

            // Multi-table DELETE removes each send box, its status mappings and any queue rows of
            // those mappings in one statement. The INNER JOIN leaves boxes that have no mapping
            // rows untouched, and the LEFT JOIN lets mappings without queue rows still be deleted.
            sql = @"DELETE ssb,sssm,sq
                    FROM `sms_send_box` ssb
                        INNER JOIN `sms_send_status_mapping` sssm ON ssb.`send_box_id` = sssm.`send_box_id`
                        LEFT JOIN `sms_queque` sq ON sssm.`mapping_id` = sq.`mapping_id`
                    WHERE ssb.`created_on` <= '{0}';
                    ";
            // Only the date part of minDate is written, so the cut-off is the start of that day
            // and any time of day in minDate is ignored.
            DataManager.IData.ExecuteNonQuery(string.Format(sql, minDate.ToString("yyyy-MM-dd")));
        }
        #endregion

        #region 电子订单短信

        /// <summary>
        /// 删除短信模板
        /// </summary>
        public void RemoveResource()
        {
            // Template cases are selected by joining the active ones to the cached types, so only
            // cases that belong to Variables types or to Sms types with SmsType above 0 are
            // removed.
            Tuple<List<SmsRelationTypeInfo>, List<SmsRelationTypeVariablesMappingInfo>, List<SmsVariablesInfo>> resource = FindVariablesResource();
            List<SmsTemplateCaseInfo> list = this.FindTemplateCases().Join(resource.Item1, s => s.TypeId, t => t.TypeId, (s, t) => s).ToList();
            // cc is filled inside the scope: TypeCategory equal to Variables, or-combined with the
            // nested group of Sms-category and SmsType above None conditions built below.
            ConditionCollection cc = new ConditionCollection();
            //Transaction事务完成删除
#pragma warning disable CS0618 // “TransactionScopeOption.Suppress”已过时:“‘Due to possible deadlock, suppress cannot be used. Current implementation treats Suppress as RequiresNew’”
            using (System.Transactions.TransactionScope tran = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
#pragma warning restore CS0618 // “TransactionScopeOption.Suppress”已过时:“‘Due to possible deadlock, suppress cannot be used. Current implementation treats Suppress as RequiresNew’”
            {
                // Cases are deleted one call per id, before the types they point to.
                list.ForEach(r =>
                {
                    GetRepository<SmsTemplateCaseInfo>().Delete(r.TemplateCaseId);
                });
                //变量类型
                cc.Add(new Condition("TypeCategory", (int)SmsTypeCategory.Variables));
                ConditionCollection children = new ConditionCollection();
                children.Add(new Condition("TypeCategory", "TypeCategory1", (int)SmsTypeCategory.Sms, OperationType.RightLike));
                //非默认类型
                children.Add(new Condition("SmsType", (int)SmsType.None, OperationType.GreaterThan));
                cc.Add(children, Clause.Or);
                //删除类型关系表
                GetRepository<SmsRelationTypeInfo>().Delete(cc);
                //删除类型映射表
                GetRepository<SmsRelationTypeVariablesMappingInfo>().Delete();
                //删除变量表
                GetRepository<SmsVariablesInfo>().Delete();
                // The cache is cleared only after Complete, so the next FindVariablesResource call
                // reloads types, mappings and variables from the database.
                tran.Complete();
                //赋空
                _tupleResource = null;
            }
        }

        /// <summary>
        /// Returns every active template case, with no type filter.
        /// </summary>
        List<SmsTemplateCaseInfo> FindTemplateCases()
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("StatusCode", (int)StatusCodeEnum.Common));
            return GetRepository<SmsTemplateCaseInfo>().ListModel(cc);
        }

        /// <summary>
        /// Lazily loads the cached tuple under the shared lock, with the same double check as
        /// Instance. Types are the Variables-category types plus the Sms-category types whose
        /// SmsType is above 0. All mapping and variable rows are loaded without filters. The lists
        /// are handed out as stored, so callers see and share the same instances.
        /// </summary>
        Tuple<List<SmsRelationTypeInfo>, List<SmsRelationTypeVariablesMappingInfo>, List<SmsVariablesInfo>> FindVariablesResource()
        {
            if (_tupleResource == null)
            {
                lock (_lock)
                {
                    if (_tupleResource == null)
                    {
                        //变量类型
                        List<SmsRelationTypeInfo> types = FindTypes(SmsTypeCategory.Variables);
                        //默认类型
                        types.AddRange(FindTypes(SmsTypeCategory.Sms).FindAll(t => t.SmsType > 0));
                        //变量类型映射
                        List<SmsRelationTypeVariablesMappingInfo> mappings = GetRepository<SmsRelationTypeVariablesMappingInfo>().ListModel();
                        //所有变量
                        List<SmsVariablesInfo> variables = GetRepository<SmsVariablesInfo>().ListModel();
                        //缓冲数据
                        _tupleResource = new Tuple<List<SmsRelationTypeInfo>, List<SmsRelationTypeVariablesMappingInfo>, List<SmsVariablesInfo>>
                        (types, mappings, variables);
                    }
                }
            }
            return _tupleResource;
        }

        /// <summary>
        /// 查询类型
        /// </summary>
        /// <param name="typeCategory"></param>
        /// <returns></returns>
        public List<SmsRelationTypeInfo> FindTypes(SmsTypeCategory typeCategory)
        {
            ConditionCollection cc = new ConditionCollection();
            // Only active types of the given category are returned.
            cc.Add(new Condition("TypeCategory", typeCategory));
            cc.Add(new Condition("StatusCode", (int)StatusCodeEnum.Common));
            return GetRepository<SmsRelationTypeInfo>().ListModel(cc);
        }

        public SmsRelationTypeInfo GetUsefulType(int typeId)
        {
            return GetRepository<SmsRelationTypeInfo>().GetModel(typeId);
        }

        public void CreateUsefulType(SmsRelationTypeInfo info)
        {
            GetRepository<SmsRelationTypeInfo>().Create(info);
        }

        /// <summary>
        /// Only when StatusCode is 0 is CheckDataIsRefrenced called before the write. The update
        /// touches just TypeSerial, TypeName and StatusCode.
        /// </summary>
        public void UpdateUsefulType(SmsRelationTypeInfo info)
        {
            if (info.StatusCode == 0)
            {
                this.CheckDataIsRefrenced(info);
            }
            GetRepository<SmsRelationTypeInfo>().Update(info, "TypeSerial,TypeName,StatusCode");
        }

        /// <summary>
        /// 判断类型编号是否已存在
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public bool IsExistsUsefulTypeSerial(string serial, int typeId)
        {
            // The TypeId NotEqual condition excludes the row being edited, so a type can keep its
            // own serial. A typeId that matches no row checks against all active Sms-category
            // types.
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.TypeSerial, serial));
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.TypeId, typeId, OperationType.NotEqual));
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.TypeCategory, (int)SmsTypeCategory.Sms));
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.StatusCode, (int)StatusCodeEnum.Common));
            return GetRepository<SmsRelationTypeInfo>().IsExists(cc);
        }

        /// <summary>
        /// Same pattern for template cases: another active case in the same type with this serial,
        /// not counting templateCaseId itself.
        /// </summary>
        public bool IsExistsUsefulSmsSerial(int templateCaseId, string serial, int typeId)
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("template_case_id", templateCaseId, OperationType.NotEqual));
            cc.Add(new Condition(SmsTemplateCaseInfo.FieldsConst.TemplateCaseSerial, serial));
            cc.Add(new Condition(SmsTemplateCaseInfo.FieldsConst.TypeId, typeId));
            cc.Add(new Condition(SmsTemplateCaseInfo.FieldsConst.StatusCode, (int)StatusCodeEnum.Common));
            return GetRepository<SmsTemplateCaseInfo>().IsExists(cc);
        }

        /// <summary>
        /// 获取常用语编码的最大值
        /// </summary>
        /// <returns></returns>
        public string GetUsefulSmsTypeMaxSerial()
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("TypeCategory", (int)SmsTypeCategory.Sms));
            cc.Add(new Condition("StatusCode", (int)StatusCodeEnum.Common));
            // The largest TypeSerial among active Sms-category types, or an empty string when Max
            // returns null.
            object obj = GetRepository<SmsRelationTypeInfo>().Max("TypeSerial", cc);
            return obj == null ? string.Empty : obj.ToString();
        }

        /// <summary>
        /// 获取常用语编码的最大值
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public string GetUsefulSmsMaxSerial(int typeId)
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition(SmsTemplateCaseInfo.FieldsConst.TypeId, typeId));
            cc.Add(new Condition(SmsTemplateCaseInfo.FieldsConst.StatusCode, (int)StatusCodeEnum.Common));
            // The largest TemplateCaseSerial among active cases of typeId, or an empty string when
            // Max returns null.
            object obj = GetRepository<SmsTemplateCaseInfo>().Max("TemplateCaseSerial", cc);
            return obj == null ? string.Empty : obj.ToString();
        }

        /// <summary>
        /// Writes the box, its detail mappings and one queue row per detail in a single
        /// transaction. Create must fill SendBoxId and each MappingId before they are copied into
        /// the children. A failure is rolled back, logged and rethrown to the caller.
        /// </summary>
        public void CreateSendBox(SmsSendBoxViewModel box)
        {
            DataManager.BeginTransaction();
            try
            {
                //建立发件箱
                GetRepository<SmsSendBoxInfo>().Create(box.SendBox);
                // SendBox must be created first so that its SendBoxId exists before it is copied
                // into each detail.
                box.ListDetail.ForEach(d => d.SendBoxId = box.SendBox.SendBoxId);
                GetRepository<SmsSendStatusMappingInfo>().Create(box.ListDetail, true);

                //建立任务队列
                List<SmsQuequeInfo> queque = new List<SmsQuequeInfo>();
                box.ListDetail.ForEach(d =>
                {
                    // Queue rows are built only after the details are created, because MappingId
                    // has to be set on each detail by then. Each row gets its own RMSDateTime.Now.
                    queque.Add(new SmsQuequeInfo
                    {
                        Recipient = d.Recipient,
                        SendContent = d.SendContent,
                        StatusCode = (int)StatusCodeEnum.Common,
                        CreatedBy = box.SendBox.CreatedBy,
                        CreatedOn = RMSDateTime.Now,
                        MappingId = d.MappingId
                    });
                });
                GetRepository<SmsQuequeInfo>().Create(queque, true);
                DataManager.CommitTransaction();
            }
            catch (Exception m)
            {
                DataManager.RollbackTransaction();
                LogUtil.Error("创建发件箱信息出错：" + m.ToString());
                throw;
            }
        }

        /// <summary>
        /// 判断常用语类型名称是否已经存在
        /// </summary>
        /// <param name="name"></param>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public bool IsExistsUsefulTypeName(string name, int typeId)
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.TypeName, name));
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.TypeId, typeId, OperationType.NotEqual));
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.TypeCategory, (int)SmsTypeCategory.Sms));
            cc.Add(new Condition(SmsRelationTypeInfo.FieldsConst.StatusCode, (int)StatusCodeEnum.Common));
            return GetRepository<SmsRelationTypeInfo>().IsExists(cc);
        }

        /// <summary>
        /// 查找常用短信
        /// </summary>
        /// <returns></returns>
        public List<SmsUsefulDTO> FindUsefulSms()
        {
            // Lists active Sms-category types with SmsType 0 and their active template cases.
            List<SmsUsefulDTO> result = new List<SmsUsefulDTO>();
            string sql = string.Empty;
            // The LEFT JOIN keeps a type that has no active case as one row whose Serial,
            // TemplateCaseId and Content are NULL. A type with several cases gives one row per
            // case.
            sql = @"SELECT stc.`template_case_serial` AS 'Serial', srt.`type_id` AS 'TypeId', 
	                    srt.`type_name` AS 'Type', stc.`template_case_id` AS 'TemplateCaseId', 
	                    stc.`template_case_content` AS 'Content'
                    FROM `sms_relation_type` srt
	                    LEFT JOIN `sms_template_case` stc ON srt.`type_id` = stc.`type_id` AND stc.`status_code` = 1
                    WHERE srt.`status_code` = 1 AND srt.`type_category` = 1 AND srt.`sms_type` = 0;
                    ";
            DataTable dataTable = DataManager.IData.ExecuteDataTable(sql);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                result.AddRange(dataTable.ToList<SmsUsefulDTO>());
            }
            return result;
        }

        public SmsTemplateCaseInfo GetUsefulSms(int templateCaseId)
        {
            return GetRepository<SmsTemplateCaseInfo>().GetModel(templateCaseId);
        }

        public void CreateUsefulSms(List<SmsTemplateCaseInfo> listInfo)
        {
            GetRepository<SmsTemplateCaseInfo>().Create(listInfo, true);
        }

        public void UpdateUsefulSms(SmsTemplateCaseInfo info)
        {
            GetRepository<SmsTemplateCaseInfo>().Update(info, "TypeId,TemplateCaseContent,StatusCode");
        }

        /// <summary>
        /// Returns the content of the first active case of typeId in the order ListModel returns
        /// them, or an empty string when there is none.
        /// </summary>
        public string GetTemplate(int typeId)
        {
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("TypeId", typeId));
            cc.Add(new Condition("StatusCode", (int)StatusCodeEnum.Common));
            List<SmsTemplateCaseInfo> list = GetRepository<SmsTemplateCaseInfo>().ListModel(cc);
            if (list.Count == 0) { return string.Empty; }
            return list[0].TemplateCaseContent;
        }

        /// <summary>
        /// 获取未发送的短信发件箱信息
        /// </summary>
        /// <param name="limit"></param>
        /// <returns></returns>
        public List<SmsQuequeInfo> FindSmsQuequeList(int limit)
        {
            // Oldest queue entries first, capped by limit. No status condition is passed, so every
            // queue row qualifies.
            OrderBy orderBy = new OrderBy { FieldName = "CreatedOn", SortType = SortTypeEnum.Ascending };
            return GetRepository<SmsQuequeInfo>().ListModel(limit, null, null, orderBy);
        }

        /// <summary>
        /// 删除短信
        /// </summary>
        /// <param name="queueId"></param>
        public void DeleteQueue(int queueId)
        {
            GetRepository<SmsQuequeInfo>().Delete(queueId);
        }

        /// <summary>
        /// 获取短信状态明细信息
        /// </summary>
        /// <param name="mappingId"></param>
        /// <returns></returns>
        public SmsSendStatusMappingInfo GetSendStatusMapping(int mappingId)
        {
            return GetRepository<SmsSendStatusMappingInfo>().GetModel(mappingId);
        }

        /// <summary>
        /// 更新短信状态明细信息
        /// </summary>
        /// <param name="list"></param>
        public void UpdateSendStatusMapping(List<SmsSendStatusMappingInfo> list)
        {
            // Only SendTime, SendStatus and Remark are written for each mapping.
            GetRepository<SmsSendStatusMappingInfo>().Update(list, "SendTime,SendStatus,Remark");
        }

        /// <summary>
        /// 获取未发送的短信列表
        /// </summary>
        public DataTable FindNoSendSmsData()
        {
            // Selects boxes that still have at least one mapping with send_status 1. phoneCount
            // and smsNum are then computed over all of that box's mappings, not only the unsent
            // ones. A creator that is not found in staff shows as an empty user_name.
            string sql = string.Format(@"
SELECT box.send_box_id,
	DATE_FORMAT(box.created_on,'%Y-%m-%d %H:%i:%s') AS created_on,
	IFNULL(u.staff_name, '') AS 'user_name',
	COUNT(DISTINCT mp.recipient)  AS phoneCount,
	SUM(sms_num) AS smsNum,
	box.send_content
FROM 
(
SELECT send_box_id,created_by,created_on,send_content FROM sms_send_box 
WHERE send_box_id IN (SELECT send_box_id FROM sms_send_status_mapping WHERE send_status = 1)
) AS box 
INNER JOIN sms_send_status_mapping AS mp ON box.send_box_id = mp.send_box_id
LEFT JOIN `staff` u ON box.created_by = u.staff_id
GROUP BY box.send_box_id;");
            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取手机号列表
        /// </summary>
        /// <param name="sendBoxId"></param>
        /// <returns></returns>
        public List<string> GetMoblieNo(int sendBoxId)
        {
            // sendBoxId is an int, so it is formatted straight into the SQL. One number is
            // returned per mapping row, duplicates included.
            string sql = string.Format(@"
SELECT recipient AS MoblieNum FROM sms_send_status_mapping
WHERE send_box_id = {0};", sendBoxId);
            List<string> MoblieList = new List<string>();
            using (DataTable dataTable = DataManager.IData.ExecuteDataTable(sql))
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    MoblieList.Add(row["MoblieNum"].ToString());
                }
            }
            return MoblieList;
        }

        /// <summary>
        /// 查找发件箱数据
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="content"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns>[发件箱编号,发送时间,操作人,明细数量,发送状态,发送内容]</returns>
        public DataTable FindSentSmsData(string phone, string content, DateTime start, DateTime end)
        {
            StringBuilder sbWhere = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(phone))
            {
                sbWhere.AppendFormat(" AND mp.recipient LIKE '%{0}%' ", EscapeSqlText(phone));
            }
            if (!string.IsNullOrWhiteSpace(content))
            {
                sbWhere.AppendFormat(" AND box.send_content LIKE '%{0}%' ", EscapeSqlText(content));
            }
            // The date range applies only when start is set. end is then used as given in an
            // inclusive BETWEEN, and when start is DateTime.MinValue no date filter is added
            // whatever end holds.
            if (start > DateTime.MinValue)
            {
                sbWhere.AppendFormat("AND box.created_on BETWEEN '{0}' AND '{1}'",
                    start.ToString("yyyy-MM-dd HH:mm:ss"),
                    end.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // send_status is the box's highest mapping status. remark concatenates the recipient
            // and remark of mappings with status 3, and every other mapping contributes an empty
            // entry to GROUP_CONCAT.
            string sql = string.Format(@"
SELECT box.send_box_id,
	DATE_FORMAT(box.created_on,'%Y-%m-%d %H:%i:%s') AS created_on,
	IFNULL(u.staff_name, '') AS 'user_name',
	DATE_FORMAT(MAX(mp.send_time),'%Y-%m-%d %H:%i:%s') AS send_time,
	COUNT(DISTINCT mp.recipient)  AS phoneCount,
	SUM(sms_num) AS smsNum,
	box.send_content AS send_content,
	MAX(mp.send_status) AS send_status,
	GROUP_CONCAT(IF(mp.send_status = 3, CONCAT('手机号：', mp.recipient, ' ', mp.remark), '')) AS remark
FROM sms_send_box box
INNER JOIN sms_send_status_mapping AS mp ON box.send_box_id = mp.send_box_id
LEFT JOIN `staff` u ON box.created_by = u.staff_id
WHERE mp.send_status > 1
{0}
GROUP BY box.send_box_id;", sbWhere.ToString());
            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the text fits inside a quoted SQL literal. For
        /// example, O'Neil\x becomes O''Neil\\x.
        /// </summary>
        static string EscapeSqlText(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 重发短信
        /// </summary>
        /// <param name="sendBoxId"></param>
        public void ReSendSms(int sendBoxId)
        {
            // The box and its mappings are read before the transaction starts. A missing box stops
            // the resend with a BusinessException.
            SmsSendBoxInfo sendBoxModel = GetRepository<SmsSendBoxInfo>().GetModel(sendBoxId);
            if (sendBoxModel == null)
            {
                throw new BusinessException("数据发生变化，原短信息不存在！");
            }
            ConditionCollection cc = new ConditionCollection();
            cc.Add(new Condition("send_box_id", sendBoxId));
            List<SmsSendStatusMappingInfo> mappingModels = GetRepository<SmsSendStatusMappingInfo>().ListModel(cc);
            // Resetting the id to 0 and the creation time makes Create insert a new box. The
            // original box and its mappings are left unchanged.
            sendBoxModel.SendBoxId = 0;
            sendBoxModel.CreatedOn = RMSDateTime.Now;
            try
            {
                DataManager.BeginTransaction();
                //建立发件箱
                GetRepository<SmsSendBoxInfo>().Create(sendBoxModel);
                // Each mapping copy is reset to a new row: id 0, the new box id, NotSend status
                // and MinValue SendTime. This relies on the box's Create having set its new
                // SendBoxId first.
                mappingModels.ForEach(o =>
                {
                    o.MappingId = 0;
                    o.SendBoxId = sendBoxModel.SendBoxId;
                    o.SendStatus = (int)DALLALIN.RMS.DTO.SMS.SmsSendStatusType.NotSend;
                    o.SendTime = DateTime.MinValue;
                });
                GetRepository<SmsSendStatusMappingInfo>().Create(mappingModels, true);
                //建立任务队列
                List<SmsQuequeInfo> queque = new List<SmsQuequeInfo>();
                mappingModels.ForEach(d =>
                {
                    queque.Add(new SmsQuequeInfo
                    {
                        Recipient = d.Recipient,
                        SendContent = d.SendContent,
                        StatusCode = (int)StatusCodeEnum.Common,
                        CreatedBy = sendBoxModel.CreatedBy,
                        CreatedOn = RMSDateTime.Now,
                        MappingId = d.MappingId
                    });
                });
                GetRepository<SmsQuequeInfo>().Create(queque, true);
                DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                DataManager.RollbackTransaction();
                LogUtil.Error("重发信息失败", ex);
                // The original exception is only logged, and the caller receives a generic
                // BusinessException.
                throw new BusinessException("重发信息失败！");
            }
        }

        /// <summary>
        /// 获取自动发送信息模板
        /// </summary>
        /// <returns></returns>
        public List<AutoSentTemplate> FindSmsAutoSentList()
        {
            List<AutoSentTemplate> result = new List<AutoSentTemplate>();
            // The WHERE conditions on srt drop template cases that have no matching type, even
            // though the join is a LEFT JOIN. Only Sms-category types with sms_type above 1 are
            // listed.
            string sql = string.Format(@"SELECT stc.template_case_id,stc.type_id,stc.template_case_content, srt.sms_type,srt.is_enable 
                    FROM sms_template_case AS stc
                        LEFT JOIN sms_relation_type AS srt ON stc.type_id = srt.type_id
                    WHERE srt.status_code = 1 AND stc.status_code = 1 AND type_category = '{0}' AND sms_type > '{1}';
                    ", (int)SmsTypeCategory.Sms, 1);
            DataTable dataTable = DataManager.IData.ExecuteDataTable(sql);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                result.AddRange(dataTable.ToList<AutoSentTemplate>(true));
            }
            return result;
        }

        /// <summary>
        /// 保存信息模板
        /// </summary>
        /// <param name="list"></param>
        public void SaveSmsAutoSentList(List<AutoSentTemplate> list)
        {
            // Empty or null input returns without touching the database or the cache.
            if (list == null || list.Count == 0) { return; }
            StringBuilder sb = new StringBuilder();
            ParameterCollection pc = new ParameterCollection();
            int i = 0;
            list.ForEach(o =>
            {
                // All updates go into one batch with parameter names suffixed by the item index.
                // For example, two items give @template_case_content0 and @template_case_content1,
                // so values never collide.
                sb.AppendFormat(@"UPDATE sms_template_case,sms_relation_type 
                    SET sms_template_case.template_case_content = @template_case_content{0},
                    sms_relation_type.is_enable = @is_enable{0}
                    WHERE sms_template_case.type_id = sms_relation_type.type_id AND sms_template_case.type_id = @type_id{0}
                    AND sms_template_case.template_case_id = @template_case_id{0}; ", i);
                pc.Add("@template_case_content" + i, o.TemplateCaseContent);
                pc.Add("@is_enable" + i, o.IsEnable);
                pc.Add("@type_id" + i, o.TypeId);
                pc.Add("@template_case_id" + i, o.TemplateCaseId);
                i++;
            });
            DataManager.BeginTransaction();
            try
            {
                DataManager.IData.ExecuteNonQuery(sb.ToString(), pc);
                DataManager.CommitTransaction();
                // The cache is reset only after a successful commit. A failed save keeps the old
                // cache and surfaces as a BusinessException carrying the original message.
                _tupleResource = null;
            }
            catch (Exception ex)
            {
                DataManager.RollbackTransaction();
                LogUtil.Error("保存自动发送信息模板列表失败-->", ex);
                throw new BusinessException("保存失败！\n" + ex.Message);
            }
        }
        #endregion
    }
}
