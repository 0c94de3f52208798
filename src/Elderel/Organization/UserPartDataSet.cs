/*
 * Edits the set of UR_PART entries assigned to one UR_USERS row. Only the update page is enabled;
 * insert, detail and list are disabled. The keyed fill checks a sub-function right, loads the user
 * and builds the assigned and unassigned code lists for the form. The post fill replaces every
 * UR_USERS_PART row for the user with the comma-separated selection. It also records the user ID,
 * which GetDefaultPage then uses to redirect to the user's detail page.
 */
using System;
using System.Data;
using System.Resources;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;

namespace Elderel.Organization
{
	#region UserPartDataSet UserPartDataSet
	[DataSet("UserPart", Description = "用户拥有的角色", Author = "Developer2",  CreateDate="2003-11-5")]
	public class UserPartDataSet : XmlDataSet
	{
     /// <summary>
     /// Set only by the post fill and read by GetDefaultPage. The post fill must run first, or the
     /// redirect URL has an empty ID.
     /// </summary>
     private string userID = "";
        public const string CLASS_ALIAS_NAME = "UserPart";
        //写构造函数
		public UserPartDataSet():base()
		{
			this.DisablePage = DisableFunction.Insert | DisableFunction.Detail | DisableFunction.List;
			this.TableName = "UR_USERS";
			this.KeyFields = "USER_ID";
            this.Fields = "USER_ID, USER_NAME, USER_LOGIN_NAME, USER_CREATE_ID, USER_CREATE_DATE, USER_UPDATE_ID, USER_UPDATE_DATE";
			this.TableInfo.ResolveDataSet = this;
		}

		//填修改一条记录的数据集
		protected override void FillUpdateTables(object key, PageStyle style)
		{
			// Checks the sub-function right "06"/"26" before any data is loaded.
			this.FunctionRight.CheckSubFunction("06", "26");
			this.TableInfo.SetKeyValueAndFill(this.DbConnection, key, this);
			
			//为角色下拉列表填值
			string mysql = string.Format("SELECT PART_ID CODE_VALUE, PART_NAME CODE_NAME FROM UR_PART WHERE PART_ID IN (SELECT UP_PART_ID FROM UR_USERS_PART WHERE UP_USER_ID = '{0}')", key.ToString().Replace("'", "''"));
			// CD_REG_PART holds the parts already linked to the user, and CD_UNREG_PART holds all
			// the others. Together they cover every UR_PART row.
			this.BrowseInfo.ChangeSql(mysql, "CD_REG_PART", this.DbConnection, this);

			mysql = string.Format("SELECT PART_ID CODE_VALUE, PART_NAME CODE_NAME FROM UR_PART WHERE PART_ID NOT IN (SELECT UP_PART_ID FROM UR_USERS_PART WHERE UP_USER_ID = '{0}')", key.ToString().Replace("'", "''"));
			this.BrowseInfo.ChangeSql(mysql, "CD_UNREG_PART", this.DbConnection, this);
			// A one-row USER_PART table with an empty REG_PART column gives the form a field to
			// post the selection back in.
			DataTable regPartTable = this.Tables.Add("USER_PART");
			regPartTable.Columns.Add("REG_PART");
			regPartTable.Rows.Add(new string[]{""});
		}

        //处理修改的数据集
        protected override void FillUpdateTables(DataSet updateSet)
        {// 用户角色

            // The user ID comes from the first posted row. It is kept for GetDefaultPage and used
            // to reload the user.
            userID = updateSet.Tables[TableName].Rows[0]["USER_ID"].ToString();	
            this.TableInfo.SetKeyValueAndFill(this.DbConnection, userID, this);
            //缓入权限表
            SQLTableInfo partTableInfo = new SQLTableInfo("UP_USER_ID, UP_PART_ID", "UP_USER_ID, UP_PART_ID", "UR_USERS_PART", this);
            // Loads the user's current links, then enables only insert and delete commands,
            // because links are replaced and never edited.
            partTableInfo.FillData(this, this.DbConnection, string.Format("WHERE UP_USER_ID = '{0}'", userID.Replace("'", "''")));
            partTableInfo.SetCommands(AdapterCommand.Insert | AdapterCommand.Delete, this.DbConnection);
            DataTable partTable = this.Tables[partTableInfo.TableName];
            //删除原有记录
            foreach(DataRow row in partTable.Rows)
                row.Delete();
            //插入新记录
            string selectedParts = updateSet.Tables["SELECT_PART"].Rows[0][0].ToString();
            // Empty pieces are dropped, so "3,,5" gives the parts 3 and 5. An empty selection adds
            // nothing, which leaves the user with no parts.
            string[] parts = selectedParts.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
            DataRow newRow;
            for(int n=0; n<parts.Length; n++)
            {
                newRow = partTable.NewRow();
                newRow["UP_USER_ID"] = userID;
                newRow["UP_PART_ID"] = parts[n];
                partTable.Rows.Add(newRow);
            }
            // Registering the table info makes the deletions and new rows part of the save.
            this.OtherInfos.Add(partTableInfo);
        }

        public override string GetDefaultPage(PageStyle style, bool isPost)
        {
            // After a posted update, the user is sent to the detail page for that user. Other
            // cases use the base default.
            if (isPost && style == PageStyle.Update) return "../Library/WebDetailPage.aspx?ID=" + this.userID + "&Source=UsersInfo";
            return base.GetDefaultPage(style, isPost);
        }

        #region Attribute输出页面

        //XSLT输出页面文件名
        public override string GetXslFile(PageStyle style, bool isIe)
        {
            return IeXslFiles[(int)style];
        }
        //XSLT输出页面文件名集
        private string[] IeXslFiles = new string[]{"",
			"",			 //插入
			"UsersInfo/UsersPartUpdate.xslt", 		//修改
			"" ,		//删除 - SYS
			"",			//详细显示
			""	 };			//列表

        #endregion
	}
    #endregion
}
