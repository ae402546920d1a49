using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace Data.Provider
{
    /// <summary>
    /// One open SQLite database file: creates the tables of the row classes and reads and writes
    /// rows. Every value goes into the SQL as a parameter (@p0, @p1, ... in the order given).
    /// </summary>
    internal class SqliteProvider : IDisposable
    {
        private readonly SqliteConnection _connection;

        public SqliteProvider(string path)
        {
            Path = path;
            // Without pooling, closing releases the file, so it can be deleted or reopened.
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = path,
                Mode = SqliteOpenMode.ReadWriteCreate,
                Pooling = false
            };
            _connection = new SqliteConnection(builder.ToString());
            _connection.Open();
        }

        public string Path { get; private set; }

        public void CreateTable(TableMapping table)
        {
            var columns = table.Columns.Select(c => string.Format("{0} {1}{2}", c.Name, c.SqlType,
                c.IsPrimaryKey ? (c.IsAutoincrement ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY") : string.Empty));
            Execute(string.Format("CREATE TABLE IF NOT EXISTS {0} ({1})", table.Name, string.Join(", ", columns)));
        }

        /// <summary>
        /// Fills entry from its stored row; false when there is none.
        /// </summary>
        public bool Read(TableMapping table, DataEntry entry)
        {
            var rows = Query(string.Format("SELECT {0} FROM {1} WHERE {2} = @p0",
                string.Join(", ", table.Columns.Select(c => c.Name)), table.Name, table.PrimaryKey.Name), entry.Id);
            if (rows.Count == 0)
                return false;

            for (int i = 0; i < table.Columns.Count; i++)
            {
                if (!table.Columns[i].IsPrimaryKey)
                    table.Columns[i].Write(entry, rows[0][i]);
            }

            return true;
        }

        public void InsertOrUpdate(TableMapping table, DataEntry entry)
        {
            var names = table.Columns.Select(c => c.Name).ToList();
            var updates = table.Columns.Where(c => !c.IsPrimaryKey).Select(c => string.Format("{0} = excluded.{0}", c.Name));
            Execute(string.Format("INSERT INTO {0} ({1}) VALUES ({2}) ON CONFLICT({3}) DO UPDATE SET {4}",
                    table.Name, string.Join(", ", names), string.Join(", ", names.Select((n, i) => "@p" + i)),
                    table.PrimaryKey.Name, string.Join(", ", updates)),
                table.Columns.Select(c => c.Read(entry)).ToArray());
        }

        /// <summary>
        /// Writes entry over its stored row; a row that was never stored is left unwritten.
        /// </summary>
        public void Update(TableMapping table, DataEntry entry)
        {
            var columns = table.Columns.Where(c => !c.IsPrimaryKey).ToList();
            var values = columns.Select(c => c.Read(entry)).ToList();
            values.Add(entry.Id);
            Execute(string.Format("UPDATE {0} SET {1} WHERE {2} = @p{3}", table.Name,
                    string.Join(", ", columns.Select((c, i) => string.Format("{0} = @p{1}", c.Name, i))),
                    table.PrimaryKey.Name, columns.Count),
                values.ToArray());
        }

        public void Delete(TableMapping table, int id)
        {
            Execute(string.Format("DELETE FROM {0} WHERE {1} = @p0", table.Name, table.PrimaryKey.Name), id);
        }

        public int MaxId(TableMapping table)
        {
            var max = Scalar(string.Format("SELECT MAX({0}) FROM {1}", table.PrimaryKey.Name, table.Name));
            return max == null || max is DBNull ? 0 : Convert.ToInt32(max);
        }

        public int Execute(string sql, params object[] values)
        {
            using (var command = CreateCommand(sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var command = CreateCommand(sql, values))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Every row of the result, each as its column values (DBNull for NULL).
        /// </summary>
        public List<object[]> Query(string sql, params object[] values)
        {
            var rows = new List<object[]>();
            using (var command = CreateCommand(sql, values))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>
        /// The first column of every row, read as row ids.
        /// </summary>
        public List<int> QueryIds(string sql, params object[] values)
        {
            return Query(sql, values).Select(row => Convert.ToInt32(row[0])).ToList();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private SqliteCommand CreateCommand(string sql, object[] values)
        {
            var command = _connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, ColumnMapping.ToDbValue(values[i]));
            }

            return command;
        }
    }
}
