/*
 * Logout page whose only setting is the login page to open after logging out; its InitializeData
 * sets that address without calling the base.
 */
using Elderel.Library2.Data;
using Elderel.Library2.Web;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;

namespace Elderel.Organization
{
	[WebPageAttribute("LogoutPage", Description = "退出界面", Author = "zhaoliu", CreateDate = "2003-11-6")]
	public class WebLogoutPage: WebBaseLogoutPage
	{
		public const string ALIAS_NAME = "LogoutPage";

		public WebLogoutPage(System.Web.UI.Page webPage)
		  : base(webPage)
		{

		}

		protected override void InitializeData()
		{
			//设置登出后进入的界面
			base.LoginPage = "../Library/WebInitPage.aspx?Source=LoginPage";
		}
	}
}
