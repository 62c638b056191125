<%@ Page Language="C#" Inherits="AdminLoginPage" %>
<html>
<head runat="server">
<script src="node_modules/jquery/dist/jquery.min.js"></script>
<script src="node_modules/layer-src/dist/layer.js"></script>
</head>
<body>
<form runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
User <asp:TextBox ID="tbx_yhm_gly" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tbx_yhm_gly" ValidationGroup="login" Text="*" />
Password <asp:TextBox ID="tbx_mm_gly" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbx_mm_gly" ValidationGroup="login" Text="*" />
Code <asp:TextBox ID="tbx_yzm_gly" runat="server" /><asp:Image ID="Img_gly" runat="server" ImageUrl="Captcha.ashx" />
<asp:LinkButton ID="lbn_sxyzm_gly" runat="server" OnClick="lbn_sxyzm_gly_Click" Text="Refresh" />
<asp:Button ID="btn_glydl" runat="server" OnClick="btn_glydl_Click" ValidationGroup="login" Text="Log in" />
<asp:Button ID="btn_gly_dlts" runat="server" OnClick="btn_gly_dlts_Click" Text="Hint" />
<asp:LinkButton ID="lbn_cg_zhmm" runat="server" Text="Forgot password" />
<asp:Label ID="Lbl_gly_ts" runat="server" />
<asp:Panel ID="Panel1" runat="server">
User <asp:TextBox ID="tbx_yhm_p" runat="server" />
Code <asp:TextBox ID="tbx_yzm_p" runat="server" /><asp:Image ID="Img_yzm_p" runat="server" ImageUrl="Captcha.ashx" />
<asp:LinkButton ID="lbn_sxyzm_p" runat="server" OnClick="lbn_sxyzm_p_Click" Text="Refresh" />
<asp:Button ID="Btn_zhmm_p" runat="server" OnClick="Btn_zhmm_p_Click" Text="Send password" />
<asp:Button ID="Btn_gb_p" runat="server" OnClick="Btn_gb_p_Click" Text="Close" />
<asp:Label ID="lbl_ts_p" runat="server" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="lbn_cg_zhmm" PopupControlID="Panel1" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress_glydl" runat="server"><ProgressTemplate>...</ProgressTemplate></asp:UpdateProgress>
</form>
</body>
</html>
