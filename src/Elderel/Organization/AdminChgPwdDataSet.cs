/*
 * Lets an administrator set another user's password. When the page is built, it creates an
 * in-memory UR_USERS row holding the target user's ID and login name. On post, it reloads that
 * user's stored row by the posted USER_ID. The stored password becomes UserOldPwd, which
 * SettingConstraints passes to a PasswordConstraint with the last argument false, and the posted
 * ID is kept so GetDefaultPage can return to that user's detail page.
 */
using System;
using System.Data;

using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// 系统管理员修改密码。
	/// </summary>
	[DataSet(AdminChgPwdDataSet.CLASS_ALIAS_NAME, Description="修改密码(系统管理员修改密码)", Author = "Liuhx", CreateDate = "2003-10-31")]
	public class AdminChgPwdDataSet : BasePasswdDataSet
	{
		public const string CLASS_ALIAS_NAME = "AdminChgPwd";
		private string userID = string.Empty;

		public AdminChgPwdDataSet()
		{
		}

		protected override void FillUpdateTables(object key, PageStyle style)
		{
			DataTable urUsers = new DataTable("UR_USERS");
			urUsers.Columns.Add("USER_ID",typeof(string));
			urUsers.Columns.Add("USER_LOGIN_NAME",typeof(string));
			urUsers.Columns.Add("USER_LOGIN_PASSWD",typeof(string));
			urUsers.Columns.Add("USER_CONFIRM_PASSWD",typeof(string));

			DataRow row = urUsers.NewRow();
			row["USER_ID"] = key.ToString();
			// Quotes in the key are doubled so it stays inside the string literal; the scalar is
			// that user's login name.
			row["USER_LOGIN_NAME"] = DataSetUtil.ExecuteScalar(string.Format("SELECT USER_LOGIN_NAME FROM UR_USERS WHERE USER_ID = '{0}'", key.ToString().Replace("'", "''")), base.DbConnection);
			urUsers.Rows.Add(row);

			this.Tables.Add(urUsers);
		}

		protected override void FillUpdateTables(DataSet updateSet)
		{	
			//获取主键
			userID = this.PostDataSet.Tables[this.TableName].Rows[0]["USER_ID"].ToString();
			
			//根据当前用户取主
			base.TableInfo.SetKeyValueAndFill(this.DbConnection, userID, this);
			UserOldPwd = Tables[TableName].Rows[0]["USER_LOGIN_PASSWD"].ToString();			
		}

		protected override void SettingConstraints(UpdateKind status)
		{
			this.Constraints.Add(new PasswordConstraint("UR_USERS", "USER_LOGIN_PASSWD", this.UserOldPwd, false));
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return "UsersInfo\\ChangePassAdmin.xslt";
		}

		public override string GetDefaultPage(PageStyle style, bool isPost)
		{
			// userID is set only by the post fill, so the detail link carries the user that was
			// just posted.
			if (isPost)
				return "../Library/WebDetailPage.aspx?Source=UsersInfo&ID=" + userID;

			return base.GetDefaultPage (style, isPost);
		}
	}
}
