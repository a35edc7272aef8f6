<%@ Page Language="C#" AutoEventWireup="true" Inherits="UI.TMAccSys.Web.FrmVoucher" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>請款書號維護</title></head>
<body>
  <form id="form1" runat="server">
    <%-- DBField and Compare: the filter that AutoGenWhereText makes of a control; the page filters the others itself. --%>
    <p>
      日期 <my:MyTextBox ID="ctl_acmDateB" runat="server" DBField="acmDate" Compare=">=" /> ~ <my:MyTextBox ID="ctl_acmDateE" runat="server" DBField="acmDate" Compare="<=" />
      主管機關 <my:MyDropDownList ID="ctl_acmWorkUnitNo" runat="server" DBField="acmWorkUnitNo" />
      明細分類帳 <my:MyDropDownList ID="ctl_acvBgtDepCode" runat="server" DBField="acvBgtDepCode" />
      會計科目 <my:MyDropDownList ID="ctl_acvAccKind" runat="server" DBField="acvAccKind" />
      經費來源 <my:MyDropDownList ID="ctl_acvBgtSourCode" runat="server" DBField="acvBgtSourCode" />
    </p>
    <p>
      傳票字號 <my:MyTextBox ID="ctl_AcmWordNum" runat="server" DBField="AcmWordNum" />
      受款人 <my:MyTextBox ID="ctl_acpPayName" runat="server" DBField="acpPayName" Compare="Like" />
      請款書狀態 <my:MyDropDownList ID="ctl_AcvExchStatus" runat="server">
        <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">未填</asp:ListItem><asp:ListItem Value="1">已填</asp:ListItem>
      </my:MyDropDownList>
      請款書號 <my:MyTextBox ID="ctl_AcvExchNo" runat="server" />
      群組 <my:MyTextBox ID="ctl_acpGroupNo" runat="server" DBField="acpGroupNo" />
    </p>
    <p>
      業務計劃 <my:MyDropDownList ID="ctl_acvPlanCode" runat="server" />
      摘要 <my:MyTextBox ID="ctl_acvMemo" runat="server" DBField="acvMemo" Compare="Like" />
      分支計劃 <my:MyDropDownList ID="ctl_acvOutlayCode" runat="server" />
    </p>
    <p>
      <asp:Button ID="btnList" runat="server" Text="查詢" OnClick="btnList_Click" />
      <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
      <asp:Button ID="BtnSave" runat="server" Text="存檔" OnClick="BtnSave_Click" />
    </p>
    <p>
      支付合計 <asp:Label ID="lbTotalPay" runat="server" />
      沖銷合計 <asp:Label ID="lbTotalOffSet" runat="server" />
      繳回合計 <asp:Label ID="lbTotalPayBack" runat="server" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
      <Columns>
        <asp:TemplateField HeaderText="選取">
          <ItemTemplate>
            <asp:CheckBox ID="CBdgSelect" runat="server" />
            <asp:HiddenField ID="ctl_acmYear" runat="server" Value='<%# Eval("acmYear") %>' />
            <asp:HiddenField ID="ctl_acmNo" runat="server" Value='<%# Eval("acmNo") %>' />
            <asp:HiddenField ID="ctl_acvNo" runat="server" Value='<%# Eval("acvNo") %>' />
            <asp:HiddenField ID="ctl_acmNo1" runat="server" Value='<%# Eval("acmNo1") %>' />
            <asp:HiddenField ID="ctl_acvNo1" runat="server" Value='<%# Eval("acvNo1") %>' />
            <asp:HiddenField ID="ctl_acmNo2" runat="server" Value='<%# Eval("acmNo2") %>' />
            <asp:HiddenField ID="ctl_acvNo2" runat="server" Value='<%# Eval("acvNo2") %>' />
            <asp:HiddenField ID="ctl_acpPayYear" runat="server" Value='<%# Eval("acpPayYear") %>' />
            <asp:HiddenField ID="ctl_acpPayNo" runat="server" Value='<%# Eval("acpPayNo") %>' />
            <asp:HiddenField ID="ctl_acvSubNo" runat="server" Value='<%# Eval("acvSubNo") %>' />
            <asp:HiddenField ID="ctl_acpPayNo1" runat="server" Value='<%# Eval("acpPayNo1") %>' />
            <asp:HiddenField ID="ctl_acvSubNo1" runat="server" Value='<%# Eval("acvSubNo1") %>' />
          </ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="acmNo" HeaderText="傳票號" />
        <asp:BoundField DataField="AcmWordNum" HeaderText="傳票字號" />
        <asp:BoundField DataField="acmDate" HeaderText="日期" />
        <asp:BoundField DataField="acpPayName" HeaderText="受款人" />
        <asp:BoundField DataField="acvPlanCode" HeaderText="業務計劃" />
        <asp:BoundField DataField="acvMemo" HeaderText="摘要" />
        <asp:BoundField DataField="acvMoney" HeaderText="支付" DataFormatString="{0:#,0}" />
        <asp:BoundField DataField="acvOffSetMoney" HeaderText="沖銷" DataFormatString="{0:#,0}" />
        <asp:BoundField DataField="acvAdjustMoney" HeaderText="繳回" DataFormatString="{0:#,0}" />
        <asp:TemplateField HeaderText="請款書號 / 日期">
          <ItemTemplate>
            <asp:TextBox ID="ctl_AcvExchNo" runat="server" Text='<%# Eval("acvExchNo") %>' />
            <asp:TextBox ID="ctl_AcvExchMakeDate" runat="server" Text='<%# Eval("acvExchMakeDate") %>' />
          </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="繳回請款書號 / 日期">
          <ItemTemplate>
            <asp:TextBox ID="ctl_AcvExchNo1" runat="server" Text='<%# Eval("acvExchNo1") %>' />
            <asp:TextBox ID="ctl_AcvExchMakeDate1" runat="server" Text='<%# Eval("acvExchMakeDate1") %>' />
          </ItemTemplate>
        </asp:TemplateField>
      </Columns>
    </asp:GridView>
    <my:MyDataPager ID="MyDataPager1" runat="server" PageSize="5" OnPageChanged="MyDataPager1_PageChanged" />
    <%-- Rendered only by the export. --%>
    <div style="display:none"><asp:GridView ID="GridView2" runat="server" /></div>
  </form>
</body>
</html>
