<%@ Page Language="C#" %>
<%@ Import Namespace="PELDERIX.Library.ToolKit" %>
<script runat="server">
    // 上傳檔案：只接受 .xls，存放在網站的 Upload 資料夾
    protected void btnUpload_Click(object sender, EventArgs e)
    {
        string fileName = Server.MapPath("~/Upload/") + System.IO.Path.GetFileName(FileUpload1.FileName);
        string result = Files.Upload(FileUpload1, fileName, new string[] { ".xls" });
        lblMessage.Text = result == "" ? "上傳完成：" + System.IO.Path.GetFileName(fileName) : result;
    }
</script>
<html>
<head><title>檔案上傳</title></head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="btnUpload" runat="server" Text="上傳" OnClick="btnUpload_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
