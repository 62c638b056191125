using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.ComponentModel;
[assembly: WebResource("MelneNix.WebControls.AJAX.ModalPopupAnimationExtender.ModalPopupAnimationBehavior.js", "text/javascript")]
namespace MelneNix.WebControls.AJAX.ModalPopupAnimationExtender
{
	/// <summary>
	/// This extender animates the target control before and after a ModalPopupExtender is displayed
	/// </summary>
	[Designer(typeof(ModalPopupAnimationDesigner))]
	[TargetControlType(typeof(System.Web.UI.Control))]
	[ClientScriptResource("MelneNix.WebControls.AJAX.ModalPopupAnimationExtender.ModalPopupAnimationBehavior", "MelneNix.WebControls.AJAX.ModalPopupAnimationExtender.ModalPopupAnimationBehavior.js")]
	[RequiredScript(typeof(CommonToolkitScripts), 0)]
	[RequiredScript(typeof(AjaxControlToolkit.AnimationScripts), 1)]
	[RequiredScript(typeof(AjaxControlToolkit.AnimationExtender), 2)]
	
	public class ModalPopupAnimationExtender : AjaxControlToolkit.AnimationExtenderControlBase
	{
		/// <summary>
		/// The animation to play when the modal is shown
		/// </summary>
		private Animation _shown;
		/// <summary>
		/// The animation to play when the modal is hidden
		/// </summary>
		private Animation _hidden;
        
        
		/// <summary>
		/// Not shown in the property grid; the animation is set in markup and sent to the client
		/// behavior as the OnShown property.
		/// </summary>
		[DefaultValueAttribute(null)]
		[BrowsableAttribute(false)]
		[ExtenderControlProperty]
        public Animation OnShown
		{
			get
			{
				return GetAnimation(ref _shown, "OnShown");
			}
			set
			{
				SetAnimation(ref _shown, "OnShown", value);
			}
		}
        
		[DefaultValueAttribute(null)]
		[BrowsableAttribute(false)]
		[ExtenderControlProperty]
		public Animation OnHidden
		{
			get
			{
				return GetAnimation(ref _hidden, "OnHidden");
			}
			set
			{
				SetAnimation(ref _hidden, "OnHidden", value);
			}
		}
		/// <summary>
		/// Runs after the base pre-render so both animations exist before their control IDs are
		/// resolved for the client.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			//  Give the animations a chance to resolve IDs if needbe
			ResolveControlIDs(_shown);
			// Called for each field even if its property was never set.
			ResolveControlIDs(_hidden);
		}
		/// <summary>
		/// Must match the BehaviorID of the ModalPopupExtender whose show and hide trigger the
		/// animations; empty by default.
		/// </summary>
		[DefaultValue("")]
		[ExtenderControlProperty]
		public string ModalPopupBehaviorID
		{
			get { return GetPropertyValue("ModalPopupBehaviorID", ""); }
			set { SetPropertyValue("ModalPopupBehaviorID", value); }
		}
        
	}
	
}
