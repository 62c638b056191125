/*
 * Shows a layer.alert dialog on the page's next render by registering a startup script. The
 * message, title and button texts are each JSON-encoded with quotes, so their quotes and line
 * breaks are escaped.
 */
using System.Web;
using System.Web.UI;

public class LayerHelper
{
	public static void Msg(string message, string title, string button, Page page)
	{
		string script = string.Format("layer.alert({0}, {{ title: {1}, btn: [{2}] }});",
			HttpUtility.JavaScriptStringEncode(message, true), HttpUtility.JavaScriptStringEncode(title, true), HttpUtility.JavaScriptStringEncode(button, true));
		ScriptManager.RegisterStartupScript(page, typeof(LayerHelper), "Msg", script, true);
	}
}
