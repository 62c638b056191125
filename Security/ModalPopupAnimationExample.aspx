<%@ Page Language="C#" %>
<%@ Register TagPrefix="mn" Namespace="MelneNix.WebControls.AJAX.ModalPopupAnimationExtender" Assembly="MelneNix.WebControls.AJAX.ModalPopupAnimationExtender" %>
<html>
<body>
<form runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:Button ID="Open" runat="server" Text="Open" />
<asp:Panel ID="Popup" runat="server">Popup</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="Open" PopupControlID="Popup" />
<mn:ModalPopupAnimationExtender ID="PopupAnimation" runat="server" TargetControlID="Open" ModalPopupBehaviorID="ModalPopupExtender1">
<Animations>
<OnShown><FadeIn AnimationTarget="Popup" /></OnShown>
<OnHidden><FadeOut AnimationTarget="Popup" /></OnHidden>
</Animations>
</mn:ModalPopupAnimationExtender>
</form>
</body>
</html>
