// Stand-in for the Crystal Reports runtime (CrystalDecisions.CrystalReports.Engine): a report
// holds its bound rows and formula values and renders them as a plain table. There is no printer
// here, so printing writes that rendering as a text file into Print/ under the program's folder.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private readonly string title;
        private readonly DataDefinition dataDefinition = new DataDefinition();
        private readonly PrintOptions printOptions = new PrintOptions();
        private DataTable data = new DataTable();

        protected ReportDocument(string title, params string[] formulaFields)
        {
            this.title = title;
            foreach (string name in formulaFields) dataDefinition.FormulaFields.Declare(name);
        }

        public DataDefinition DataDefinition { get { return dataDefinition; } }
        public PrintOptions PrintOptions { get { return printOptions; } }

        /// <summary>Binds a DataSet (its first table), a DataTable or a DataView (in its sort order).</summary>
        public void SetDataSource(object dataSource)
        {
            if (dataSource is DataSet) data = ((DataSet)dataSource).Tables[0];
            else if (dataSource is DataView) data = ((DataView)dataSource).ToTable();
            else data = (DataTable)dataSource;
        }

        /// <summary>Whether the layout shows a bound column; every column unless a report says otherwise.</summary>
        protected virtual bool ShowsColumn(string columnName)
        {
            return true;
        }

        /// <summary>The report as plain text: title, formula values, then the visible columns of each row.</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder(title).AppendLine();
            foreach (FormulaFieldDefinition formula in dataDefinition.FormulaFields.All)
                text.AppendLine(formula.Name + "：" + formula.Text.Trim('\''));
            List<DataColumn> columns = new List<DataColumn>();
            foreach (DataColumn column in data.Columns)
                if (ShowsColumn(column.ColumnName)) columns.Add(column);
            text.AppendLine(string.Join("\t", columns.ConvertAll(c => c.ColumnName).ToArray()));
            foreach (DataRow row in data.Rows)
                text.AppendLine(string.Join("\t", columns.ConvertAll(c => row[c].ToString()).ToArray()));
            return text.AppendLine("共 " + data.Rows.Count + " 筆").ToString();
        }

        /// <summary>Writes one text file a print into Print/ under the program's folder.</summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            // the program's folder, where Application.StartupPath points
            string folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Environment.GetCommandLineArgs()[0])), "Print");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, string.Format("{0:0000}_{1}.txt", Directory.GetFiles(folder).Length + 1, title));
            File.WriteAllText(file, "印表機：" + printOptions.PrinterName + "，份數：" + nCopies + Environment.NewLine + ToString(), Encoding.UTF8);
        }

        public void Dispose() { }
    }

    public class ReportClass : ReportDocument
    {
        protected ReportClass(string title, params string[] formulaFields) : base(title, formulaFields) { }
    }

    public class PrintOptions
    {
        public string PrinterName { get; set; }
    }

    public class DataDefinition
    {
        private readonly FormulaFieldDefinitions formulaFields = new FormulaFieldDefinitions();

        public FormulaFieldDefinitions FormulaFields { get { return formulaFields; } }
    }

    public class FormulaFieldDefinitions
    {
        private readonly List<FormulaFieldDefinition> fields = new List<FormulaFieldDefinition>();

        internal IEnumerable<FormulaFieldDefinition> All { get { return fields; } }

        internal void Declare(string name)
        {
            fields.Add(new FormulaFieldDefinition(name));
        }

        /// <summary>A formula the report declares; any other name is an error, as in the designer.</summary>
        public FormulaFieldDefinition this[string name]
        {
            get
            {
                FormulaFieldDefinition field = fields.Find(f => f.Name == name);
                if (field == null) throw new ArgumentException("Invalid field name: " + name);
                return field;
            }
        }
    }

    public class FormulaFieldDefinition
    {
        internal FormulaFieldDefinition(string name)
        {
            Name = name;
            Text = "";
        }

        public string Name { get; private set; }
        public string Text { get; set; }
    }
}

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The namespace that PAY305 imports; the plain rendering uses nothing from it, so it holds only
    /// this one type.
    /// </summary>
    public enum PaperOrientation
    {
        DefaultPaperOrientation = 0
    }
}
