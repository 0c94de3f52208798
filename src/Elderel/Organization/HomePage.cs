/*
 * Holds two pages. HomePage reads an optional Date query value, defaulting to today, and drives
 * HomepageDataSet through its month calendar, XML data and work-flow steps in that order.
 * ChangeShopStatus writes the Status query value into ORG_UNUSED1 of the organisation whose ORG_ID
 * is the session RoleID, then redirects to the home page.
 */
using System;
using System.Web.UI;
using System.Web;

using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Data;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// HomePage 的摘要说明。
	/// </summary>
	[WebPage(HomePage.CLASS_ALIAS_NAME, Description="首页")]
	public class HomePage : WebBaseXmlPage
	{
		public const string CLASS_ALIAS_NAME = "HomePage";
	
		public HomePage(Page webPage)
			: base(webPage)
		{
		}
	
		protected override void InitializeData()
		{
			base.InitializeData ();
			
			this.Source = new HomepageDataSet();
			this.IeXslFile = "Homepage\\HomePage.xslt";

			//设置登录判断
			this.SupportLogin = true;
		}

		protected override void SetData()
		{
			string tmpDate = Request.QueryString["Date"];
			if(tmpDate == null || tmpDate == string.Empty)
				tmpDate = DateTime.Now.ToString("yyyy-M-d");
			// The parse only validates; a bad date becomes an ErrorPageException here rather than
			// failing later in the NowDate setter, which parses the same text.
			try
			{
				DateTime.Parse(tmpDate);
			}
			catch(Exception)
			{
				throw new ErrorPageException();
			}
			HomepageDataSet dataSet = (HomepageDataSet)Source;
			dataSet.NowDate = WebUtil.GetDefaultStr(tmpDate);
			// SetDate reads NowDate and CalendarType, so both must be set before it runs.
			dataSet.CalendarType = CalendarType.Month;
			dataSet.SetDate();
			dataSet.SetXmlData();	
			dataSet.AddWorkFlowList();
		}

	}

	/// <summary>
	/// 设置我的部门状态，
	/// 在一行：0：正常上班；1：周六加班；2：周日加班；3：公出；4：周末值班；5：出差
	/// 在多行：0：正常上班；1：周六加班；2：周日加班；3：公出；4：周末值班；5：出差；6：本人代班；7：请假
	/// 然后转到主页
	/// </summary>
	[WebPage(ChangeShopStatus.CLASS_ALIAS_NAME, Description="首页")]
	public class ChangeShopStatus : WebBaseXmlPage
	{
		public const string CLASS_ALIAS_NAME = "ChangeShopStatus";

		public ChangeShopStatus(Page webPage): base(webPage)
		{
			//设置登录判断
			this.SupportLogin = true;
		}

		protected override void InitializeData()
		{
			base.InitializeData ();
			
			this.Source = new EmptyXmlDataSet();
		}
		protected override void SetData()
		{
			string status = Request.QueryString["Status"];
			if(status != null)
				status = status.Replace("'", "''");

			DataSetUtil.ExecuteScalar(string.Format("UPDATE SYS_ORGANIZATION SET ORG_UNUSED1='{0}' WHERE ORG_ID={1}", status,Source.Info.RoleID.ToString()), Source.DbConnection);
		}

		protected override void ProcessPage()
		{
			this.SetData();
			// SetData runs directly here, and then the browser is sent to the home page, where
			// SetXmlData shows the new value.
			this.Response.Redirect("../Library/WebInitPage.aspx?Source=HomePage");
		}
	}
}
