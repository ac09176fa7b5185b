// Stand-in for Mono.Data.SqliteClient, the SQLite client Unity projects bundled. It hands the
// work to Microsoft.Data.Sqlite and keeps what the project relies on: a command reads all its
// rows when it runs, so a closed reader still reads; the getters convert the stored value
// (GetString of an integer gives its text); GetFieldType is the type of the value in the current
// row; connections are not pooled; a failure carries SQLite's own message.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace Mono.Data.SqliteClient
{
    public class SqliteConnection
    {
        readonly Microsoft.Data.Sqlite.SqliteConnection connection;

        /// <param name="connectionString">URI=file:PATH</param>
        public SqliteConnection(string connectionString)
        {
            string path = connectionString.Substring(connectionString.IndexOf("file:", StringComparison.Ordinal) + 5);
            connection = new Microsoft.Data.Sqlite.SqliteConnection(
                new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        }

        public void Open() { connection.Open(); }

        public void Close() { connection.Close(); }

        public DbCommand CreateCommand() { return new SqliteCommand { Connection = connection }; }
    }

    public class SqliteCommand : Microsoft.Data.Sqlite.SqliteCommand
    {
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Disposing the inner reader here, before the caller reads any row, means a command
            // run with CommandBehavior.CloseConnection closes its connection as soon as it
            // executes in this stub, where ADO.NET closes it only when the returned reader is
            // closed.
            using (DbDataReader reader = base.ExecuteReader(behavior)) return new SqliteDataReader(reader);
        }
    }

    public class SqliteDataReader : DbDataReader
    {
        readonly string[] names;
        readonly List<object[]> rows = new List<object[]>();
        int current = -1;
        bool closed;

        internal SqliteDataReader(DbDataReader reader)
        {
            names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
            RecordsAffected = reader.RecordsAffected;
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
        }

        object Value(int ordinal) { return rows[current][ordinal]; }

        public override bool Read() { return ++current < rows.Count; }
        public override void Close() { closed = true; }
        public override bool IsClosed { get { return closed; } }
        public override bool NextResult() { return false; }
        public override int FieldCount { get { return names.Length; } }
        public override bool HasRows { get { return rows.Count > 0; } }
        public override int RecordsAffected { get; }
        public override int Depth { get { return 0; } }
        public override string GetName(int ordinal) { return names[ordinal]; }
        public override int GetOrdinal(string name) { return Array.IndexOf(names, name); }
        public override object this[int ordinal] { get { return Value(ordinal); } }
        public override object this[string name] { get { return Value(GetOrdinal(name)); } }
        public override object GetValue(int ordinal) { return Value(ordinal); }
        public override bool IsDBNull(int ordinal) { return Value(ordinal) is DBNull; }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(rows[current], values, count);
            return count;
        }

        public override Type GetFieldType(int ordinal)
        {
            object value = Value(ordinal);
            return value is DBNull ? typeof(string) : value.GetType();
        }

        public override string GetDataTypeName(int ordinal) { return GetFieldType(ordinal).Name; }

        T Convert<T>(int ordinal)
        {
            object value = Value(ordinal);
            if (value is DBNull) throw new InvalidCastException("The value of column " + names[ordinal] + " is NULL.");
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public override string GetString(int ordinal) { return Convert<string>(ordinal); }
        public override short GetInt16(int ordinal) { return Convert<short>(ordinal); }
        public override int GetInt32(int ordinal) { return Convert<int>(ordinal); }
        public override long GetInt64(int ordinal) { return Convert<long>(ordinal); }
        public override float GetFloat(int ordinal) { return Convert<float>(ordinal); }
        public override double GetDouble(int ordinal) { return Convert<double>(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Convert<decimal>(ordinal); }
        public override bool GetBoolean(int ordinal) { return Convert<bool>(ordinal); }
        public override byte GetByte(int ordinal) { return Convert<byte>(ordinal); }
        public override char GetChar(int ordinal) { return Convert<char>(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return Convert<DateTime>(ordinal); }
        public override Guid GetGuid(int ordinal) { return Guid.Parse(GetString(ordinal)); }
        public override IEnumerator GetEnumerator() { return rows.GetEnumerator(); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            throw new NotSupportedException();
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            throw new NotSupportedException();
        }
    }
}
