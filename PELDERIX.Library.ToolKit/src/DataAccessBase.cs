/*
 * Runs SQL through ADO.NET provider factories. It uses either one provider and connection string
 * fixed at construction, in which case connection names are ignored, or a named connection string
 * looked up in the configuration file on each call. Query methods open a fresh connection per call
 * and report failures through ErrorMsg rather than throwing, except RunSQL(sql), which throws.
 * Transaction holds one connection and transaction across calls until a committing call, and uses
 * ErrorMsg as its failure flag, which the other query methods also reset to empty.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace PELDERIX.Library.DataAccess
{
    /// <summary>
    /// 資料存取：連線取自設定檔的 connectionStrings（依名稱），或由建構時指定的 Provider 與連線字串。
    /// </summary>
    public class DataAccessBase
    {
        /// <summary>
        /// Null when the parameterless constructor is used; OpenConnection uses that to choose the
        /// configuration lookup.
        /// </summary>
        private readonly DbProviderFactory _factory;
        private readonly string _connectionString;
        private string _errorMsg = "";

        //交易中的連線(一個工作單元)
        private bool _inUnit;
        /// <summary>
        /// Both are null between units and after a failure or commit; CloseUnit resets them
        /// together.
        /// </summary>
        private DbConnection _unitConnection;
        private DbTransaction _unitTransaction;

        /// <summary>
        /// 使用設定檔的連線，每次呼叫的連線名稱決定連線("" 即 default)
        /// </summary>
        public DataAccessBase()
        {
        }

        /// <summary>
        /// 所有呼叫都使用指定的 Provider 與連線字串
        /// </summary>
        public DataAccessBase(string providerName, string connectionString)
        {
            _factory = GetFactory(providerName);
            _connectionString = connectionString;
        }

        /// <summary>
        /// 最後一個工作單元的錯誤訊息，成功時為 ""
        /// </summary>
        public string ErrorMsg
        {
            get { return _errorMsg; }
        }

        /// <summary>
        /// 設定檔 system.data/DbProviderFactories 中的 Provider 優先於系統內建的同名 Provider
        /// </summary>
        private static DbProviderFactory GetFactory(string providerName)
        {
            // The as-cast gives null unless the system.data section is read as a DataSet; in that
            // case only DbProviderFactories.GetFactory by name is tried, and it throws for an
            // unknown name.
            DataSet config = ConfigurationManager.GetSection("system.data") as DataSet;
            if (config != null && config.Tables.Contains("DbProviderFactories"))
            {
                foreach (DataRow row in config.Tables["DbProviderFactories"].Rows)
                {
                    if (row["InvariantName"].ToString() == providerName)
                        return DbProviderFactories.GetFactory(row);
                }
            }
            return DbProviderFactories.GetFactory(providerName);
        }

        private DbConnection OpenConnection(string connName)
        {
            DbConnection conn;
            if (_factory != null)
            {
                conn = _factory.CreateConnection();
                conn.ConnectionString = _connectionString;
            }
            else
            {
                // A null or empty name maps to "default", but the error message below then shows
                // the empty name.
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[string.IsNullOrEmpty(connName) ? "default" : connName];
                if (setting == null)
                    throw new ConfigurationErrorsException("設定檔中找不到連線 " + connName);
                conn = GetFactory(setting.ProviderName).CreateConnection();
                conn.ConnectionString = setting.ConnectionString;
            }
            conn.Open();
            return conn;
        }

        private static DbCommand CreateCommand(DbConnection conn, DbTransaction tran, string sql, DbParameter[] parameters)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.Transaction = tran;
            if (parameters != null)
                cmd.Parameters.AddRange(parameters);
            return cmd;
        }

        private DataTable Fill(string sql, string tableName, DbParameter[] parameters, string connName)
        {
            DataTable dt = new DataTable(tableName);
            _errorMsg = "";
            try
            {
                using (DbConnection conn = OpenConnection(connName))
                using (DbDataReader reader = CreateCommand(conn, null, sql, parameters).ExecuteReader())
                {
                    dt.Load(reader);
                }
            }
            catch (Exception ex)
            {
                // Failures are not rethrown: the caller gets an empty table, or the rows loaded
                // before the error, and must check ErrorMsg.
                _errorMsg = ex.Message;
            }
            return dt;
        }

        /// <summary>
        /// 查詢，回傳名為 tableName 的 DataTable
        /// </summary>
        public DataTable RunSQL(string sql, string tableName, string connName)
        {
            return Fill(sql, tableName, null, connName);
        }

        /// <summary>
        /// 查詢(含參數，default 連線)，回傳名為 tableName 的 DataTable
        /// </summary>
        public DataTable RunSQL(string sql, string tableName, DbParameter[] parameters)
        {
            // Always asks for the "default" connection; with a constructor-given provider, that
            // name is ignored anyway.
            return Fill(sql, tableName, parameters, "default");
        }

        /// <summary>
        /// 查詢第一筆第一欄的值，無資料時為 null
        /// </summary>
        public void RunSQL(string sql, string connName, DbParameter[] parameters, out object value)
        {
            value = null;
            _errorMsg = "";
            try
            {
                using (DbConnection conn = OpenConnection(connName))
                {
                    // ExecuteScalar gives null when there are no rows, and DBNull.Value when the
                    // first value is a database null, so callers should check for both.
                    value = CreateCommand(conn, null, sql, parameters).ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                _errorMsg = ex.Message;
            }
        }

        /// <summary>
        /// 查詢第一筆第一欄的值，無資料時為 null
        /// </summary>
        public void RunSQL(string sql, string connName, out object value)
        {
            RunSQL(sql, connName, null, out value);
        }

        /// <summary>
        /// 查詢，回傳開啟中的 DataReader(關閉時一併關閉連線)，錯誤時為 null
        /// </summary>
        public object RunSQL(string sql, string connName)
        {
            _errorMsg = "";
            DbConnection conn = null;
            try
            {
                conn = OpenConnection(connName);
                // CloseConnection ties the connection's lifetime to the reader, so the caller must
                // close or dispose the returned object. It is typed object and needs a cast to
                // DbDataReader.
                return CreateCommand(conn, null, sql, null).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                if (conn != null) conn.Close();
                _errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 在 default 連線執行指令，失敗時拋出例外
        /// </summary>
        public void RunSQL(string sql)
        {
            // Leaves ErrorMsg untouched: a failure throws, and a success keeps whatever message
            // was already there.
            using (DbConnection conn = OpenConnection("default"))
            {
                CreateCommand(conn, null, sql, null).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 交易：指令依序排入同一交易，直到 commit 為 true 的呼叫才確認(此時 sql 可為 null)。
        /// 工作單元開始時清除 ErrorMsg；失敗時回復整個單元、保留訊息，並略過該單元其餘指令直到確認呼叫。
        /// </summary>
        public void Transaction(string sql, DbParameter[] parameters, bool commit, string connName)
        {
            // Example: Transaction("A",p,false,"x"), then Transaction("B",p,false,"x"), then
            // Transaction(null,null,true,"x") runs A and B in one transaction on connection x and
            // commits on the third call. If B fails, A is rolled back and the third call only
            // closes the unit.
            if (!_inUnit)
            {
                _inUnit = true;
                _errorMsg = "";
            }

            if (sql != null && _errorMsg == "")
            {
                try
                {
                    // Only the statement that opens the unit reads connName; later calls' names
                    // are ignored until the commit.
                    if (_unitConnection == null)
                    {
                        _unitConnection = OpenConnection(connName);
                        _unitTransaction = _unitConnection.BeginTransaction();
                    }
                    CreateCommand(_unitConnection, _unitTransaction, sql, parameters).ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    _errorMsg = ex.Message;
                    // After the rollback, CloseUnit leaves both fields null, so the committing
                    // call finds no transaction and commits nothing.
                    if (_unitTransaction != null) _unitTransaction.Rollback();
                    CloseUnit();
                }
            }

            if (commit)
            {
                try
                {
                    // A commit with no statement run, or after a failure, has no transaction and
                    // only closes the unit.
                    if (_unitTransaction != null) _unitTransaction.Commit();
                }
                catch (Exception ex)
                {
                    // A failed commit is recorded in ErrorMsg, and the connection is still closed
                    // below.
                    _errorMsg = ex.Message;
                }
                CloseUnit();
                // Clearing the flag makes the next call start a new unit and clear ErrorMsg again.
                _inUnit = false;
            }
        }

        private void CloseUnit()
        {
            if (_unitConnection != null) _unitConnection.Close();
            _unitConnection = null;
            _unitTransaction = null;
        }
    }
}
