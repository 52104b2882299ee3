// Stand-in for the Jet OLE DB provider (Microsoft.Jet.OLEDB.4.0): what Jet does with each kind
// of Data Source. An .MDB is a SQLite file reached through Mono.Data.Sqlite, an "Excel 8.0"
// source is an .xls read and written through NPOI, a "text" source is a folder of delimited files.
// Parameters bind by position, as OLE DB binds them: the n-th @name in the SQL takes the n-th one.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace System.Data.OleDb
{
    internal abstract class JetEngine : IDisposable
    {
        public static JetEngine Open(string connectionString)
        {
            DbConnectionStringBuilder settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string source = settings.ContainsKey("Data Source") ? settings["Data Source"].ToString() : "";
            source = source.Replace('\\', '/');
            if (source.Length > 1) source = source.TrimEnd('/');
            // a relative source is taken from the program's folder, where Application.StartupPath points
            source = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Environment.GetCommandLineArgs()[0])), source);
            string extended = settings.ContainsKey("Extended Properties") ? settings["Extended Properties"].ToString() : "";
            DbConnectionStringBuilder options = new DbConnectionStringBuilder { ConnectionString = extended.Replace("Excel 8.0", "Excel=8.0").Replace("text;", "text=;") };

            if (extended.IndexOf("Excel 8.0", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (!File.Exists(source)) throw new OleDbException("找不到檔案 '" + source + "'。");
                return new ExcelEngine(source, Option(options, "HDR", "YES") == "YES", Option(options, "IMEX", "") == "1");
            }
            if (extended.StartsWith("text", StringComparison.OrdinalIgnoreCase))
            {
                if (!Directory.Exists(source)) throw new OleDbException("'" + source + "' 不是有效的路徑。");
                return new TextEngine(source, Option(options, "HDR", "YES") == "YES");
            }
            if (!File.Exists(source)) throw new OleDbException("找不到檔案 '" + source + "'。");
            return new SqliteEngine(source);
        }

        private static string Option(DbConnectionStringBuilder options, string name, string fallback)
        {
            return options.ContainsKey(name) ? options[name].ToString().Trim().ToUpperInvariant() : fallback;
        }

        public abstract DataTable Query(string sql, IList<DbParameter> parameters);
        public abstract int Execute(string sql, IList<DbParameter> parameters);
        public virtual void Begin() { }
        public virtual void Commit() { }
        public virtual void Rollback() { }
        public virtual void Dispose() { }

        /// <summary>Splits SQL into code (even indexes) and string literals (odd indexes).</summary>
        protected static string[] Segments(string sql)
        {
            return Regex.Split(sql, "('(?:[^']|'')*')");
        }

        /// <summary>Value of a literal or of the next positional parameter.</summary>
        protected static object ValueOf(string token, IList<DbParameter> parameters, ref int next)
        {
            token = token.Trim();
            if (token.StartsWith("@")) return parameters[next++].Value;
            if (token.StartsWith("'")) return token.Substring(1, token.Length - 2).Replace("''", "'");
            if (token.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            return double.Parse(token, Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Splits a list on commas outside string literals.</summary>
        protected static List<string> SplitList(string list)
        {
            List<string> items = new List<string>();
            foreach (Match m in Regex.Matches(list, "(?:'(?:[^']|'')*'|[^,])+"))
                items.Add(m.Value.Trim());
            return items;
        }
    }

    internal sealed class SqliteEngine : JetEngine
    {
        private readonly DbConnection connection;
        private DbTransaction transaction;

        public SqliteEngine(string file)
        {
            connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection();
            connection.ConnectionString = "Data Source=" + file + ";Version=3";
            connection.Open();
        }

        /// <summary>
        /// Jet SQL as SQLite reads it: positional @names, '+' joins text, DROP INDEX names no
        /// table, and a reserved word after a dot is bracketed.
        /// </summary>
        private DbCommand Command(string sql, IList<DbParameter> parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            string[] parts = Segments(sql);
            int n = 0;
            for (int i = 0; i < parts.Length; i += 2)
            {
                string code = Regex.Replace(parts[i], @"@\w+", m => "@p" + n++);
                code = code.Replace("+", "||");
                code = Regex.Replace(code, @"DROP\s+INDEX\s+(\w+)\s+ON\s+\[?\w+\]?", "DROP INDEX $1", RegexOptions.IgnoreCase);
                parts[i] = Regex.Replace(code, @"\.(CASE)\b", ".[$1]", RegexOptions.IgnoreCase);
            }
            command.CommandText = string.Concat(parts);
            for (int i = 0; i < n; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                object value = parameters[i].Value;
                parameter.Value = value is bool ? ((bool)value ? 1 : 0) : value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        public override int Execute(string sql, IList<DbParameter> parameters)
        {
            using (DbCommand command = Command(sql, parameters)) return command.ExecuteNonQuery();
        }

        public override DataTable Query(string sql, IList<DbParameter> parameters)
        {
            List<object[]> rows = new List<object[]>();
            DataTable table = new DataTable();
            using (DbCommand command = Command(sql, parameters))
            using (DbDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i));
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }
            }
            return Typed(table, rows);
        }

        /// <summary>
        /// A column takes the type of its first value; a column whose values differ in type, or
        /// that has none, stays text.
        /// </summary>
        private static DataTable Typed(DataTable table, List<object[]> rows)
        {
            // Jet types each column from the table's definition, even when the result has no rows;
            // this stub infers the type from the returned values instead, so an all-null column
            // comes back as text.
            for (int c = 0; c < table.Columns.Count; c++)
            {
                Type type = null;
                foreach (object[] row in rows)
                {
                    if (row[c] == DBNull.Value) continue;
                    if (type == null) type = row[c].GetType();
                    else if (type != row[c].GetType()) { type = typeof(string); break; }
                }
                if (type != null && type != typeof(byte[])) table.Columns[c].DataType = type;
            }
            foreach (object[] row in rows)
            {
                for (int c = 0; c < row.Length; c++)
                    if (row[c] != DBNull.Value && table.Columns[c].DataType == typeof(string)) row[c] = Convert.ToString(row[c]);
                table.Rows.Add(row);
            }
            return table;
        }

        public override void Begin() { transaction = connection.BeginTransaction(); }
        public override void Commit() { transaction.Commit(); transaction = null; }
        public override void Rollback() { transaction.Rollback(); transaction = null; }
        public override void Dispose() { connection.Dispose(); }
    }

    internal sealed class ExcelEngine : JetEngine
    {
        private readonly string file;
        private readonly bool header;
        private readonly bool textOnly;
        private IWorkbook workbook;
        private bool inTransaction;

        public ExcelEngine(string file, bool header, bool textOnly)
        {
            this.file = file;
            this.header = header;
            this.textOnly = textOnly;
            Load();
        }

        private void Load()
        {
            using (FileStream stream = File.OpenRead(file)) workbook = new HSSFWorkbook(stream);
        }

        private void Save()
        {
            using (FileStream stream = new FileStream(file, FileMode.Create)) workbook.Write(stream);
        }

        /// <summary>The sheet and cell range that [Sheet$] or [Sheet$B2:F2] names.</summary>
        private ISheet Range(string name, out CellRangeAddress range)
        {
            name = name.Trim().Trim('[', ']', '`');
            int dollar = name.IndexOf('$');
            ISheet sheet = workbook.GetSheet(dollar < 0 ? name : name.Substring(0, dollar));
            if (sheet == null) throw new OleDbException("Microsoft Jet 資料庫引擎找不到物件 '" + name + "'。");
            if (dollar >= 0 && dollar < name.Length - 1)
            {
                range = CellRangeAddress.ValueOf(name.Substring(dollar + 1));
                return sheet;
            }
            int lastColumn = 0;
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                if (sheet.GetRow(r) != null) lastColumn = Math.Max(lastColumn, sheet.GetRow(r).LastCellNum - 1);
            range = new CellRangeAddress(0, sheet.LastRowNum, 0, lastColumn);
            return sheet;
        }

        private static ICell Cell(ISheet sheet, int r, int c)
        {
            IRow row = sheet.GetRow(r);
            return row == null ? null : row.GetCell(c);
        }

        private List<string> Names(ISheet sheet, CellRangeAddress range)
        {
            List<string> names = new List<string>();
            DataFormatter formatter = new DataFormatter();
            for (int c = range.FirstColumn; c <= range.LastColumn; c++)
            {
                string name = header ? formatter.FormatCellValue(Cell(sheet, range.FirstRow, c)).Trim() : "";
                if (name == "" || names.Contains(name)) name = "F" + (c - range.FirstColumn + 1);
                names.Add(name);
            }
            return names;
        }

        public override DataTable Query(string sql, IList<DbParameter> parameters)
        {
            // Jet's Excel driver accepts full SELECT statements with column lists, WHERE and ORDER
            // BY; this stub accepts only SELECT * FROM a sheet or range and throws on anything
            // else.
            Match select = Regex.Match(sql, @"^\s*SELECT\s+\*\s+FROM\s+(.+?)\s*$", RegexOptions.IgnoreCase);
            if (!select.Success) throw new OleDbException("不支援的查詢：" + sql);
            CellRangeAddress range;
            ISheet sheet = Range(select.Groups[1].Value, out range);
            DataTable table = new DataTable();
            foreach (string name in Names(sheet, range)) table.Columns.Add(name);
            int firstRow = header ? range.FirstRow + 1 : range.FirstRow;
            DataFormatter formatter = new DataFormatter();
            // Jet guesses a column's type from the majority of its first rows, eight by default;
            // this stub scans every row and makes a column double only when all its non-blank
            // cells are numeric, and with IMEX=1 it leaves every column as text.
            for (int c = range.FirstColumn; c <= range.LastColumn; c++)
            {
                bool numeric = !textOnly;
                bool any = false;
                for (int r = firstRow; r <= range.LastRow; r++)
                {
                    ICell cell = Cell(sheet, r, c);
                    if (cell == null || cell.CellType == CellType.Blank) continue;
                    any = true;
                    numeric &= cell.CellType == CellType.Numeric;
                }
                if (numeric && any) table.Columns[c - range.FirstColumn].DataType = typeof(double);
            }
            for (int r = firstRow; r <= range.LastRow; r++)
            {
                DataRow row = table.NewRow();
                for (int c = range.FirstColumn; c <= range.LastColumn; c++)
                {
                    ICell cell = Cell(sheet, r, c);
                    DataColumn column = table.Columns[c - range.FirstColumn];
                    string text = formatter.FormatCellValue(cell);
                    if (text == "") continue;
                    row[column] = column.DataType == typeof(double) ? (object)cell.NumericCellValue : text;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        public override int Execute(string sql, IList<DbParameter> parameters)
        {
            int next = 0;
            int count = 0;
            // Jet's Excel driver supports UPDATE with a WHERE clause; this stub parses only
            // comma-separated assignments after SET and writes each one to every data row of the
            // range.
            Match update = Regex.Match(sql, @"^\s*UPDATE\s+(\[[^\]]+\]|\S+)\s+SET\s+(.+?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Match insert = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+(\[[^\]]+\]|\S+)\s+VALUES\s*\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            CellRangeAddress range;
            if (update.Success)
            {
                ISheet sheet = Range(update.Groups[1].Value, out range);
                List<string> names = Names(sheet, range);
                foreach (string assignment in SplitList(update.Groups[2].Value))
                {
                    int equals = assignment.IndexOf('=');
                    int column = names.IndexOf(assignment.Substring(0, equals).Trim().Trim('[', ']'));
                    if (column < 0) throw new OleDbException("找不到欄位 '" + assignment.Substring(0, equals).Trim() + "'。");
                    object value = ValueOf(assignment.Substring(equals + 1), parameters, ref next);
                    count = 0;
                    for (int r = header ? range.FirstRow + 1 : range.FirstRow; r <= range.LastRow; r++, count++)
                        SetCell(sheet, r, range.FirstColumn + column, value);
                }
            }
            else if (insert.Success)
            {
                ISheet sheet = Range(insert.Groups[1].Value, out range);
                int r = sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1;
                List<string> values = SplitList(insert.Groups[2].Value);
                for (int c = 0; c < values.Count; c++) SetCell(sheet, r, c, ValueOf(values[c], parameters, ref next));
                count = 1;
            }
            else
            {
                throw new OleDbException("不支援的陳述式：" + sql);
            }
            if (!inTransaction) Save();
            return count;
        }

        private static void SetCell(ISheet sheet, int r, int c, object value)
        {
            IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
            ICell cell = row.GetCell(c) ?? row.CreateCell(c);
            if (value == null || value == DBNull.Value) cell.SetBlank();
            else if (value is string) cell.SetCellValue((string)value);
            else if (value is bool) cell.SetCellValue((bool)value);
            else if (value is IConvertible && !(value is char) && !(value is DateTime)) cell.SetCellValue(Convert.ToDouble(value));
            else cell.SetCellValue(value.ToString());
        }

        public override void Begin() { inTransaction = true; }
        public override void Commit() { Save(); inTransaction = false; }
        public override void Rollback() { Load(); inTransaction = false; }
    }

    internal sealed class TextEngine : JetEngine
    {
        private readonly string folder;
        private readonly bool header;

        public TextEngine(string folder, bool header)
        {
            this.folder = folder;
            this.header = header;
        }

        public override DataTable Query(string sql, IList<DbParameter> parameters)
        {
            Match select = Regex.Match(sql, @"^\s*SELECT\s+\*\s+FROM\s+\[?([^\]]+?)\]?\s*$", RegexOptions.IgnoreCase);
            if (!select.Success) throw new OleDbException("不支援的查詢：" + sql);
            string file = Path.Combine(folder, select.Groups[1].Value);
            if (!File.Exists(file)) throw new OleDbException("Microsoft Jet 資料庫引擎找不到物件 '" + select.Groups[1].Value + "'。");
            List<string[]> lines = new List<string[]>();
            // Jet's text driver reads a schema.ini in the folder for format and column types and
            // guesses numeric and date columns; this stub ignores schema.ini, splits on commas
            // outside double quotes, and returns every field as text.
            foreach (string line in File.ReadAllLines(file, Encoding.Default))
                if (line.Trim() != "") lines.Add(Regex.Split(line, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)"));
            DataTable table = new DataTable();
            for (int i = 0; i < lines.Count; i++)
            {
                string[] fields = lines[i];
                for (int c = 0; c < fields.Length; c++) fields[c] = fields[c].Trim().Trim('"');
                while (table.Columns.Count < fields.Length)
                {
                    int c = table.Columns.Count;
                    table.Columns.Add(header && i == 0 && fields[c] != "" ? fields[c] : "F" + (c + 1));
                }
                if (header && i == 0) continue;
                DataRow row = table.NewRow();
                for (int c = 0; c < fields.Length; c++) if (fields[c] != "") row[c] = fields[c];
                table.Rows.Add(row);
            }
            return table;
        }

        public override int Execute(string sql, IList<DbParameter> parameters)
        {
            // Jet's text driver also accepts INSERT INTO a delimited file and CREATE TABLE; this
            // stub throws on every statement that is not a query.
            throw new OleDbException("文字檔來源只能查詢：" + sql);
        }
    }
}
