/*
 * Wraps one SQLite connection that stays open for the object's life. Every query goes through
 * CreateCommand, which binds the i-th argument as @pi, so callers write @p0, @p1 and so on in
 * argument order. The subclasses run shipped SQL, read by ReadShipped, through these same helpers.
 */
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// One open SQLite connection; values are passed as the parameters @p0, @p1, ...
    /// </summary>
    public class DBHelper
    {
        /// <summary>
        /// Opened in the constructor and shared by every command; with ":memory:" the database
        /// lives only as long as this connection.
        /// </summary>
        protected SqliteConnection Connection;

        public DBHelper(string dataSource)
        {
            Connection = new SqliteConnection("Data Source=" + dataSource);
            Connection.Open();
        }

        /// <summary>The text of a file shipped inside this assembly (schema, configuration, style sheet).</summary>
        public static string ReadShipped(string name)
        {
            // The resource is looked up by exactly the name given, with no prefix added.
            using (var reader = new StreamReader(typeof(DBHelper).Assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }

        private SqliteCommand CreateCommand(string sql, object[] args)
        {
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                // A null argument is bound as DBNull.Value, so SQL sees NULL; for example, args
                // {"a", null} give @p0='a' and @p1=NULL.
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return cmd;
        }

        public DataView ExecuteDataView(string sql, params object[] args)
        {
            var table = new DataTable();
            using (var adapter = new SqliteDataAdapter(CreateCommand(sql, args)))
            {
                adapter.Fill(table);
            }
            // The returned view keeps the filled table alive, and callers index it as
            // view[row][column].
            return table.DefaultView;
        }

        public int ExecuteNonQuery(string sql, params object[] args)
        {
            using (var cmd = CreateCommand(sql, args))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public int ExecuteToInt(string sql, params object[] args)
        {
            using (var cmd = CreateCommand(sql, args))
            {
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
    }
}
