/*
 * Web page for merging one organization into another, backed by OrganizationDataSet. A GET loads
 * the row named by the ID query value into the merge form. A POST runs Merge, which throws on
 * validation failure and so skips the commit and redirect. Otherwise the changes are committed and
 * the user is sent back to the return URL.
 */
using System.Web.UI;
using Elderel.Library2.Data;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// OrganizationMergePage 组织机构合并网页
	/// </summary>
	[WebPage("OrganizationMergePage", Description = "合并组织机构", Author = "Developer1",  CreateDate="2003-11-5")]
    public class OrganizationMergePage : WebXmlHttpPage
	{	
		public const string ALIAS_NAME = "OrganizationMergePage";

        public OrganizationMergePage(System.Web.UI.Page webPage)
            : base(webPage)
		{
			this.Source=new OrganizationDataSet();
			this.IeXslFile = "Organization\\OrgMerge.xslt";
    	}

		//数据源处理---重写模板
		protected override void SetData()
		{
			string id = this.Request.QueryString["ID"].ToString();
			((OrganizationDataSet)this.Source).FillMergeData(id);
		}

		//当POST数据时,重写模板
		protected override void ProcessPostPage()
		{
			((OrganizationDataSet)this.Source).Merge();
			// CommitData runs only after Merge returns without throwing.
			Generator.CommitData();
			this.RedirectRetURL();
		}
	}
}
