/*
 * Gives the business classes a single SQLite access path. Each call opens its own connection,
 * creating the database from App_Data/Schema.sql on first use, then builds a command that quotes
 * T-SQL datediff units and binds the arguments to @p0, @p1 and so on. ExecuteTable,
 * ExecuteNonQuery, ExecuteScalar and Insert run that command and dispose everything afterwards.
 * GetModel and GetList copy result columns into properties of the same name by reflection, and
 * IdList turns comma lists into integer lists for IN clauses. The static constructor registers
 * datediff and getdate so that SQL written for T-SQL can call them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Mono.Data.Sqlite;

namespace EvreTix.Common
{
    /// <summary>
    /// SQLite 数据访问。参数按顺序绑定为 @p0、@p1 ……
    /// 数据目录取环境变量 EVRETIX_DATA，默认为站点的 App_Data；数据库不存在时按 App_Data/Schema.sql 创建。
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// Guards the existence check and the creation step, so two requests in this process cannot
        /// both build the file.
        /// </summary>
        private static readonly object CreateLock = new object();

        /// <summary>
        /// Runs once before first use, so both functions are registered before any connection
        /// opens.
        /// </summary>
        static SqlHelper()
        {
            SqliteFunction.RegisterFunction(typeof(DateDiffFunction));
            SqliteFunction.RegisterFunction(typeof(GetDateFunction));
        }

        /// <summary>
        /// 站点自带的 App_Data 目录
        /// </summary>
        public static string AppDataDir
        {
            // Schema.sql is always read from here, even when DataDir points elsewhere.
            get { return Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data"); }
        }

        /// <summary>
        /// 数据库与设置文件所在目录
        /// </summary>
        public static string DataDir
        {
            get
            {
                // An unset or empty EVRETIX_DATA falls back to App_Data.
                string dir = Environment.GetEnvironmentVariable("EVRETIX_DATA");
                return string.IsNullOrEmpty(dir) ? AppDataDir : dir;
            }
        }

        /// <summary>
        /// The caller owns the returned open connection and must dispose of it.
        /// </summary>
        private static SqliteConnection Open()
        {
            string file = Path.Combine(DataDir, "EvreTix.db");
            lock (CreateLock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(DataDir);
                    string temp = file + ".new";
                    // Clears a leftover from an interrupted build; File.Delete does nothing when
                    // the file is missing.
                    File.Delete(temp);
                    using (SqliteConnection create = new SqliteConnection("Data Source=" + temp))
                    {
                        create.Open();
                        using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(Path.Combine(AppDataDir, "Schema.sql")), create))
                        {
                            // The whole schema script runs as one command against the temporary
                            // file.
                            cmd.ExecuteNonQuery();
                        }
                    }
                    // The move happens after the building connection has closed, so EvreTix.db
                    // only appears once it is complete, and the File.Exists test above stays
                    // reliable.
                    File.Move(temp, file);
                }
            }
            SqliteConnection conn = new SqliteConnection("Data Source=" + file);
            conn.Open();
            return conn;
        }

        private static SqliteCommand Command(SqliteConnection conn, string sql, object[] values)
        {
            //T-SQL 的日期部分是关键字，SQLite 中作为字符串传给 datediff
            sql = Regex.Replace(sql, @"\bdatediff\(\s*(\w+)\s*,", "datediff('$1',", RegexOptions.IgnoreCase);
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                // Dates become "yyyy-MM-dd HH:mm:ss" text, the same form getdate returns, so
                // stored times compare correctly as strings; fractions of a second are dropped.
                object value = values[i] is DateTime ? ((DateTime)values[i]).ToString("yyyy-MM-dd HH:mm:ss") : values[i];
                // A null value binds as SQL NULL.
                cmd.Parameters.Add(new SqliteParameter("@p" + i, value ?? DBNull.Value));
            }
            return cmd;
        }

        public static DataTable ExecuteTable(string sql, params object[] values)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, sql, values))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                // Columns are typed object, so each cell keeps the type the reader returns, and a
                // NULL cell becomes DBNull.
                DataTable dt = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Two result columns with the same name make Add throw, so joins must alias
                    // any duplicate names.
                    dt.Columns.Add(reader.GetName(i), typeof(object));
                }
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    dt.Rows.Add(row);
                }
                return dt;
            }
        }

        public static int ExecuteNonQuery(string sql, params object[] values)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, sql, values))
            {
                // Returns the number of rows changed.
                return cmd.ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string sql, params object[] values)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = Command(conn, sql, values))
            {
                // Returns null when the query yields no row.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 执行插入，返回新行的ID
        /// </summary>
        public static int Insert(string sql, params object[] values)
        {
            // last_insert_rowid belongs to the connection, and each call opens its own, so the
            // value is this insert's rowid even while other requests are inserting.
            return DataConverter.CLng(ExecuteScalar(sql + "; SELECT last_insert_rowid();", values));
        }

        /// <summary>
        /// 按列名填充模型的同名属性；没有记录时返回空模型
        /// </summary>
        public static T GetModel<T>(string sql, params object[] values) where T : new()
        {
            // Only the first row is used; callers detect "not found" through default values, such
            // as an ID of 0.
            IList<T> list = GetList<T>(sql, values);
            return list.Count > 0 ? list[0] : new T();
        }

        public static IList<T> GetList<T>(string sql, params object[] values) where T : new()
        {
            DataTable dt = ExecuteTable(sql, values);
            List<T> list = new List<T>();
            foreach (DataRow dr in dt.Rows)
            {
                T model = new T();
                foreach (System.Reflection.PropertyInfo p in typeof(T).GetProperties())
                {
                    // A property whose column is missing or NULL keeps its default value; column
                    // lookup ignores case.
                    if (p.CanWrite && dt.Columns.Contains(p.Name) && dr[p.Name] != DBNull.Value)
                    {
                        Type type = p.PropertyType;
                        object value = dr[p.Name];
                        // SQLite integers arrive as long, so 1 becomes "1" and then true.
                        if (type == typeof(bool))
                        {
                            value = DataConverter.CBool(value.ToString());
                        }
                        else if (type == typeof(DateTime))
                        {
                            // Text is parsed with invariant culture, matching the format bound in
                            // Command.
                            value = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // Handles conversions such as long to int; a nullable or enum property
                            // type makes ChangeType throw.
                            value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                        }
                        p.SetValue(model, value, null);
                    }
                }
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 把逗号分隔的ID串转为只含整数的串，用于 IN (...)
        /// </summary>
        public static string IdList(string ids)
        {
            // For example, " 5,7,,abc,8.9" gives "5,7,0,8": blanks are skipped, non-numbers become
            // 0 and decimals are truncated.
            List<string> list = new List<string>();
            foreach (string id in (ids ?? "").Split(','))
            {
                if (id.Trim() != "")
                {
                    list.Add(DataConverter.CLng(id).ToString());
                }
            }
            // An empty result gives "0", so IN (0) stays valid SQL.
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }
    }

    /// <summary>
    /// T-SQL 的 datediff(day, start, end)：相隔的日界数
    /// </summary>
    [SqliteFunction(Name = "datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
    public class DateDiffFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            // A NULL date yields NULL, as in T-SQL.
            if (args[1] == null || args[1] == DBNull.Value || args[2] == null || args[2] == DBNull.Value)
            {
                return null;
            }
            DateTime start = Convert.ToDateTime(args[1], CultureInfo.InvariantCulture);
            DateTime end = Convert.ToDateTime(args[2], CultureInfo.InvariantCulture);
            // Counts calendar-day boundaries: 23:00 to 01:00 the next day gives 1, two hours
            // within one day gives 0, and an end before the start gives a negative count.
            return (long)(end.Date - start.Date).TotalDays;
        }
    }

    /// <summary>
    /// T-SQL 的 getdate()：本地当前时间
    /// </summary>
    [SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
    public class GetDateFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            // Uses the same text format as bound DateTime parameters, so the result compares
            // directly with stored times.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
