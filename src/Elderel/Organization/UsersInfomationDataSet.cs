/*
 * An administration page for user accounts, built on the shared user definition. It sets defaults
 * for new users and loads one user by key together with lookup data. On save it assigns ids, audit
 * stamps, and the lock and leaving state. Its detail view lists names from UR_PART linked to the
 * user through UR_USERS_PART.
 */
using System;
using System.Data;
using System.Web;

using Elderel.Library2.Data;

namespace Elderel.Organization
{
	[DataSetAttribute("UsersInfo", Description="用户资料",Author="Lihua",CreateDate="2003-10-30")]
    public class UsersInfomationDataSet : BaseUserInfo
	{
		public const string CLASS_ALIAS_NAME = "UsersInfo";

		private string[] IeXslFiles = new string[] 
		{
			"",
			"UsersInfo/UsersInfoInsert.xslt",
			"UsersInfo/UsersInfoUpdate.xslt",
			"",
			"UsersInfo/UsersInfoDetail.xslt",
			"UsersInfo/UsersInfoList.xslt"
		};

		private string[] fFieldNames = new string[] 
		{
			"USER_NAME",
			"USER_NAME",
			"USER_LOGIN_NAME",
			"USER_PHONE",
			"USER_MOBILE",
			"USER_EMAIL",
			"USER_ACTIVE"
		};

		public UsersInfomationDataSet()
		{
			//关闭上一个按钮
			DisablePage = DisableFunction.DisablePrev;
			
			//模块+组+Key
			SupportFunction = true;
			FunctionKey = FunctionKey_User.MaintainUser;
		}

		protected override void FillInsertTables(bool isPost)
		{
			base.FillInsertTables(isPost);

			// Defaults apply only on first display, so posted values are not overwritten. Row 0
			// must exist after the base call.
			if(!isPost)
			{
				DataRow row = Tables[TableName].Rows[0];
				row["USER_ACTIVE"] = 1;
				row["USER_OUT"] = 0;
			}
		}

        protected override void FillUpdateTables(object key, PageStyle style)
		{
			TableInfo.FillData(DbConnection, "WHERE USER_ID = '" + key.ToString().Replace("'", "''") + "'");
			switch(style)
			{
				case PageStyle.Update:
				case PageStyle.Detail:
					MidSearchFields.FillDataSet(this);
					break;
			}
		}

        protected override void OnUpdating(Elderel.Library2.Data.UpdatingEventArgs e)
		{
			// Runs on every save, whatever the status. UR is the code of the creator and updater
			// lookups set up in the base class.
			MidSearchItem.CancelCache("UR");

			switch(e.Status)
			{
				case UpdateKind.Add :
					// A new user whose active value is 0 or empty gets the maximum date as unlock
					// date.
					if(e.Row["USER_ACTIVE"].ToString() == "0" || e.Row["USER_ACTIVE"].ToString() == "")
						e.Row["USER_UNLOCK_DATE"] = DateTime.MaxValue.ToShortDateString();

					//准备数据
					e.Row["USER_ID"] = UniIdProc.Execute(DbConnection, "UR_USERS");

					e.Row["USER_CREATE_ID"] = Info.UserID;
					e.Row["USER_CREATE_DATE"] = DateTime.Now;
					e.Row["USER_UPDATE_ID"] = Info.UserID;
					e.Row["USER_UPDATE_DATE"] = DateTime.Now;
					break;

				case UpdateKind.Update :
					//如果 USER_OUT 选中
					if(e.Row["USER_OUT"].ToString() == "1")
					{
						// Marking a user as left forces the account inactive. It keeps the posted
						// leaving date, or uses today's date when none was posted.
						e.Row["USER_ACTIVE"] = 0;
						e.Row["USER_UNLOCK_DATE"] = DateTime.MaxValue.ToShortDateString();

						string outDate = PostDataSet.Tables[TableName].Rows[0]["USER_OUT_DATE"].ToString();
						e.Row["USER_OUT_DATE"] = ((outDate == "") ? DateTime.Now.ToShortDateString() : outDate);
					}

					// This runs after the leaving block, so a user marked as left (active now 0)
					// still ends with the maximum unlock date. An active user gets a null unlock
					// date.
					if(e.Row["USER_ACTIVE"].ToString() == "1")
						e.Row["USER_UNLOCK_DATE"] = System.DBNull.Value;
					else
						e.Row["USER_UNLOCK_DATE"] = DateTime.MaxValue.ToShortDateString();

					e.Row["USER_UPDATE_ID"] = Info.UserID;
					e.Row["USER_UPDATE_DATE"] = DateTime.Now;
					break;
			}
		}

		protected override void AddDetailListTable(System.Collections.Specialized.StringCollection detailTables,
			System.Collections.Specialized.StringCollection detailCodeTables, object key)
		{
					
			// The user key is embedded after doubling its single quotes.
			string sql = string.Format("SELECT PART_NAME FROM UR_PART " +
				"WHERE PART_ID IN (SELECT UP_PART_ID FROM UR_USERS_PART WHERE UP_USER_ID = '{0}')", key.ToString().Replace("'", "''"));
			
			base.AddDetailListTable(detailTables, detailCodeTables, key);
			BrowseInfo.ChangeSql(sql, "UR_USERS_PART", DbConnection, this);
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}

        public override string CharOrderFieldName
        {
            get
            {
                return fFieldNames[0];
            }
        }

        /// <summary>
        /// Index 1 to 6 picks that entry; anything else falls back to entry 0. For example, 3 gives
        /// USER_PHONE, while 0 or 9 give USER_NAME.
        /// </summary>
        public override string GetOrderFieldName(int index)
        {
            if (index < 1 || index >= fFieldNames.Length)
                return fFieldNames[0];
            else
                return fFieldNames[index];
        }
    }
}
