/*
 * Shared base for the password-change data sets. It binds the UR_USERS table info to USER_ID, the
 * password and its change date, builds a blank form row for the current user, stamps the change
 * date on update and sends the browser to the home page afterwards. Derived classes load the
 * stored row, set UserOldPwd from it and add their own password constraint.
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
	/// BasePasswdDataSet 的摘要说明。
	/// </summary>
	public class BasePasswdDataSet : XmlDataSet
	{
		private string fUserOldPwd = "";

		public BasePasswdDataSet()
		{
			base.DisablePage = DisableFunction.CancelInsert|DisableFunction.CancelDelete|DisableFunction.IncludeBrowse|DisableFunction.IncludeRoleField;
			base.TableInfo.SetProperties("USER_ID, USER_LOGIN_PASSWD, USER_PASSWD_CHANGE_DATE", "USER_ID", "UR_USERS");
		}

		/// <summary>
		/// Holds the stored password that a derived class reads in its post fill and hands to its
		/// password constraint.
		/// </summary>
		public string UserOldPwd
		{
			get{return fUserOldPwd;}
			set{fUserOldPwd = value;}
		}

		protected override void FillUpdateTables(object key, PageStyle style)
		{
			DataTable urUsers = new DataTable("UR_USERS");
			urUsers.Columns.Add("USER_LOGIN_NAME", typeof(string));
			urUsers.Columns.Add("USER_OLD_PASSWD", typeof(string));
			urUsers.Columns.Add("USER_LOGIN_PASSWD", typeof(string));
			urUsers.Columns.Add("USER_CONFIRM_PASSWD", typeof(string));

			DataRow row = urUsers.NewRow();
			row["USER_LOGIN_NAME"] = DataSetUtil.ExecuteScalar(string.Format("SELECT USER_LOGIN_NAME FROM UR_USERS WHERE USER_ID = '{0}'", base.Info.UserID), base.DbConnection);
			urUsers.Rows.Add(row);
			
			this.Tables.Add(urUsers);
		}

		protected override void OnUpdating(UpdatingEventArgs e)
		{
			UpdateKind kind = e.Status;
			// Inserts and deletes are left untouched; only an update gets the change date.
			if(kind != UpdateKind.Update)
				return;

			//设置修改时间
			e.Row["USER_PASSWD_CHANGE_DATE"] = DateTime.Now;
		}

		public override string GetDefaultPage(PageStyle style, bool isPost)
		{
			return "../Library/WebInitPage.aspx?Source=HomePage";
		}
	}
}
