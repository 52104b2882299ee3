// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0): Mono's System.Data.OleDb throws
// NotImplementedException on every member. These are the ADO.NET types that the project names;
// the work is handed on to the engines in JetEngines.cs (SQLite for the .MDB, NPOI for .xls,
// delimited text files).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbFactory : DbProviderFactory
    {
        public static readonly OleDbFactory Instance = new OleDbFactory();

        public override DbConnection CreateConnection() { return new OleDbConnection(); }
        public override DbCommand CreateCommand() { return new OleDbCommand(); }
        public override DbParameter CreateParameter() { return new OleDbParameter(); }
    }

    public sealed class OleDbException : DbException
    {
        // E_FAIL, the code Jet gives for a file, sheet or statement it cannot use
        internal const int E_FAIL = unchecked((int)0x80004005);

        internal OleDbException(string message) : base(message, E_FAIL) { }
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }

        /// <summary>
        /// Unlike System.Data.OleDb, where setting Value also infers DbType, here DbType keeps only
        /// what is assigned, and ResetDbType does nothing.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> items = new List<DbParameter>();

        internal List<DbParameter> Items { get { return items; } }
        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((DbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { items.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { items.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = value; }
    }

    public sealed class OleDbConnection : DbConnection
    {
        private JetEngine engine;

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        internal JetEngine Engine { get { return engine; } }
        public override string ConnectionString { get; set; }
        /// <summary>
        /// System.Data.OleDb reports the Data Source of the connection string here; this stub
        /// always returns an empty string, and ServerVersion is a fixed value.
        /// </summary>
        public override string Database { get { return ""; } }
        public override string DataSource { get { return ""; } }
        public override string ServerVersion { get { return "04.00.0000"; } }
        public override ConnectionState State { get { return engine == null ? ConnectionState.Closed : ConnectionState.Open; } }

        /// <summary>
        /// System.Data.OleDb throws InvalidOperationException when Open is called on an open
        /// connection; this stub ignores the second call and keeps the same engine.
        /// </summary>
        public override void Open()
        {
            if (engine == null) engine = JetEngine.Open(ConnectionString);
        }

        public override void Close()
        {
            if (engine != null) engine.Dispose();
            engine = null;
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand { Connection = this }; }

        /// <summary>
        /// System.Data.OleDb passes the requested isolation level to the provider; this stub
        /// ignores it, and its transaction always reports ReadCommitted.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            engine.Begin();
            return new OleDbTransaction(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection connection;

        internal OleDbTransaction(OleDbConnection connection) { this.connection = connection; }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        public override void Commit() { connection.Engine.Commit(); }
        public override void Rollback() { connection.Engine.Rollback(); }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// CommandType is stored but ignored here; System.Data.OleDb treats StoredProcedure and
        /// TableDirect commands differently, while this stub always runs CommandText as SQL text.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        private JetEngine Engine { get { return ((OleDbConnection)DbConnection).Engine; } }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
        public override int ExecuteNonQuery() { return Engine.Execute(CommandText, parameters.Items); }

        public override object ExecuteScalar()
        {
            DataTable table = Engine.Query(CommandText, parameters.Items);
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // System.Data.OleDb streams rows from the provider; this stub runs the whole query
            // first and reads from an in-memory table.
            DataTable table = Engine.Query(CommandText, parameters.Items);
            return new OleDbDataReader(table, behavior == CommandBehavior.CloseConnection ? DbConnection : null);
        }
    }

    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly DataTableReader rows;
        private readonly DbConnection closeWith;

        internal OleDbDataReader(DataTable table, DbConnection closeWith)
        {
            rows = table.CreateDataReader();
            this.closeWith = closeWith;
        }

        public override object this[int ordinal] { get { return rows[ordinal]; } }
        public override object this[string name] { get { return rows[name]; } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return rows.FieldCount; } }
        public override bool HasRows { get { return rows.HasRows; } }
        public override bool IsClosed { get { return rows.IsClosed; } }
        public override int RecordsAffected { get { return -1; } }
        public override bool Read() { return rows.Read(); }
        public override bool NextResult() { return false; }
        public override DataTable GetSchemaTable() { return rows.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return rows.GetEnumerator(); }

        public override void Close()
        {
            rows.Close();
            if (closeWith != null) closeWith.Close();
        }

        public override bool GetBoolean(int ordinal) { return rows.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return rows.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return rows.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return rows.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return rows.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return rows.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return rows.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return rows.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return rows.GetDouble(ordinal); }
        public override Type GetFieldType(int ordinal) { return rows.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return rows.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return rows.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return rows.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return rows.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return rows.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return rows.GetName(ordinal); }
        public override int GetOrdinal(string name) { return rows.GetOrdinal(name); }
        public override string GetString(int ordinal) { return rows.GetString(ordinal); }
        public override object GetValue(int ordinal) { return rows.GetValue(ordinal); }
        public override int GetValues(object[] values) { return rows.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return rows.IsDBNull(ordinal); }
    }

    /// <summary>
    /// Unlike System.Data.OleDb's adapter, a DbDataAdapter with commands and Update, this stub only
    /// fills a table from one query, opening and closing its own connection each time.
    /// </summary>
    public sealed class OleDbDataAdapter : IDisposable
    {
        private readonly string selectCommandText;
        private readonly string connectionString;

        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
        {
            this.selectCommandText = selectCommandText;
            connectionString = selectConnectionString;
        }

        public int Fill(DataTable dataTable)
        {
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                connection.Open();
                DataTable rows = connection.Engine.Query(selectCommandText, new List<DbParameter>());
                dataTable.Load(rows.CreateDataReader());
                return rows.Rows.Count;
            }
        }

        public void Dispose() { }
    }
}
