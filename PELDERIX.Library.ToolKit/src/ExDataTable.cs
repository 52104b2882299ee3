/*
 * Folds a table's rows side by side into wider rows, laying records out in several column groups.
 * ConvertDataTable copies the schema, adds ColumnCount-1 suffixed copies of every column, then
 * places each source row into a group and a target row by index arithmetic.
 */
using System.Data;


namespace PELDERIX.Library.ToolKit
{
    /// <summary>
    /// ExDataTable 擴充DataTable功能
    /// </summary>
    public class ExDataTable
    {
        /// <summary>
        /// 扭曲DataTable函式
        /// System.Data.DataTable等長之column及row
        /// </summary>
        /// <param name="dtS">DataTable來源</param>
        /// <param name="ColumnCount">指定column</param>
        /// <param name="RowCount">指定Row</param>
        public static DataTable ConvertDataTable(DataTable dtS, int ColumnCount, int RowCount)
        {
            // A null source gives null; a source without rows gives only the copied schema, with
            // no suffixed columns.
            DataTable dtT = dtS != null ? dtS.Clone() : null;

            if (dtS != null && dtS.Rows.Count > 0)
            {
                //計算需要的 column 之數量
                //建立新的 Col
                for (int t1 = 0; t1 < ColumnCount - 1; t1++)
                {
                    for (int s1 = 0; s1 < dtS.Columns.Count; s1++)
                    {
                        dtT.Columns.Add(new DataColumn(dtS.Columns[s1].ColumnName + (t1 + 1).ToString(), dtS.Columns[s1].DataType));
                    }
                }
                //扭曲 Row
                for (int R1 = 0; R1 < dtS.Rows.Count; R1++)
                {
                    // Source rows fill blocks of RowCount rows per group. With RowCount 2 and
                    // ColumnCount 3, rows 0-1 start target rows 0-1, rows 2-3 fill group 1 and
                    // rows 4-5 group 2 of those rows, and rows 6-7 start target rows 2-3. A zero
                    // RowCount or ColumnCount throws DivideByZeroException.
                    int m = R1 % (RowCount * ColumnCount); //計算是第幾筆全部的資料
                    int n = R1 / RowCount % ColumnCount; //計算是第幾個位置
                    bool IsNewRow = false;

                    DataRow row;

                    if (n == 0)                     //此RowCount的第1行
                    {
                        row = dtT.NewRow();
                        IsNewRow = true;            //如果是新增Row的話
                    }
                    else                            //此RowCount的其他行(即:第2、3行...)
                    {
                        // Maps back to the target row opened by the group-0 row: source row 5
                        // gives 5/6*2 + 5%2 = 1.
                        m = R1 / (RowCount * ColumnCount) * RowCount + R1 % RowCount;
                        row = dtT.Rows[m];          //取得要寫入的row
                    }

                    //將值寫入此row
                    for (int s1 = 0; s1 < dtS.Columns.Count; s1++)
                    {
                        string Cols = dtS.Columns[s1].ColumnName;
                        if (n != 0)
                        {
                            // Group n writes to the columns suffixed with n; group 0 uses the
                            // original names.
                            Cols += n.ToString();
                        }

                        row[Cols] = dtS.Rows[R1][s1];

                    }

                    //如果是新增Row的話
                    if (IsNewRow)
                    {
                        dtT.Rows.Add(row);
                    }
                }
            }

            return dtT;
        }

    }
}
