/*
 * Page that reactivates one organization. It enables the organization named by the ID query
 * parameter through OrganizationDataSet. It then redirects to RetURL, or to the home page when
 * RetURL is not a site-relative address.
 */
using Elderel.Library2.Data;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// 组织机构启用。
	/// </summary>
	[WebPageAttribute("OrganizationEnable", Description="组织机构启用", Author="lisi", CreateDate="2003-11-5")]
	public class OrganizationEnablePage : WebBaseXmlPage
	{
		public const string ALIAS_NAME = "OrganizationEnable";

		public OrganizationEnablePage(System.Web.UI.Page webPage)
			: base(webPage)
		{
		}

		protected override void InitializeData()
		{
			base.InitializeData();
			this.Source = new OrganizationDataSet();
		}

		protected override void ProcessPage()
		{
			// ID and RetURL must both be in the query string; a missing one is null, and the
			// ToString call then throws.
			string ID = Request.QueryString["ID"].ToString();
			((OrganizationDataSet)this.Source).SetOrganizationEnable(ID);
			string _strRetURL = Request.QueryString["RetURL"].ToString();
			// Only a relative address inside the site is followed; any other goes to the home page.
			if (!System.Uri.IsWellFormedUriString(_strRetURL, System.UriKind.Relative) || _strRetURL.StartsWith("/") || _strRetURL.StartsWith("\\"))
				_strRetURL = "WebInitPage.aspx?Source=HomePage";
			Response.Redirect(_strRetURL);
		}

		protected override void SetData() 
		{
		}
	}
}
