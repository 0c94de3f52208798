/*
 * Checks a login attempt step by step and throws a specific exception at the first failure. The
 * steps are: unknown organization code, cancelled organization, unknown login name, user who has
 * left, too many attempts, a lock still in force, and a wrong password. Organization and user rows
 * are loaded into this dataset's tables, and the user lookup is limited to the organization found
 * first. When the checks pass, ChangeUserState marks the user active, stamps the login time and
 * fills Info.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Elderel.Library2.Data;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;


namespace Elderel.Organization
{
	public class SysLoginDataSet:LoginDataSet
	{
		public SysLoginDataSet() : base()
		{
		}

		/// <summary>
		/// Static, so one value is shared by every instance. ChangeUserState sets it to the ID of
		/// the user just logged in, and WebLoginPage reads it to build the password-change link.
		/// </summary>
		public static string User_ID="";
		/// <summary>
		/// 新用户标记
		/// </summary>
		private bool isNewUser = false;
		public bool IsNewUser
		{
			get 
			{
				return isNewUser;
			}
			set 
			{ 
				isNewUser = value;
			}
		}

		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		protected override void CheckLogin(DataRow row)
		{
			SQLTableInfo tableInfo =
				new SQLTableInfo("ORG_ID, ORG_CODE, ORG_NAME,ORG_ACTIVE", "ORG_ID", "SYS_ORGANIZATION", this);

			//进行 Organization 存在的验证。
			string sqlStr = "WHERE ORG_CODE = '" + SqlEscape(row["ORG_CODE"].ToString().Replace(" ", "")) + "'";
			// Spaces are stripped from the code before the lookup, so "AB 12" matches AB12; the
			// login name below is treated the same way.
			tableInfo.FillData(this, DbConnection, sqlStr);
			if (Tables["SYS_ORGANIZATION"].Rows.Count == 0)
				throw new NoOrganizationException();

			//进行 Organization 是否可用。
			if (Tables["SYS_ORGANIZATION"].Rows[0]["ORG_ACTIVE"].ToString() == "0")
				throw new OrganizationInactiveException();
		
			// Only the first matching organization is used, and its ID limits the user lookup
			// below.
			string orgID = Tables["SYS_ORGANIZATION"].Rows[0]["ORG_ID"].ToString();

			//修改了字段USERS_PASSWD，为 USER_LOGIN_PASSWD，更新了
			SQLTableInfo userTableInfo =
				new SQLTableInfo("USER_ID, USER_ORG_ID, USER_NAME, USER_LOGIN_NAME, USER_LOGIN_PASSWD, USER_LOGIN_DATE, USER_OUT, USER_ACTIVE, USER_UNLOCK_DATE", "USER_ID", "UR_USERS", this);

			// 进行 User 存在的验证。
			sqlStr = String.Format("WHERE USER_ORG_ID = '{0}' AND USER_LOGIN_NAME = '{1}'", 
				orgID, SqlEscape(row["LoginName"].ToString().Replace(" ", "")));
			userTableInfo.FillData(this, DbConnection, sqlStr);
			if (Tables["UR_USERS"].Rows.Count == 0)
				throw new NoLoginNameException();

			DataRow rowUser = Tables["UR_USERS"].Rows[0];
			//进行 User 是否可用。
			if (rowUser["USER_OUT"].ToString() == "1")//已离职
				throw new UserFiredException();

			//验证错误次数是否超过应用的限制值
			if (int.Parse(row["LoginAttempts"].ToString()) >= 6)
			{
				// LoginAttempts must parse as an integer. At six or more, the user is locked for
				// ten minutes and the exception is thrown before the password is checked, so even
				// a correct password is refused.
				ChangeUserState(rowUser, false);
				throw new UserLockedException();
			}

			//用户不激活
			if (rowUser["USER_ACTIVE"].ToString() == "" || rowUser["USER_ACTIVE"].ToString() == "0") 
			{
				// An inactive user with no unlock time stays locked.
				if (rowUser["USER_UNLOCK_DATE"].ToString() == "")
					throw new UserLockedException();

				try 
				{
					// An unlock time still in the future keeps the lock. A past one lets the user
					// go on to the password check, and ChangeUserState then clears the lock.
					DateTime userDate =	DateTime.Parse(rowUser["USER_UNLOCK_DATE"].ToString());
					if (userDate >= DateTime.Now)
						throw new UserLockedException();
				}
				catch (UserLockedException ex) 
				{
					// Passes the lock exception through, so that only a failed date parse becomes
					// UserInfoException below.
					throw ex;
				}
				catch 
				{
					throw new UserInfoException();
				}
			}
			else if (rowUser["USER_ACTIVE"].ToString() != "1")
				return;

			//时间到了，用户状态设置为激活，并且检验用户输入的密码是否正确
			//表示是以前没有记录过，则设置状态，再进来是不会进此分支
			if (rowUser["USER_LOGIN_PASSWD"].ToString() != row["LoginPass"].ToString())
				throw new PasswordInvalidException();

			// An empty USER_LOGIN_DATE means no earlier successful login, so the user is flagged
			// as new. ChangeUserState then writes the login time, so the flag is not set on later
			// logins.
			if (rowUser["USER_LOGIN_DATE"].ToString() == "") 
			{
				IsNewUser = true;
				ChangeUserState(rowUser, true);
			}
			else
			{
				ChangeUserState(rowUser, true);
			}
		}

		private void ChangeUserState(DataRow rowUser, bool isValid)
		{
			string strSQL = "";
			//修改用户状态为“无效”
			if (!isValid)
			{
				// The unlock time is now plus ten minutes, written in the server's default date
				// format inside a quoted literal.
				strSQL = String.Format("UPDATE UR_USERS SET USER_ACTIVE = 0, USER_UNLOCK_DATE = '{0}' WHERE USER_ID = '{1}'", 
					DateTime.Now.AddMinutes(10), rowUser["USER_ID"].ToString());
				DataSetUtil.ExecuteScalar(strSQL, DbConnection);
			}
			else
			{
				// On success the user is reactivated, the login time is recorded and the unlock
				// time is emptied.
				strSQL = String.Format("UPDATE UR_USERS SET USER_ACTIVE = 1, USER_LOGIN_DATE = '{0}', USER_UNLOCK_DATE = '' WHERE USER_ID = '{1}'", 
					DateTime.Now, rowUser["USER_ID"].ToString());
				DataSetUtil.ExecuteScalar(strSQL, DbConnection);
				
				User_ID = rowUser["USER_ID"].ToString();

				//注册用户信息。
				this.Info.IsLogin = true;
				this.Info.UserID = rowUser["USER_ID"];
				// RoleID takes the value of USER_ORG_ID.
				this.Info.RoleID = rowUser["USER_ORG_ID"];
				this.Info.UserName = rowUser["USER_NAME"].ToString();
				this.Info.Encoding = "gb2312";
			}
		}

	}
}
