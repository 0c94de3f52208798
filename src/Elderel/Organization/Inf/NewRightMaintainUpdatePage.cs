/*
 * Web page that edits one post's rights. When it is shown, it loads the catalog and the current
 * assignments for the post whose ID is in the query string. On post-back it rewrites that post's
 * assignments from the posted data and then redirects to the return address.
 */
using Elderel.Library2.Data;
using Elderel.Library2.Xml;
using Elderel.Library2.Web;
using Elderel.Library2.Utility;

namespace Elderel.Organization.Inf
{
	[WebPageAttribute("NewRightMaintainUpdatePage", Description="新的权限维护修改页面", Author="wangwu", CreateDate="2003-10-09")]
	public class NewRightMaintainUpdatePage : WebUpdatePage
	{
		public const string ALIAS_NAME = "NewRightMaintainUpdatePage";
		public NewRightMaintainUpdatePage(System.Web.UI.Page webPage)
			: base(webPage)
		{

		}

		protected override void InitializeData()
		{
			base.InitializeData();
			this.Source = new NewRightMaintainDataSet();
			//设置缺省模板。
			this.IeXslFile = @"Right\NewRightMaintainUpdate.xslt";
		}

		protected override void SetData()
		{
			string partID = WebUtil.GetDefaultStr(Request.QueryString["ID"]);
			((NewRightMaintainDataSet) this.Source).GetUpdateTablesData(partID);
		}

		private void DoUpdate()
		{
			// Reads the same ID as SetData, so the post-back writes the post that was shown.
			string partID = WebUtil.GetDefaultStr(Request.QueryString["ID"]);
			((NewRightMaintainDataSet) this.Source).UpdateOwnTables(partID);
			RedirectRetURL();
		}

		protected override void ProcessPostPage()
		{
			DoUpdate();
		}
	}
}
