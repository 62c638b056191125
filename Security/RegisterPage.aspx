<%@ Page Language="C#" Inherits="RegisterPage" %>
<html>
<body>
<form runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
Machine code <asp:TextBox ID="tbx_jqm" runat="server" ReadOnly="true" />
Registration code <asp:TextBox ID="tbx_zcm" runat="server" />
<asp:Button ID="btn_zc" runat="server" OnClick="btn_zc_Click" Text="Register" />
<asp:Label ID="lbl_ts" runat="server" />
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>...</ProgressTemplate></asp:UpdateProgress>
</ContentTemplate></asp:UpdatePanel>
</form>
</body>
</html>
