/*
 * Wraps a ready-made SQL condition fragment with an optional parameter collection so it can be
 * passed around as an ICondition. The SQL text is stored as given and returned unchanged by both
 * ToString overloads. Parameters come from a supplied collection, from a single name/value pair,
 * or not at all, in which case DataParam stays null.
 */
using System;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure.ORM
{
    /// <summary>
    /// Term型查询条件
    /// </summary>
    public class TermCondition : ICondition
    {
        private ParameterCollection _DataParam;
        private string _SqlQueryString;

        /// <summary>
        /// 获取或设置查询参数
        /// </summary>
        public ParameterCollection DataParam
        {
            get { return _DataParam; }
            set { _DataParam = value; }
        }

        /// <summary>
        /// Sql查询语句
        /// </summary>
        public string SqlQueryString
        {
            get { return _SqlQueryString; }
            set { _SqlQueryString = value; }
        }
       
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="sqlQueryString"></param>
        /// <param name="param"></param>
        public TermCondition(string sqlQueryString, ParameterCollection param)
        {
            this.SqlQueryString = sqlQueryString;
            _DataParam = param;
        }

        /// <summary>
        /// With no parameters DataParam is null, not an empty collection, so callers reading it
        /// must allow for null.
        /// </summary>
        public TermCondition(string sqlQueryString)
        {
            this.SqlQueryString = sqlQueryString;
            _DataParam = null;
        }
        public TermCondition(string sqlQueryString, string paramName, Object paramValue)
        {
            //注意，这里对值进行了判断，由于sqlite不支持null的参数，所以，为了自动引擎的自动查询，这里需要判断是否为null，如果为null，则不进行添加
            if (paramValue != null)
            {
                // On a freshly built instance DataParam is always null here, so a non-null value
                // yields a new collection with exactly one entry, while a null value leaves
                // DataParam null.
                if (this.DataParam == null)
                {
                    this.DataParam = new ParameterCollection();
                }

                this.DataParam.Add(paramName, paramValue);
            }

            this.SqlQueryString = sqlQueryString;
        }

        /// <summary>
        /// 覆盖ToString方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.SqlQueryString;
        }

        /// <summary>
        /// 根据数据类型进行转换
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public string ToString(DatabaseTypeEnum dataType)
        {
            // The database type is ignored, so every type gets the same SQL text.
            return this.ToString();
        }
    }
}
