/*
 * Login page that uses SysLoginDataSet as its source. It adds the extra input columns and a
 * SysDate table for the template, and renders through LoginTransformAll. After a successful commit
 * it builds the user's function and data rights and replies with OK plus the path to open next.
 * New users are sent to the password-change page first.
 */
using System;
using Elderel.Library2.Data;
using Elderel.Library2.Web;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;

namespace Elderel.Organization
{
	/// <summary>
	/// 登陆UI类。
	/// </summary>
	[WebPageAttribute("LoginPage", Description="登录界面", Author="zhaoliu", CreateDate="2003-11-6")]
	public class WebLoginPage : WebBaseLoginPage
	{
		public const string ALIAS_NAME = "LoginPage";

		public WebLoginPage(System.Web.UI.Page webPage)
		  : base(webPage)
		{

		}

		/// <summary>
		/// 初始化数据
		/// </summary>
		protected override void InitializeData()
		{
			base.InitializeData();
			this.Source = new SysLoginDataSet();
			System.Data.DataTable loginTable = this.Source.Tables["Login"];
			// ORG_CODE is the column CheckLogin reads to find the organization.
			loginTable.Columns.Add("ORG_CODE");
			loginTable.Columns.Add("LastLoginName");
			System.Data.DataTable dataTable = 
				DataSetUtil.CreateDataTable("SysDate", new string[]{"DateTime"});
			//准备XML数据
			dataTable.Rows.Add(new object[]{System.DateTime.Now.Date.ToString("yyyy-M-d")});
			// SysDate holds today's date as year-month-day without leading zeros.
			this.Source.Tables.Add(dataTable);
			base.IeXslFile = "Library/Default.xslt";
		}

		protected override void SetData()
		{
			base.SetData();
		}

		/// <summary>
		/// 初始化给页面赋值。
		/// </summary>
		protected override void InitPageData()
		{
			base.InitPageData();
			//构建转换类
			this.Transform = 
				new LoginTransformAll(this.AppGbl.AppAssembly.CodeBase);
		}

		/// <summary>
		/// 产生页面。根据不同客户端类型生成这个页面。
		/// </summary>
		protected override void WritePage()
		{
			//输出结果到客户端
			Response.Write(Transform.TransformAll(IsIe, 0));
		}

		protected override void SucceedCommit()
		{
			//登录成功后产生权限。
			this.SessionGbl.Rights.FunctionRight.Initialize(this.SessionGbl.Info.UserID);
			// Rights are built from the UserID that ChangeUserState stored in Info.
			this.SessionGbl.Rights.DataRight.Initialize(this.SessionGbl.Info.UserID);

			// %26 is the encoded &, so ID stays inside the nested Source value instead of becoming
			// a parameter of WebMainPage.
			if (((SysLoginDataSet)this.Source).IsNewUser)
				this.DefaultPage = "../Library/WebMainPage.aspx?Source=WebUpdatePage.aspx?Source=ChgPwd%26ID=" + SysLoginDataSet.User_ID;
			else this.DefaultPage = "../Library/WebMainPage.aspx?Source=WebInitPage.aspx?Source=HomePage";
			Response.Write("OK" + RedirectPath());
		}
	}
}
