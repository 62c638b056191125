/*
 * Serves a 70 by 30 PNG showing a new code made of the first four hex digits of a new GUID, in
 * upper case. The code is stored under the session key that the login page checks, so each image
 * request replaces the previous code.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using BFWR7XKogXOZqNefin;

public class CaptchaImage : IHttpHandler, IRequiresSessionState
{
	public bool IsReusable => false;

	public void ProcessRequest(HttpContext context)
	{
		string code = Guid.NewGuid().ToString("N").Substring(0, 4).ToUpper();
		context.Session[StringTable.DJ0mTYhPL(378)] = code;
		using (Bitmap image = new Bitmap(70, 30))
		using (Graphics graphics = Graphics.FromImage(image))
		using (Font font = new Font(FontFamily.GenericSansSerif, 15))
		{
			graphics.Clear(Color.White);
			graphics.DrawString(code, font, Brushes.DarkBlue, 4, 4);
			context.Response.ContentType = "image/png";
			image.Save(context.Response.OutputStream, ImageFormat.Png);
		}
	}
}
