// Stand-in for the AJAX Control Toolkit, which no registry serves: called members only, server-side only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace AjaxControlToolkit
{
	public class ClientScriptResourceAttribute : Attribute
	{
		public readonly string ComponentType, ResourcePath;

		public ClientScriptResourceAttribute(string componentType, string resourcePath)
		{
			ComponentType = componentType;
			ResourcePath = resourcePath;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequiredScriptAttribute : Attribute
	{
		public RequiredScriptAttribute(Type scripts, int loadOrder) { }
	}

	public class ExtenderControlPropertyAttribute : Attribute { }
	public class CommonToolkitScripts { }
	public class AnimationScripts { }
	public class AnimationExtender { }

	public class ExtenderControlBase : ExtenderControl
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		private ClientScriptResourceAttribute Resource => (ClientScriptResourceAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ClientScriptResourceAttribute));

		protected V GetPropertyValue<V>(string name, V nullValue) => ViewState[name] == null ? nullValue : (V)ViewState[name];

		protected void SetPropertyValue<V>(string name, V value) => ViewState[name] = value;

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			foreach (var property in GetType().GetProperties().Where(p => p.IsDefined(typeof(ExtenderControlPropertyAttribute), true)))
			{
				properties[property.Name] = property.GetValue(this, null);
			}
		}

		protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
		{
			ScriptBehaviorDescriptor descriptor = new ScriptBehaviorDescriptor(Resource.ComponentType, targetControl.ClientID);
			foreach (var property in properties.Where(p => !"".Equals(p.Value ?? "")))
			{
				descriptor.AddProperty(property.Key, property.Value.ToString());
			}
			yield return descriptor;
		}

		protected override IEnumerable<ScriptReference> GetScriptReferences()
		{
			yield return new ScriptReference(Resource.ResourcePath, GetType().Assembly.FullName);
		}
	}

	public class AnimationExtenderControlBase : ExtenderControlBase
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public string Animations { get; set; }

		protected Animation GetAnimation(ref Animation animation, string name)
		{
			if (animation == null && Animations != null)
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml("<Animations>" + Animations + "</Animations>");
				XmlElement element = (XmlElement)document.DocumentElement.SelectSingleNode(name + "/*");
				animation = element == null ? null : new Animation { Element = element };
			}
			return animation;
		}

		protected void SetAnimation(ref Animation animation, string name, Animation value) => animation = value;

		protected void ResolveControlIDs(Animation animation)
		{
			foreach (XmlElement element in animation == null ? new XmlElement[0] : animation.Element.SelectNodes("descendant-or-self::*[@AnimationTarget]").Cast<XmlElement>())
			{
				element.SetAttribute("AnimationTarget", NamingContainer.FindControl(element.GetAttribute("AnimationTarget"))?.ClientID ?? element.GetAttribute("AnimationTarget"));
			}
		}
	}

	public class Animation
	{
		public XmlElement Element { get; set; }

		public override string ToString() => new JavaScriptSerializer().Serialize(ToJson(Element));

		private static Dictionary<string, object> ToJson(XmlElement element)
		{
			Dictionary<string, object> json = element.Attributes.Cast<XmlAttribute>().ToDictionary(a => a.Name, a => (object)a.Value);
			json["AnimationName"] = element.Name;
			json["AnimationChildren"] = element.ChildNodes.OfType<XmlElement>().Select(ToJson).ToArray();
			return json;
		}
	}

	public class ModalPopupExtender : Control
	{
		private bool shown;

		public string TargetControlID { get; set; }
		public string PopupControlID { get; set; }

		public void Show() => shown = true;

		public void Hide() => shown = false;

		/// <summary>
		/// In this stub, clicking the target opens the popup only on the server postback; the
		/// toolkit's extender opens it in the browser without a postback.
		/// </summary>
		protected override void OnLoad(EventArgs e) => ((IButtonControl)NamingContainer.FindControl(TargetControlID)).Click += delegate { Show(); };

		/// <summary>
		/// In this stub, showing and hiding only set the popup control's server-side Visible, so a
		/// hidden popup is left out of the HTML. The toolkit's extender renders the panel and opens
		/// or closes it in the browser with script.
		/// </summary>
		protected override void OnPreRender(EventArgs e) => NamingContainer.FindControl(PopupControlID).Visible = shown;
	}
}

namespace AjaxControlToolkit.Design
{
	public class ExtenderControlBaseDesigner<T> : System.Web.UI.Design.ControlDesigner where T : ExtenderControlBase { }
}
