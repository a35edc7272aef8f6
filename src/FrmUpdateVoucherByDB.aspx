<%@ Page Language="C#" AutoEventWireup="true" Inherits="UI.TMAccSys.Web.FrmUpdateVoucherByDB" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>由帳務資料更新請款書號</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="Button1" runat="server" Text="由帳務資料更新請款書號" OnClick="Button1_Click" />
    </form>
</body>
</html>
