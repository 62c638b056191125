using System.Web.UI.Design;
namespace MelneNix.WebControls.AJAX.ModalPopupAnimationExtender
{
	/// <summary>
	/// Provides smart tag support for the extender in Visual Studio .NET
	/// </summary>
	public class ModalPopupAnimationDesigner : AjaxControlToolkit.Design.ExtenderControlBaseDesigner<ModalPopupAnimationExtender>
	{
	}
}
