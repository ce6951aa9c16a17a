using System;
using Garlavex.Framework.DataAccess;
using Garlavex.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// BiTerminal model class
	/// </summary>
	[Serializable]
    [TableMapping(TableName = "bi_terminal")]
    public class BiTerminalInfo : Model
	{
	    /// <summary>
        /// 终端
        /// </summary>
        [TableMapping(FieldName = "terminal_id", PrimaryKey = true)]
       	public int TerminalId{ get; set; }

	    /// <summary>
        /// 终端名称
        /// </summary>
        [TableMapping(FieldName = "terminal_name")]
       	public string TerminalName{ get; set; }

	    /// <summary>
        /// 终端序列号
        /// </summary>
        [TableMapping(FieldName = "terminal_serial")]
       	public string TerminalSerial{ get; set; }

	    /// <summary>
        /// 终端标识码
        /// </summary>
        [TableMapping(FieldName = "unique_code")]
       	public string UniqueCode{ get; set; }

	    /// <summary>
        /// 终端标识码加密后的字符
        /// </summary>
        [TableMapping(FieldName = "encrypt_code")]
       	public string EncryptCode{ get; set; }

	    /// <summary>
        /// 终端类型
        /// </summary>
        [TableMapping(FieldName = "terminal_type")]
       	public int TerminalType{ get; set; }

	    /// <summary>
        /// 终端提醒文字
        /// </summary>
        [TableMapping(FieldName = "remind_message")]
       	public string RemindMessage{ get; set; }

	    /// <summary>
        /// 呼叫弹出方式
        /// </summary>
        [TableMapping(FieldName = "call_popup_type")]
       	public int CallPopupType{ get; set; }

	    /// <summary>
        /// 绑定类型
        /// </summary>
        [TableMapping(FieldName = "binder_type")]
       	public int BinderType{ get; set; }

	    /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
       	public string Remark{ get; set; }

	    /// <summary>
        /// 创建组织
        /// </summary>
        [TableMapping(FieldName = "created_org")]
       	public int CreatedOrg{ get; set; }

	    /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
       	public int CreatedBy{ get; set; }

	    /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
       	public DateTime CreatedOn{ get; set; }

	    /// <summary>
        /// 修改人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
       	public int ModifiedBy{ get; set; }

	    /// <summary>
        /// 修改时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
       	public DateTime ModifiedOn{ get; set; }

	    /// <summary>
        /// 状态代码
        /// </summary>
        [TableMapping(FieldName = "status_code")]
       	public int StatusCode{ get; set; }

	    /// <summary>
        /// 数据同步状态
        /// </summary>
        [TableMapping(FieldName = "sync_status")]
       	public int SyncStatus{ get; set; }
    }
}
