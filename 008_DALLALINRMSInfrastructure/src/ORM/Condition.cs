/*
 * Builds one SQL WHERE predicate and its bound parameters for SQL Server or MySQL. A caller sets a
 * field name, an optional parameter name, a value and an operator. It then calls ToString for the
 * predicate text and OutParam for a ParameterCollection. Both take names from GetParamString, so
 * each placeholder in the text matches a parameter's name. In and NotIn split the value on commas
 * into numbered parameters, and both sides walk GetInItems in the same order. OutParam, and the
 * LIKE and null-or-empty forms of ToString, throw for any other database type.
 */
using System;
using System.Globalization;
using Evt.Framework.Common;

namespace DALLALIN.RMS.Infrastructure.ORM
{
    /// <summary>
    /// 查询条件
    /// </summary>
    public class Condition: ICondition
    {
        const string ParamPreFix = "DALLALIN";
        /// <summary>
        /// Operation types
        /// </summary>
        private OperationType _OpType = OperationType.Equal;

        /// <summary>
        /// pname may be null, in which case the parameter name is built from qname. For In and
        /// NotIn, value must be non-null because GetInItems calls Value.ToString().
        /// </summary>
        public Condition(string qname, string pname, object value, OperationType ot)
        {
            QueryFieldName = qname;
            ParamName = pname;
            OpType = ot;
            Value = value;
        }

        public Condition(string qname, object value, OperationType ot) :
            this(qname, null, value, ot)
        {
        }

        public Condition(string qname, object value) :
            this(qname, null, value, OperationType.Equal)
        {
        }

        /// <summary>
        /// 查询时使用的字段，大小写与数据库字段可以不同，带表名前缀有是不带表名前缀
        /// </summary>
        private string _QueryFieldName;
        /// <summary>
        /// Feeds both the SQL text and the default parameter name. Only the text can be remapped
        /// through the findField argument of ToString.
        /// </summary>
        public string QueryFieldName
        {
            get { return _QueryFieldName; }
            set { _QueryFieldName = value; }
        }

        /// <summary>
        /// 值
        /// </summary>
        private object _Value;
        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// 参数名，为空时使用QueryFieldName
        /// </summary>
        private string _ParamName;

        public string ParamName
        {
            get { return _ParamName; }
            set { _ParamName = value; }
        }

        /// <summary>
        /// 连接操作符
        /// </summary>
        public OperationType OpType
        {
            get { return _OpType; }
            set { _OpType = value; }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        /// <returns></returns>
        public ParameterCollection OutParam(DatabaseTypeEnum dataType)
        {
            ParameterCollection lstParam = new ParameterCollection();

            // Both supported databases get the same parameters, and the branch only rejects other
            // database types. Operators with no placeholder, such as IsNull, still add a parameter
            // here.
            if (dataType == DatabaseTypeEnum.MsSql)
            {
                this.AddParams(lstParam);
            }
            else if (dataType == DatabaseTypeEnum.MySql)
            {
                this.AddParams(lstParam);
            }
            else
            {
                throw new Exception("无指定数据处理类");
            }

            return lstParam;
        }

        /// <summary>
        /// 转成条件字符串，参数名由GetParamString()生成
        /// </summary>
        /// <returns></returns>
        public string ToString(DatabaseTypeEnum dataType)
        {
            return this.ToString(dataType, null);
        }

        /// <summary>
        /// 转成条件字符串，参数名由GetParamString()生成
        /// </summary>
        /// <returns></returns>
        public string ToString(DatabaseTypeEnum dataType, Func<string, string> findField)
        {
            string fieldName = this.QueryFieldName;
            if (findField != null)
            {
                // findField changes only the field as written in the SQL text. Parameter names
                // still come from QueryFieldName, so they stay the same whatever the mapping
                // returns.
                fieldName = findField(fieldName);
            }
            string paramString = this.GetParamString();
            switch (this._OpType)
            {
                case OperationType.Equal:
                    return fieldName + "=" + paramString;
                case OperationType.GreaterThan:
                    return fieldName + ">" + paramString;
                case OperationType.GreaterThanOrEqual:
                    return fieldName + ">=" + paramString;
                case OperationType.LeftLike:
                    if (dataType == DatabaseTypeEnum.MsSql)
                    {
                        // SQL Server joins strings with +, so "%" in front gives an ends-with
                        // match. For example, the text is "Name LIKE '%'+@DALLALINName".
                        return fieldName + " LIKE '%'+" + paramString;
                    }
                    else if (dataType == DatabaseTypeEnum.MySql)
                    {
                        // MySQL needs CONCAT for the same pattern, because + there is numeric
                        // addition.
                        return fieldName + " LIKE CONCAT('%'," + paramString + ")";
                    }
                    else
                    {
                        throw new Exception("无指定数据处理类");
                    }
                    
                case OperationType.LessThan:
                    return fieldName + "<" + paramString;
                case OperationType.LessThanOrEqual:
                    return fieldName + "<=" + paramString;
                case OperationType.Like:
                    if (dataType == DatabaseTypeEnum.MsSql)
                    {
                        return fieldName + " LIKE '%'+" + paramString + "+'%'";
                    }
                    else if (dataType == DatabaseTypeEnum.MySql)
                    {
                        return fieldName + " LIKE CONCAT('%'," + paramString + ",'%')";
                    }
                    else
                    {
                        throw new Exception("无指定数据处理类");
                    }
                case OperationType.RightLike:
                    if (dataType == DatabaseTypeEnum.MsSql)
                    {
                        // RightLike puts "%" after the value, giving a starts-with match.
                        return fieldName + " LIKE " + paramString + "+'%'";
                    }
                    else if (dataType == DatabaseTypeEnum.MySql)
                    {
                        return fieldName + " LIKE CONCAT(" + paramString + ",'%')";
                    }
                    else
                    {
                        throw new Exception("无指定数据处理类");
                    }
                case OperationType.In:
                    // The placeholders come from the trimmed, non-empty comma items. For example,
                    // Value "1, 2,,3" on field Id gives "Id IN
                    // (@DALLALINId_0,@DALLALINId_1,@DALLALINId_2)".
                    return fieldName + " IN (" + this.GetInParamString() + ")";
                case OperationType.NotIn:
                    return fieldName + " NOT IN (" + this.GetInParamString() + ")";
                case OperationType.NotEqual:
                    return fieldName + "<>" + paramString;
                case OperationType.NotLike:
                    if (dataType == DatabaseTypeEnum.MsSql)
                    {
                        return fieldName + " NOT LIKE '%'+" + paramString + "+'%'";
                    }
                    else if (dataType == DatabaseTypeEnum.MySql)
                    {
                        return fieldName + " NOT LIKE CONCAT('%'," + paramString + ",'%')";
                    }
                    else
                    {
                        throw new Exception("无指定数据处理类");
                    }
                // Only the field is tested here, so the text has no placeholder.
                case OperationType.IsNull:
                    return fieldName + " IS NULL";
                case OperationType.IsNotNull:
                    return fieldName + " IS NOT NULL";
                case OperationType.NullOrEmpty:
                    {
                        if (dataType == DatabaseTypeEnum.MsSql)
                        {
                            // Replacing NULL with '' lets one comparison match both NULL and empty
                            // strings. The text starts with a space, unlike the other branches.
                            return " ISNULL(" + fieldName + ",'')=''";
                        }
                        else if (dataType == DatabaseTypeEnum.MySql)
                        {
                            return " IFNULL(" + fieldName + ",'')=''";
                        }
                        else
                        {
                            throw new Exception("无指定数据处理类");
                        }
                    }
                case OperationType.NotNullOrEmpty:
                    {
                        if (dataType == DatabaseTypeEnum.MsSql)
                        {
                            return " ISNULL(" + fieldName + ",'')<>''";
                        }
                        else if (dataType == DatabaseTypeEnum.MySql)
                        {
                            return " IFNULL(" + fieldName + ",'')<>''";
                        }
                        else
                        {
                            throw new Exception("无指定数据处理类");
                        }
                    }
                default:
                    // An operator not listed above yields an empty predicate rather than an
                    // exception.
                    return string.Empty;
            }

        }

        /// <summary>
        /// 构造参数名称，如果ParamName为空或不含@，则在参数前加：@DALLALIN
        /// </summary>
        /// <returns></returns>
        private string GetParamString()
        {
            string parm = this.ParamName;
            if (string.IsNullOrEmpty(parm))
            {//未指定parm时，变量名以 @PDW开头
                // For example, QueryFieldName "t.Name" with no ParamName becomes
                // "@DALLALINt.Name", which the final Replace turns into "@DALLALINtName".
                parm = "@" + ParamPreFix + this.QueryFieldName.Trim();
            }
            else if (!parm.Contains("@"))
            {
                parm = "@" + ParamPreFix + parm.Trim();
            }

            // Dots are stripped from every result, so a table-prefixed field still gives a
            // single-token parameter name.
            return parm.Replace(".", string.Empty);
        }

        /// <summary>
        /// 加入本条件的参数：In/NotIn 的值（逗号分隔）每项一个参数，名为参数名加 _序号，整数项按整数绑定
        /// </summary>
        private void AddParams(ParameterCollection lstParam)
        {
            if (this._OpType != OperationType.In && this._OpType != OperationType.NotIn)
            {
                // Scalar operators bind the whole Value under exactly the name that ToString puts
                // in the text.
                lstParam.Add(GetParamString(), this.Value);
                return;
            }
            string[] items = this.GetInItems();
            for (int i = 0; i < items.Length; i++)
            {
                long number;
                // Each name is the base name plus "_" and the item's index, matching
                // GetInParamString. An item that parses as a long under invariant culture is bound
                // as a long, and any other item is bound as its trimmed string. For example,
                // "10,abc" binds _0 to 10L and _1 to "abc".
                lstParam.Add(GetParamString() + "_" + i, long.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? (object)number : items[i]);
            }
        }

        /// <summary>
        /// In/NotIn 括号内的参数名列表，与 AddParams 的参数一一对应
        /// </summary>
        private string GetInParamString()
        {
            // The items are recomputed from Value, so the count and indexes match AddParams only
            // if Value is not changed between the two calls.
            string[] names = new string[this.GetInItems().Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = GetParamString() + "_" + i;
            }
            return string.Join(",", names);
        }

        private string[] GetInItems()
        {
            // RemoveEmptyEntries drops zero-length pieces before trimming, so whitespace-only
            // pieces survive. For example, "a, ,b" yields "a", "" and "b", and the empty item
            // still gets its own parameter.
            string[] items = this.Value.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Trim();
            }
            return items;
        }

    }
}
