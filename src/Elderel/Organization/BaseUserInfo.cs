/*
 * Describes the user table UR_USERS for the data-set framework: key, column list, a view over
 * V_ALL_USERS, and the checks and lookups applied to user rows. The constructor sets the table and
 * resource settings and then calls Init, which registers field constraints and lookup search
 * fields. Subclasses add page-specific loading and saving on top.
 */
using System;

using Elderel.Library2.Data;

namespace Elderel.Organization
{
    public class BaseUserInfo : XmlDataSet
	{
		public BaseUserInfo()
		{
			TableName = "UR_USERS";
			KeyFields = "USER_ID";
			Fields = "USER_ID, USER_NAME, USER_ORG_ID, USER_LOGIN_NAME, USER_LOGIN_DATE, USER_PHONE, USER_MOBILE, " +
				"USER_EMAIL, USER_WORK_NO, USER_SEX, USER_BIRTHDAY, USER_WORKED, USER_EDUCATION, USER_ORIGIN, " +
				"USER_TITLE, USER_WORK_LIMIT, USER_IDENT_NO, USER_IN_DATE, USER_AREA, USER_ADDRESS, USER_POSTAL, " +
				"USER_ACTIVE, USER_OUT, USER_OUT_DATE, USER_NOTE, " +
				"USER_CREATE_ID, USER_CREATE_DATE, USER_UPDATE_ID, USER_UPDATE_DATE, USER_PASSWD_CHANGE_DATE, " +
				"USER_UNLOCK_DATE, USER_ADMIN, USER_UNUSED1, USER_UNUSED2, USER_UNUSED3, USER_UNUSED4";

            this.TableInfo.ResolveDataSet = this;
            this.ResourceFile = "";
            this.ResourceName = "Resx.Users";//自定义模块名

            // A second table description over V_ALL_USERS. It takes every column and is keyed by
            // USER_ID like the main table.
            ViewInfo = new SQLTableInfo("*", "USER_ID", "V_ALL_USERS", this);

			// Init runs last, after the table and resource settings above are in place.
			Init();
		}

		private void Init()
		{
			// Name, login name and organisation must be non-empty. Each constraint carries a label
			// looked up from RcManager under the column's own name.
			Constraints.Add(new NotEmptyConstraint("UR_USERS", "USER_NAME", RcManager.GetString("USER_NAME")));
			Constraints.Add(new NotEmptyConstraint("UR_USERS", "USER_LOGIN_NAME", RcManager.GetString("USER_LOGIN_NAME")));
			Constraints.Add(new NotEmptyConstraint("UR_USERS", "USER_ORG_ID", RcManager.GetString("USER_ORG_ID")));
			// Maximum lengths per column. For example, USER_IDENT_NO allows at most 18 and
			// USER_POSTAL at most 20.
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_NAME", RcManager.GetString("USER_NAME"), 100));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_LOGIN_NAME", RcManager.GetString("USER_LOGIN_NAME"), 50));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_WORK_NO", RcManager.GetString("USER_WORK_NO"), 64));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_TITLE", RcManager.GetString("USER_TITLE"), 50));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_WORKED", RcManager.GetString("USER_WORKED"), 255));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_PHONE", RcManager.GetString("USER_PHONE"), 50));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_MOBILE", RcManager.GetString("USER_MOBILE"), 50));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_WORK_LIMIT", RcManager.GetString("USER_WORK_LIMIT"), 255));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_IDENT_NO", RcManager.GetString("USER_IDENT_NO"), 18));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_ADDRESS", RcManager.GetString("USER_ADDRESS"), 255));
			Constraints.Add(new StringLengthConstraint("UR_USERS", "USER_POSTAL", RcManager.GetString("USER_POSTAL"), 20));
			// Entry and leaving dates must fall between 1900-01-01 and 2050-01-01.
			Constraints.Add(new DateTimeRangeConstraint("UR_USERS", "USER_IN_DATE", RcManager.GetString("USER_IN_DATE"), 
				DateTime.Parse("1900-01-01"), DateTime.Parse("2050-01-01")));
			Constraints.Add(new DateTimeRangeConstraint("UR_USERS", "USER_OUT_DATE", RcManager.GetString("USER_OUT_DATE"), 
				DateTime.Parse("1900-01-01"), DateTime.Parse("2050-01-01")));
			Constraints.Add(new EmailConstraint("UR_USERS", "USER_EMAIL", RcManager.GetString("USER_EMAIL")));
			// USER_LOGIN_NAME ends up with three checks: non-empty, at most 50 long, and this
			// login-name constraint.
			Constraints.Add(new UsersLoginNameConstraint("UR_USERS", "USER_LOGIN_NAME", RcManager.GetString("USER_LOGIN_NAME")));
			Constraints.Add(new UserBirthdayConstraint("UR_USERS", "USER_BIRTHDAY", RcManager.GetString("USER_BIRTHDAY")));

			// Registers lookup fields, each with a column, a caption and a short code.
			// USER_CREATE_ID and USER_UPDATE_ID share the code UR.
			MidSearchFields.Add("UR_USERS", "USER_ORG_ID", "所属公司", "OG");
			MidSearchFields.Add("UR_USERS", "USER_ORIGIN", "用户籍贯", "SX");
			MidSearchFields.Add("UR_USERS", "USER_AREA", "地区", "SX");
			MidSearchFields.Add("UR_USERS", "USER_CREATE_ID", "创建人", "UR");
			MidSearchFields.Add("UR_USERS", "USER_UPDATE_ID", "修改人", "UR");
		}

		/// <summary>
		/// Keeps the code tables requested by the base class and appends CD_SEX and CD_EDUCATION
		/// after them.
		/// </summary>
		protected override void AddCodeTable(System.Collections.Specialized.StringCollection codeTables)
		{
			base.AddCodeTable (codeTables);

			codeTables.Add ("CD_SEX");
			codeTables.Add ("CD_EDUCATION");
		}
	}
}
