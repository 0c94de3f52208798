/*
 * Serves a code-table list and its update page, where the master row in CODE_TABLE_LIST names a
 * detail table whose rows are loaded beside the master. When the page is built, the detail rows
 * are loaded into a CODE_TABLE table through BrowseInfo. On post, a CODE_VALUE/CODE_NAME table
 * info for the detail table is registered in TableInfoCollection, and SetUpdateMode marks that
 * table IgnoreMaster when changes are applied. fDetailTableName links the fill step to
 * SetUpdateMode, so a fill has to run before the update.
 */
using System;
using System.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Data;
using Elderel.Library2.Web;

namespace Elderel.BranoNex.CodeTable
{
	[DataSet(CodeTableListDataSet.CLASS_ALIAS_NAME, Description="代码表列表", Author = "陈志远", CreateDate = "2003-6-4")]
	public class CodeTableListDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "CodeTable";
		/// <summary>
		/// Indexed by the PageStyle value; only positions 2 and 5 name a stylesheet, and the others
		/// yield an empty string.
		/// </summary>
		private string[] IeXslFiles = new string[6] {"", "", "CodeTable/CodeTableUpdate.xslt", "", "", "CodeTable/CodeTableList.xslt"};
		/// <summary>
		/// Entry 0 is the fallback sort field, so position 1 repeats it; GetOrderFieldName maps any
		/// index outside 1..2 to entry 0.
		/// </summary>
		private string[] fFieldNames = new string[3] {"DTC_DISPLAY_NAME", "DTC_DISPLAY_NAME", "DTC_DEFAULT_NAME"};
		private string fDetailTableName;

		/// <summary>
		/// 构造函数
		/// </summary>
		public CodeTableListDataSet()
		{
			base.DisablePage = DisableFunction.CancelInsert | DisableFunction.CancelUpdate | DisableFunction.CancelDelete | DisableFunction.IncludeBrowse;
			this.TableName = "CODE_TABLE_LIST";
			this.KeyFields = "DTB_ID";
			this.Fields = "DTB_ID, DTB_TABLE_NAME, DTB_TABLE_TYPE, DTC_DISPLAY_NAME, DTC_DESC, DTC_DEFAULT_VALUE, DTC_DEFAULT_NAME, DTC_MODIFY";
			base.TableInfo.ResolveDataSet = null;
			base.ResourceFile = "";
			base.ResourceName = "Resx.CodeTable";
			this.fDetailTableName = string.Empty;

		}
		protected override void FillUpdateTables(object key, PageStyle style)
		{
			base.TableInfo.SetKeyValueAndFill(base.DbConnection, key, this);

			this.MidSearchFields.FillDataSet(this);
			
			// Reads the detail table name from the first master row; if the key matched no row,
			// indexing Rows[0] throws.
			this.fDetailTableName = this.Tables[this.TableName].Rows[0]["DTB_TABLE_NAME"].ToString().Trim();
			this.BrowseInfo.ChangeSql("SELECT * FROM " + this.fDetailTableName, "CODE_TABLE", base.DbConnection, this);
		}

		protected override void FillUpdateTables(DataSet postDataSet)
		{
			string keyValue = postDataSet.Tables[this.TableName].Rows[0][base.KeyFields].ToString();
			base.TableInfo.SetKeyValueAndFill(base.DbConnection, keyValue, this);
			this.MidSearchFields.FillDataSet(this);
			
			this.fDetailTableName = this.Tables[this.TableName].Rows[0]["DTB_TABLE_NAME"].ToString().Trim();
			SQLTableInfo tableInfo = new SQLTableInfo("CODE_VALUE,CODE_NAME","CODE_VALUE" ,this.fDetailTableName,this);
			
			// WHERE 1=1 selects every row of the detail table before its table info joins the
			// master in TableInfoCollection.
			tableInfo.FillData(this,base.DbConnection,"WHERE 1=1");
			base.TableInfoCollection.Add(tableInfo);
			
		}

		protected override void ApplyDatas(IDbTransaction transaction)
		{
			base.ApplyDatas(transaction);
		}

		protected override void SetUpdateMode(SQLTableInfo info, ref UpdateMode mode)
		{
			// Only the detail table found by the fill is switched to IgnoreMaster; every other
			// table keeps the mode the caller passed in.
			if(info.TableName == this.fDetailTableName)
				mode = UpdateMode.IgnoreMaster;
		}
			
	
		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return this.IeXslFiles[(int)style];
		}

		public override string GetOrderFieldName(int index)
		{
			if(index < 1 || index >= this.fFieldNames.Length)
				return this.fFieldNames[0];

			return this.fFieldNames[index];
		}
	}
}
