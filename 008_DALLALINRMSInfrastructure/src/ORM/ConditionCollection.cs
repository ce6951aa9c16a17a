/*
 * Builds an SQL condition fragment and its parameters from a list of conditions, each stored with
 * the connector that joins it to what came before. ToString walks the list in insertion order and
 * renders each entry through ConditionToString. OutParam walks the same list on its own to merge
 * the parameters. A nested collection is handled by recursion in both passes, and an empty
 * collection yields an empty string and an empty ParameterCollection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure.ORM
{
    /// <summary>
    /// 查询条件集合：各条件按加入时指定的 AND/OR 依次连接（不含 WHERE），
    /// 集合本身也是条件，加入另一个集合时整体加括号
    /// </summary>
    public class ConditionCollection : ICondition
    {
        /// <summary>
        /// Insertion order is output order. The Clause of whichever entry renders first is never
        /// written.
        /// </summary>
        private readonly List<KeyValuePair<ICondition, Clause>> _conditions = new List<KeyValuePair<ICondition, Clause>>();

        public ConditionCollection()
        {
        }

        public ConditionCollection(ICondition condition)
            : this(condition, Clause.And)
        {
        }

        public ConditionCollection(ICondition condition, Clause clause)
        {
            // As the first entry in the list, this clause is never written to the SQL.
            Add(condition, clause);
        }

        /// <summary>
        /// 条件个数
        /// </summary>
        public int Count
        {
            get { return _conditions.Count; }
        }

        /// <summary>
        /// 以 AND 加入条件
        /// </summary>
        public void Add(ICondition condition)
        {
            Add(condition, Clause.And);
        }

        /// <summary>
        /// 加入条件，clause 为它与前面条件的连接方式
        /// </summary>
        public void Add(ICondition condition, Clause clause)
        {
            _conditions.Add(new KeyValuePair<ICondition, Clause>(condition, clause));
        }

        /// <summary>
        /// 转为SQL条件语句
        /// </summary>
        public string ToString(DatabaseTypeEnum dataType)
        {
            return ToString(dataType, null);
        }

        /// <summary>
        /// 转为SQL条件语句，findField 把条件中的名称换成字段名（TermCondition 原样输出）
        /// </summary>
        public string ToString(DatabaseTypeEnum dataType, Func<string, string> findField)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<ICondition, Clause> item in _conditions)
            {
                string sql = ConditionToString(item.Key, dataType, findField);
                // A blank piece is dropped together with its connector, so an empty nested
                // collection leaves no stray AND or OR.
                if (string.IsNullOrWhiteSpace(sql))
                {
                    continue;
                }
                // A connector goes only between two rendered pieces and no brackets are added:
                // Add(a), Add(b, Clause.Or), Add(c) gives "a OR b AND c", which SQL reads as a OR
                // (b AND c). Put b and c in their own collection to get brackets.
                if (sb.Length > 0)
                {
                    sb.Append(item.Value == Clause.Or ? " OR " : " AND ");
                }
                sb.Append(sql);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Dispatches on the runtime type, and only Condition and nested collections receive
        /// findField. A null entry matches neither check and fails at the final call.
        /// </summary>
        private static string ConditionToString(ICondition condition, DatabaseTypeEnum dataType, Func<string, string> findField)
        {
            if (condition is Condition)
            {
                return ((Condition)condition).ToString(dataType, findField);
            }
            if (condition is ConditionCollection)
            {
                string sql = ((ConditionCollection)condition).ToString(dataType, findField);
                return string.IsNullOrWhiteSpace(sql) ? string.Empty : "(" + sql + ")";
            }
            return condition.ToString(dataType);
        }

        /// <summary>
        /// 所有条件的参数
        /// </summary>
        public ParameterCollection OutParam(DatabaseTypeEnum dataType)
        {
            // Parameters come from every entry, even one whose SQL rendered blank. Types other
            // than Condition, TermCondition and ConditionCollection add none.
            ParameterCollection result = new ParameterCollection();
            foreach (KeyValuePair<ICondition, Clause> item in _conditions)
            {
                ParameterCollection param = null;
                if (item.Key is Condition)
                {
                    param = ((Condition)item.Key).OutParam(dataType);
                }
                else if (item.Key is TermCondition)
                {
                    param = ((TermCondition)item.Key).DataParam;
                }
                else if (item.Key is ConditionCollection)
                {
                    param = ((ConditionCollection)item.Key).OutParam(dataType);
                }
                if (param == null)
                {
                    continue;
                }
                foreach (KeyValuePair<string, object> p in param)
                {
                    result.Add(p.Key, p.Value);
                }
            }
            return result;
        }
    }
}
