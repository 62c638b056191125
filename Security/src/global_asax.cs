/*
 * Stores the server's machine name in application state at startup, under the key RegisterPage
 * reads as the machine code.
 */
using System;
using BFWR7XKogXOZqNefin;

namespace ASP
{
	public class global_asax : System.Web.HttpApplication
	{
		protected void Application_Start(object sender, EventArgs e)
		{
			Application[StringTable.DJ0mTYhPL(62)] = Environment.MachineName;
		}
	}
}
