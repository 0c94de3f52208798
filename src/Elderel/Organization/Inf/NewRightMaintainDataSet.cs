/*
 * Replaces the set of functions and sub-functions held by one post. The update page first loads
 * the whole function catalog, the post row and the post's current assignments. On post-back,
 * UpdateOwnTables loads the stored rows again, marks every one deleted and adds one row for each
 * posted ID. UpdateTableInfos then writes both assignment tables. Every SQL filter puts the post
 * ID, passed through SqlEscape, inside quotes.
 */
using System;
using System.Data;

using Elderel.Library2.Data;
using Elderel.Library2.Xml;
using Elderel.Library2.Utility;

namespace Elderel.Organization.Inf
{
	[DataSetAttribute("NewRightMaintain", Description="新的权限维护数据集", Author="wangwu", CreateDate="2003-09-20")]
	public class NewRightMaintainDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "NewRightMaintain";

		/// <summary>
		/// A new instance is built on each UpdateOwnTables call and then added to OtherInfos, so
		/// the commands that write the rows are the ones set up in that call.
		/// </summary>
		private SQLTableInfo fPartFunTableInfo;
		private SQLTableInfo fPartSubFunTableInfo;

		public NewRightMaintainDataSet()
		{
			//设置共用区域的禁用功能。
			base.DisablePage = DisableFunction.InsertShow | DisableFunction.UpdateShow | DisableFunction.ViewShow;
			// ORs PostSearchForm into the flags set on the line above, so all four functions end
			// up disabled.
			base.DisablePage = base.DisablePage | DisableFunction.PostSearchForm;
		}

		private static string SqlEscape(string value)
		{
			// Doubles single quotes so the value stays inside a quoted SQL literal, for example
			// a'b becomes a''b; null comes back as null.
			return value == null ? null : value.Replace("'", "''");
		}

		#region 更新数据

		/// <summary>
		/// 更新数据各表数据
		/// </summary>
		/// <param name="partID">岗位ID</param>
		public void UpdateOwnTables(string partID)
		{
			//功能数据
			fPartFunTableInfo = new SQLTableInfo(
				"PF_PART_ID, PF_FN_ID, PF_IS_FUNC",
				"PF_PART_ID, PF_FN_ID",
				"SYS_PART_FUNC");
			fPartFunTableInfo.SetCommands(AdapterCommand.InsertUpdateDelete, DbConnection);
			// Only this post's rows are loaded, so the deletes below touch no other post.
			fPartFunTableInfo.FillData(this, DbConnection, String.Format("WHERE PF_PART_ID = '{0}'", SqlEscape(partID)));
			//删除岗位功能表
			foreach (DataRow row in Tables["SYS_PART_FUNC"].Rows)
				row.Delete();


			//子功能数据
			fPartSubFunTableInfo = new SQLTableInfo(
				"PSF_PART_ID, PSF_SF_ID, PSF_IS_FUNC",
				"PSF_PART_ID, PSF_SF_ID",
				"SYS_PART_SUB_FUNC");
			fPartSubFunTableInfo.SetCommands(AdapterCommand.InsertUpdateDelete, DbConnection);
			fPartSubFunTableInfo.FillData(this, DbConnection, String.Format("WHERE PSF_PART_ID = '{0}'", SqlEscape(partID)));
			//删除岗位子功能
			foreach (DataRow row in Tables["SYS_PART_SUB_FUNC"].Rows)
				row.Delete();


			//处理此次用户对岗位表功能数据的增加与更新 
			for (int rowIndex = 0; rowIndex < PostDataSet.Tables["SYS_FUNCTION"].Rows.Count; rowIndex++)
			{
				DataRow oldRow = PostDataSet.Tables["SYS_FUNCTION"].Rows[rowIndex];
				// A posted row whose FN_ID is empty adds nothing, so blank lines in the form are
				// ignored.
				if(oldRow["FN_ID"] != null && oldRow["FN_ID"].ToString() != String.Empty)	//排除空记录
				{
					DataTable table = Tables["SYS_PART_FUNC"];
					DataRow newRow = table.NewRow();
					newRow.BeginEdit();
					newRow["PF_PART_ID"] = partID;
					newRow["PF_FN_ID"] = oldRow["FN_ID"];
					newRow.EndEdit();
					table.Rows.Add(newRow);
				}
			}
			//处理此次用户对岗位表子功能数据的增加与更新 
			for (int rowIndex = 0; rowIndex < PostDataSet.Tables["SYS_SUB_FUNC"].Rows.Count; rowIndex++)
			{
				DataRow oldRow = PostDataSet.Tables["SYS_SUB_FUNC"].Rows[rowIndex];
				if(oldRow["SF_ID"] != null && oldRow["SF_ID"].ToString() != String.Empty)	//排除空记录
				{
					DataTable table = Tables["SYS_PART_SUB_FUNC"];
					DataRow newRow = table.NewRow();
					newRow.BeginEdit();
					newRow["PSF_PART_ID"] = partID;
					newRow["PSF_SF_ID"] = oldRow["SF_ID"];
					newRow.EndEdit();
					table.Rows.Add(newRow);
				}
			}

			// Both table infos go into OtherInfos before UpdateTableInfos runs, and they carry the
			// deletes and the new rows made above.
			OtherInfos.Add(fPartFunTableInfo);
			OtherInfos.Add(fPartSubFunTableInfo);
			UpdateTableInfos(OtherInfos);
		}
		#endregion

		public void GetData(string partID)
		{
			// The whole catalog is loaded whatever the post, ordered by layer and then by
			// FN_ORDER; these String.Format calls have no placeholders.
			string funSql = String.Format(@"SELECT FN_ID, FN_NAME, FN_PARENT_ID, FN_IS_LEAF, FN_LAYER FROM SYS_FUNCTION ORDER BY FN_LAYER, FN_ORDER");
			this.BrowseInfo.ChangeSql(funSql, "SYS_FUNCTION", DbConnection, this);

			funSql = String.Format(@"SELECT SF_ID, SF_FN_ID, SF_NAME, SF_NAME_ID FROM SYS_SUB_FUNC");
			this.BrowseInfo.ChangeSql(funSql, "SYS_SUB_FUNC", DbConnection, this);

			// UR_PART gets the rows whose PART_ID matches, and an unknown ID leaves it empty.
			this.BrowseInfo.ChangeSql(String.Format(@"SELECT PART_ID FROM UR_PART WHERE PART_ID = '{0}'", SqlEscape(partID)), "UR_PART", DbConnection, this);
		}

		/// <summary>
		/// 修改岗位权限数据
		/// </summary>
		/// <param name="partID">岗位ID</param>
		public void GetUpdateTablesData(string partID)
		{
			// Loads the catalog first and then the post's current assignments, so one dataset
			// holds both for the update page.
			GetData(partID);

			string funSql = String.Format(@"SELECT PF_PART_ID, PF_FN_ID, PF_IS_FUNC FROM SYS_PART_FUNC WHERE PF_PART_ID = '{0}'", SqlEscape(partID));
			BrowseInfo.ChangeSql(funSql, "SYS_PART_FUNC", DbConnection, this);

			string subFunSql = String.Format(@"SELECT PSF_PART_ID, PSF_SF_ID, PSF_IS_FUNC FROM SYS_PART_SUB_FUNC WHERE PSF_PART_ID = '{0}'", SqlEscape(partID));
			BrowseInfo.ChangeSql(subFunSql, "SYS_PART_SUB_FUNC", DbConnection, this);
		}
	}
}
