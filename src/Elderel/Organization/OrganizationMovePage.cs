/*
 * Web page for moving an organization under a new parent, backed by OrganizationDataSet. A GET
 * loads the row named by the ID query value into the move form. A POST runs Move; a validation
 * failure throws before the commit. On success the data is committed and the user is redirected to
 * the return URL.
 */
using System.Web.UI;
using Elderel.Library2.Data;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// OrganizationMovePage 移动组织机构网页
	/// </summary>
	[WebPage("OrganizationMovePage", Description = "移动组织机构", Author = "Developer1",  CreateDate="2003-11-4")]
    public class OrganizationMovePage : WebXmlHttpPage 
	{	
		public const string ALIAS_NAME = "OrganizationMovePage";

        public OrganizationMovePage(System.Web.UI.Page webPage)
            : base(webPage)
		{
			this.Source=new OrganizationDataSet();
			this.IeXslFile = "Organization\\OrgMove.xslt";
    	}

		//数据源处理---重写模板
		protected override void SetData()
		{
			string id = this.Request.QueryString["ID"].ToString();
			((OrganizationDataSet)this.Source).FillMoveData(id);
		}

		//当POST数据时,重写模板
		protected override void ProcessPostPage()
		{
			((OrganizationDataSet)this.Source).Move();
			// CommitData is reached only if Move did not throw.
			Generator.CommitData();
			this.RedirectRetURL();
		}
	}
}
