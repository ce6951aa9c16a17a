/*
 * Applies versioned schema upgrade scripts to the MySQL database named in
 * DbConnectHelper.ConnectionString. A static constructor collects one instance of each IUpgradeSql
 * class in this assembly. ExistsUpgradeSql and ExeUpgrade both make sure pos_sql_upgrade_record
 * exists, load the version numbers already recorded, and skip scripts that are blank or already
 * recorded. ExeUpgrade runs each remaining script through the nested MySqlScript, which splits the
 * text into statements and handles DELIMITER lines, then records the version so later calls skip
 * it. GetDatabaseName supplies the escaped schema name that the scripts embed.
 */
using MySqlConnector;
using DALLALIN.RMS.Business.Dals;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.UpgradeSql;
public class UpgradeSqlManager : BaseBusiness
{
    /// <summary>
    /// Filled once by the static constructor and only read afterwards.
    /// </summary>
    private static List<IUpgradeSql> _upgradeSqls = new();

    static UpgradeSqlManager()
    {
        try
        {
            // Selects every type in this assembly whose interfaces include IUpgradeSql. Each such
            // type needs a public parameterless constructor for Activator.CreateInstance.
            var types = Assembly.GetAssembly(typeof(UpgradeSqlManager))!
          .GetTypes().Where(e => e.GetInterfaces().Contains(typeof(IUpgradeSql))).ToArray();
            foreach (var type in types)
            {
                _upgradeSqls.Add((IUpgradeSql)Activator.CreateInstance(type)!);
            }
        }
        catch (Exception ex)
        {
            // An exception from any type is logged and ends the collection, leaving the list with
            // only the scripts added before it.
            LogUtil.Error("获取升级脚本类错误", ex);
        }
    }
    #region 数据库操作
    private static void InnertUpgradeRecordTable(MySqlConnection con)
    {
        /*
               升级脚本执行记录表
               使用mysql 建表sql脚本建表， 方便创建 注释
               此表记录 数据库升级脚本的执行记录

            */
        var sql1 = @"
CREATE TABLE IF NOT EXISTS `pos_sql_upgrade_record` (
    `id` BIGINT NOT NULL AUTO_INCREMENT COMMENT '主键ID',
    `version_id` BIGINT NOT NULL DEFAULT 0 COMMENT '',
    `version_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '版本号',
    `sql_text` LONGTEXT COMMENT '',
    `executed_on` DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00' COMMENT '执行时间',
    `created_on` DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00' COMMENT '创建时间',
    `status_code` INT NOT NULL DEFAULT 1 COMMENT '数据状态（0-删除，1-有效）',
    `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
    PRIMARY KEY (`id`),
    UNIQUE KEY `uk_version_no` (`version_no`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COMMENT='SQL升级脚本执行记录';";
        // CREATE TABLE IF NOT EXISTS does nothing when the table already exists, so both entry
        // points call this every time. The unique key on version_no rejects a second record for
        // the same version.
        using (var cmd = new MySqlCommand(sql1, con))
        {
            cmd.ExecuteNonQuery();
        }
    }

    private static HashSet<string> GetExeVersionNo(MySqlConnection con)
    {
        var versionNoSet = new HashSet<string>();
        // Only rows with status_code 1 count as executed. Setting a row to any other status makes
        // its script run again on the next upgrade.
        using (var cmd = new MySqlCommand("SELECT `version_no` FROM `pos_sql_upgrade_record` WHERE `status_code` = 1", con))
        {
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    versionNoSet.Add(dr.GetString(0));
                }
                return versionNoSet;
            }
        }
    }

    private static void SaveExeRecord(MySqlConnection con, IUpgradeSql sqlIns)
    {
        // Called only after a script ran without error. It stores the full script text, with the
        // local time as both the execution and creation time. Because version_no is unique,
        // inserting a duplicate throws, and the caller logs it.
        var sql1 = @"INSERT INTO `pos_sql_upgrade_record`
                (`version_id`, `version_no`, `sql_text`, `executed_on`, `created_on`, `status_code`)
                VALUES (@versionId, @versionNo, @sqlText, @executedOn, @createdOn, 1)";
        using (var cmd = new MySqlCommand(sql1, con))
        {
            cmd.Parameters.AddWithValue("@versionId", sqlIns.VersionId);
            cmd.Parameters.AddWithValue("@versionNo", sqlIns.VersionNo);
            cmd.Parameters.AddWithValue("@sqlText", sqlIns.Sql ?? "");
            cmd.Parameters.AddWithValue("@executedOn", DateTime.Now);
            cmd.Parameters.AddWithValue("@createdOn", DateTime.Now);
            cmd.ExecuteNonQuery();
        }
    }
    #endregion

    /// <summary>
    /// 是否存在需要 升级的 sql 脚本
    /// </summary>
    public static bool ExistsUpgradeSql()
    {
        // Returns true at the first script that has text and no recorded version. Any failure,
        // including an unreachable database, is logged and reported as false.
        try
        {
            using (var con = new MySqlConnection(DbConnectHelper.ConnectionString))
            {
                con.Open();
                //先检查脚本执行记录表是否存在， 不存在则创建
                InnertUpgradeRecordTable(con);
                var versionSet = GetExeVersionNo(con);
                foreach (var ins in _upgradeSqls)
                {
                    //当前版本已执行
                    if (string.IsNullOrWhiteSpace(ins.Sql) || versionSet.Contains(ins.VersionNo))
                    {
                        continue;
                    }

                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            LogUtil.Error("检查升级脚本错误", ex);
        }

        return false;
    }

    /// <summary>
    /// 数据库升级脚本执行
    /// </summary>
    /// <remarks>
    /// <para> 创建脚本执行记录表， 脚本不存在添加插入一条数据，所以版本升级的执行方式为每次升级时执行所有的升级脚本，已经执行过的脚本不会被执行</para>
    /// </remarks>
    public static async Task ExeUpgrade()
    {
        LogUtil.Info($"开始检查升级脚本...数量-{_upgradeSqls.Count}");
        try
        {
            // The whole pass uses one connection. MySqlScript sees that it is already open and
            // leaves it open.
            using (MySqlConnection conn = new MySqlConnection(DbConnectHelper.ConnectionString!))
            {
                await conn.OpenAsync();
                InnertUpgradeRecordTable(conn);
                HashSet<string> versionSet = GetExeVersionNo(conn);
                foreach (IUpgradeSql sqlIns in _upgradeSqls)
                {
                    //当前版本已执行
                    if (string.IsNullOrWhiteSpace(sqlIns.Sql) || versionSet.Contains(sqlIns.VersionNo))
                    {
                        continue;
                    }

                    // A failing script or a failing record insert is logged and the loop moves on.
                    // Since no record is saved, that script is tried again on the next call.
                    try
                    {
                        var sqlScript = new MySqlScript(conn, sqlIns.Sql);
                        await sqlScript.ExecuteAsync();
                        SaveExeRecord(conn, sqlIns);
                        // Adding the version here stops a second class with the same VersionNo
                        // from running in the same pass.
                        versionSet.Add(sqlIns.VersionNo);
                        LogUtil.Info($"执行升级脚本[{sqlIns.VersionNo}]成功");
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error($"执行升级脚本[{sqlIns.VersionNo}]错误", ex);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogUtil.Error("执行升级脚本错误", ex);
        }
    }

    internal static string GetDatabaseName()
    {
        try
        {
            var conBuilder = new MySqlConnectionStringBuilder(DbConnectHelper.ConnectionString);
            // Doubles backslashes and single quotes so the name can sit inside the single-quoted
            // literal in each script; for example, shop'db becomes shop''db.
            return conBuilder.Database.Replace("\\", "\\\\").Replace("'", "''");
        }
        catch (Exception ex)
        {
            LogUtil.Error("加载数据库错误", ex);
        }

        // Returned only after building or escaping the name throws and the error has been logged.
        return "rmsxdb";
    }

    #region

    /// <summary>
    /// Signature of the Error event. A handler sets Ignore to true to let the script continue.
    /// </summary>
    public delegate void MySqlScriptErrorEventHandler(object sender, MySqlScriptErrorEventArgs args);
    /// <summary>
    /// Signature of the event raised after each statement succeeds.
    /// </summary>
    public delegate void MySqlStatementExecutedEventHandler(object sender, MySqlScriptEventArgs args);
    /// <summary>
    /// One statement cut from the script: its trimmed text, plus the line and the offset within
    /// that line where it starts.
    /// </summary>
    public struct ScriptStatement
    {
        public string text;
        public int line;
        public int position;
    }
    /// <summary>
    /// Runs a multi-statement SQL script over one connection by splitting it in Scan and executing
    /// each piece separately. DELIMITER lines are consumed here because they are a mysql client
    /// directive that the server does not accept.
    /// </summary>
    public class MySqlScript
    {
        private MySqlConnection connection;
        private string? query;
        private string? delimiter;

        public event MySqlStatementExecutedEventHandler? StatementExecuted;

        public event MySqlScriptErrorEventHandler? Error;

        public event EventHandler? ScriptCompleted;

        public MySqlScript()
        {
            // Every constructor chains here, so the delimiter starts as ";". Scan changes only its
            // own local copy when it meets a DELIMITER line.
            this.Delimiter = ";";
        }

        public MySqlScript(MySqlConnection connection) : this()
        {
            this.connection = connection;
        }

        public MySqlScript(string query) : this()
        {
            this.query = query;
        }

        public MySqlScript(MySqlConnection connection, string query) : this()
        {
            this.connection = connection;
            this.query = query;
        }

        public MySqlConnection? Connection
        {
            get { return connection; }
            set { connection = value!; }
        }

        public string? Query
        {
            get { return query; }
            set { query = value; }
        }

        public string? Delimiter
        {
            get { return delimiter; }
            set { delimiter = value; }
        }

        /// <summary>
        /// 独占执行
        /// </summary>
        /// <returns>执行条数</returns>
        public int Execute()
        {
            // Returns the number of statements that ran without error.
            bool openedHere = false;
            if (this.connection == null)
            {
                // A missing connection throws. An empty query returns 0 without opening anything.
                throw new InvalidOperationException("没有设置连接字符");
            }

            if (this.query == null || this.query.Length == 0)
            {
                return 0;
            }

            // openedHere records whether this call opened the connection, so that finally closes
            // only a connection this call opened.
            if (this.connection.State != System.Data.ConnectionState.Open)
            {
                openedHere = true;
                this.connection.Open();
            }

            try
            {
                // Both flags are passed to Scan as false.
                bool commentsCAN_BACKSLASH_ESCAPE = false;
                bool commentsANSI_QUOTES = false;

                List<ScriptStatement> statements = this.Scan(commentsCAN_BACKSLASH_ESCAPE, commentsANSI_QUOTES);

                int executed = 0;

                // One command object is reused for every statement; only its CommandText changes.
                MySqlCommand cmd = new MySqlCommand(null, this.connection);

                foreach (ScriptStatement s in statements)
                {
                    // Statements that are empty after trimming are skipped.
                    if (string.IsNullOrEmpty(s.text))
                    {
                        continue;
                    }

                    cmd.CommandText = s.text;

                    try
                    {
                        cmd.ExecuteNonQuery();
                        executed++;
                        RaiseStatementExecuted(s);
                    }
                    catch (Exception ex)
                    {
                        // With no Error handler, the first failure propagates. With a handler,
                        // setting Ignore continues with the next statement; otherwise the loop
                        // stops, but ScriptCompleted still fires and the partial count is
                        // returned. ExeUpgrade attaches no handler, so one failing statement ends
                        // that script with an exception.
                        if (this.Error == null)
                        {
                            throw;
                        }
                        else
                        {
                            if (!RaiseScriptError(ex))
                            {
                                break;
                            }
                        }
                    }
                }

                RaiseScriptCompleted();
                return executed;
            }
            finally
            {
                if (openedHere)
                {
                    this.connection.Close();
                }
            }
        }

        private void RaiseStatementExecuted(ScriptStatement statement)
        {
            if (this.StatementExecuted != null)
            {
                MySqlScriptEventArgs cea = new MySqlScriptEventArgs();
                cea.Statement = statement;
                this.StatementExecuted(this, cea);
            }
        }

        private void RaiseScriptCompleted()
        {
            if (this.ScriptCompleted != null)
            {
                ScriptCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the handler's Ignore choice, or false when no handler is attached.
        /// </summary>
        private bool RaiseScriptError(Exception ex)
        {
            if (this.Error != null)
            {
                MySqlScriptErrorEventArgs args = new MySqlScriptErrorEventArgs(ex);
                this.Error(this, args);
                return args.Ignore;
            }

            return false;
        }

        private List<int> GetLinesIndex()
        {
            List<int> lines = new List<int>();
            // Builds the offset at which each line starts, adding each line's length as ReadLine
            // returns it.
            StringReader reader = new StringReader(this.query!);
            string? line = reader.ReadLine();
            int index = 0;

            while (line != null)
            {
                lines.Add(index);
                index += line.Length;
                line = reader.ReadLine();
            }

            return lines;
        }

        private static int GetLineNumber(int index, List<int> linesIndex)
        {
            int i = 0;
            while (i < linesIndex.Count && index < linesIndex[i])
            {
                i++;
            }

            return i;
        }

        private List<ScriptStatement> Scan(bool backslashEscapes, bool ansiQuotes)
        {
            // Works on a local copy of the delimiter, so the Delimiter property is unchanged
            // afterwards. For the upgrade scripts above it yields four statements: DROP PROCEDURE
            // IF EXISTS ending at the first $; the whole CREATE PROCEDURE body up to END$, inner
            // semicolons kept; then CALL and DROP PROCEDURE, split on ; once DELIMITER ; resets
            // it.
            string localDelimiter = this.Delimiter!;

            int lastEnd = 0;
            List<ScriptStatement> statements = new List<ScriptStatement>();
            List<int> lines = this.GetLinesIndex();

            MySqlScanner scanner = new MySqlScanner(this.query!);
            scanner.AnsiQuotes = ansiQuotes;
            scanner.BackslashEscapes = !backslashEscapes;

            string token = scanner.NextToken();
            while (token != null)
            {
                // Tokens flagged as comments, and quoted tokens, never end a statement or change
                // the delimiter.
                if (scanner.IsComment || (token.Length > 0 && (token[0] == '\'' || token[0] == '"' || token[0] == '`')))
                {
                    token = scanner.NextToken();
                    continue;
                }

                // A DELIMITER keyword makes the next word on the line the local delimiter. lastEnd
                // moves past it, so the directive never becomes part of a statement's text.
                if (token.ToLower(CultureInfo.InvariantCulture) == "delimiter")
                {
                    scanner.NextToken();
                    this.GetEndOfLine(scanner);
                    localDelimiter = this.query!.Substring(scanner.StartIndex, scanner.EndIndex - scanner.StartIndex).Trim();
                    lastEnd = scanner.EndIndex;
                }
                else
                {
                    // When a token is only the start of a longer delimiter, such as $ against $$,
                    // the query text at that position is compared with the whole delimiter, and
                    // the scanner is moved past it.
                    if (localDelimiter.StartsWith(token, StringComparison.OrdinalIgnoreCase) &&
                        scanner.StartIndex + localDelimiter.Length <= query!.Length &&
                        query.Substring(scanner.StartIndex, localDelimiter.Length) == localDelimiter)
                    {
                        token = localDelimiter;
                        scanner.SetIndex(scanner.StartIndex + localDelimiter.Length);
                        scanner.StopIndex = scanner.Position;
                    }

                    // IndexOf finds the delimiter whether the token is the delimiter alone or
                    // merely contains it.
                    int delimiterIndex = token.IndexOf(localDelimiter, StringComparison.OrdinalIgnoreCase);

                    if (delimiterIndex != -1)
                    {
                        // statementEnd is the query offset where the delimiter begins, which keeps
                        // the delimiter out of the statement text.
                        int statementEnd = scanner.EndIndex - token.Length + delimiterIndex;
                        if (scanner.EndIndex == query!.Length - 1)
                        {
                            statementEnd++;
                        }

                        string content = this.query!.Substring(lastEnd, statementEnd - lastEnd);

                        ScriptStatement statement = new ScriptStatement()
                        {
                            text = content.Trim(),
                            line = GetLineNumber(lastEnd, lines),
                            position = lastEnd - lines[GetLineNumber(lastEnd, lines)]
                        };

                        statements.Add(statement);

                        // The next statement begins just after the delimiter.
                        lastEnd = statementEnd + localDelimiter.Length;
                    }
                }

                token = scanner.NextToken();
            }

            // Text after the last delimiter becomes a final statement if it is not blank.
            if (lastEnd < query!.Length - 1)
            {
                string content = query.Substring(lastEnd).Trim();

                if (!string.IsNullOrEmpty(content))
                {
                    ScriptStatement statement = new ScriptStatement()
                    {
                        text = content,
                        line = GetLineNumber(lastEnd, lines),
                        position = lastEnd - lines[GetLineNumber(lastEnd, lines)]
                    };

                    statements.Add(statement);
                }
            }

            return statements;
        }

        /// <summary>
        /// Moves the scanner from its current end to the first whitespace character, or to the last
        /// character of the query. A multi-character delimiter such as $$ is thus read as one word.
        /// </summary>
        private void GetEndOfLine(MySqlScanner scanner)
        {
            if (scanner.EndIndex < this.query!.Length)
            {
                int pos = scanner.EndIndex;
                char c = this.query[pos];

                while (!char.IsWhiteSpace(c) && pos < this.query.Length - 1)
                {
                    c = this.query[++pos];
                }

                scanner.StopIndex = pos;
                scanner.SetIndex(pos);
            }
        }

        /// <summary>
        /// 异步执行
        /// </summary>
        /// <returns>执行条数</returns>
        public Task<int> ExecuteAsync()
        {
            // Runs the synchronous Execute on a task started by Task.Factory.StartNew. ExeUpgrade
            // awaits it, so its loop finishes each script before starting the next.
            return Task.Factory.StartNew(AsyncExecutionWrapper);
        }

        private int AsyncExecutionWrapper()
        {
            return this.Execute();
        }
    }

    public class MySqlScriptEventArgs : EventArgs
    {
        private ScriptStatement statement;

        /// <summary>
        /// Write-only; handlers read the values through StatementText, Line and Position.
        /// </summary>
        public ScriptStatement Statement
        {
            set { this.statement = value; }
        }

        public string? StatementText
        {
            get { return this.statement.text; }
        }

        public int Line
        {
            get { return this.statement.line; }
        }

        public int Position
        {
            get { return this.statement.position; }
        }
    }

    public class MySqlScriptErrorEventArgs : MySqlScriptEventArgs
    {
        private System.Exception exception;

        /// <summary>
        /// Defaults to false, so a handler that leaves it unset stops the script at the failing
        /// statement.
        /// </summary>
        private bool ignore;

        public MySqlScriptErrorEventArgs(System.Exception exception)
        {
            this.exception = exception;
        }

        public System.Exception Exception
        {
            get { return this.exception; }
        }

        public bool Ignore
        {
            get { return this.ignore; }
            set { this.ignore = value; }
        }
    }
    #endregion
}
