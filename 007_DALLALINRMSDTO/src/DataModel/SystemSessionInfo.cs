/*
 * Maps a system_session row onto a Model subclass, column by column, through TableMapping
 * attributes.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using DALLALIN.RMS.Infrastructure;
namespace DALLALIN.RMS.DTO.DataModel
{
/// <summary>
/// Unlike the other rows in these models, this one has a string primary key, session_id, rather
/// than a number.
/// </summary>
[Serializable]
[TableMapping(TableName = "system_session")]
 public class SystemSessionInfo : Model
{
		///<Comment>
		///Session识别号
		///</Comment>
		[TableMapping(FieldName = "session_id", PrimaryKey = true)]
		public string SessionId { get; set; }
		///<Comment>
		///Session内容
		///</Comment>
		[TableMapping(FieldName = "session_content")]
		public string SessionContent { get; set; }
		///<Comment>
		///最后访问时间
		///</Comment>
		[TableMapping(FieldName = "last_time")]
		public DateTime LastTime { get; set; }

}
}
