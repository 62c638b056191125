<%@ Page Language="C#" %>
<%@ Register TagPrefix="mn" Namespace="MelneNix.WebControls.AJAX.ModalPopupAnimationExtender" Assembly="MelneNix.WebControls.AJAX.ModalPopupAnimationExtender" %>
<!DOCTYPE html>
<html>
<body>
<form runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:Button ID="Open" runat="server" Text="Open" />
<asp:Panel ID="Popup" runat="server"><asp:Button ID="Close" runat="server" Text="Close" /></asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="Open" PopupControlID="Popup" />
<mn:ModalPopupAnimationExtender ID="PopupAnimation" runat="server" TargetControlID="Open" ModalPopupBehaviorID="ModalPopupExtender1">
    <Animations>
        <OnShown><FadeIn Duration=".25" AnimationTarget="Popup" /></OnShown>
        <OnHidden><FadeOut Duration=".25" AnimationTarget="Popup" /></OnHidden>
    </Animations>
</mn:ModalPopupAnimationExtender>
</form>
</body>
</html>
