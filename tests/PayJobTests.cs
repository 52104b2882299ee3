using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PAY.Tests
{
    public class PayJobTests
    {
        [Fact]
        public void Pay103_AddOverwriteRenameDelete()
        {
            PAY002 main = Ui.Start();
            PAY103 form = Ui.Open<PAY103>(main, "mnuPAY103");

            Ui.Click(form, "btnSave");
            Assert.Equal("付款項目代號不可為空白\n付款項目名稱不可為空白", Ui.Messages.Last());

            Ui.Set(form, "txtItem_N", "A001");
            Ui.Set(form, "txtItName_N", "薪資");
            Ui.Click(form, "btnSave");
            Assert.Equal("存檔成功", Ui.Messages.Last());
            Ui.Set(form, "txtItem_N", "B002");
            Ui.Set(form, "txtItName_N", "獎金");
            Ui.Click(form, "btnSave");
            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Set(form, "txtItem_N", "A001");
            Ui.Set(form, "txtItName_N", "月薪");
            Ui.Click(form, "btnSave");
            Assert.Equal(new[] { "A001 月薪", "B002 獎金" }, Ui.Find<ComboBox>(form, "cmbItem_M").Items.Cast<string>());

            Ui.Find<TabControl>(form, "tabControl1").SelectedIndex = 1;
            Ui.Find<ComboBox>(form, "cmbItem_M").SelectedIndex = 1;
            Assert.Equal("獎金", Ui.Find<TextBox>(form, "txtItName_M").Text);
            Ui.Set(form, "txtItName_M", "年終獎金");
            Ui.Click(form, "btnSave");

            Ui.Find<TabControl>(form, "tabControl1").SelectedIndex = 2;
            Ui.Find<ComboBox>(form, "cmbItem_D").SelectedIndex = 0;
            Ui.Click(form, "btnSave");
            Assert.Equal("刪除成功", Ui.Messages.Last());
            Assert.Equal(new[] { "B002 年終獎金" }, Ui.Find<ComboBox>(form, "cmbItem_D").Items.Cast<string>());
            DataTable grid = (DataTable)Ui.Find<DataGridView>(form, "dg1").DataSource;
            Assert.Equal("年終獎金", grid.Rows.Cast<DataRow>().Single()["ITNAME"]);
            main.Close();
        }
    }
}
