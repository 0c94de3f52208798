/*
 * Lists SYS_ORGANIZATION rows limited to ORG_LEVEL '03' by appending that filter to whatever
 * search condition the page built. Sort columns are picked by index from fFieldNames.
 */
using System.Data;

using Elderel.Library2.Data;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// 分公司列表
	/// </summary>
	[DataSet(CenterListDataSet.CLASS_ALIAS_NAME, Description="分公司列表", Author = "Zhaolm", CreateDate = "2003-10-29")]
	public class CenterListDataSet : XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "CenterList";

		private string[] IeXslFiles = new string[6] {"", "", "", "", "", "Organization/CenterList.xslt"};
		private string[] fFieldNames = new string[9] {"ORG_NAME", "ORG_NAME", "ORG_CODE", "ORG_MANAGER", "ORG_MANAGER_PHONE", "ORG_POST_CODE", "ORG_BILL_ADDRESS", "ORG_TELEPHONE", "ORG_FAX"};

		/// <summary>
		/// 构造函数
		/// </summary>
		public CenterListDataSet()
		{
			this.TableName = "SYS_ORGANIZATION";
			this.KeyFields = "ORG_ID";
			this.Fields = "*";
			base.TableInfo.ResolveDataSet = this;
		}

		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			// An empty condition needs its own WHERE; otherwise the filter is joined with AND, so
			// " WHERE X" becomes " WHERE X AND ORG_LEVEL = '03'".
			if(sqlCon == string.Empty)
				sqlCon = " WHERE ORG_LEVEL = '03'";
			else
				sqlCon += " AND ORG_LEVEL = '03'";
			base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return this.IeXslFiles[(int)style];
		}

		public override string CharOrderFieldName
		{
			get{return this.fFieldNames[0];}
		}

		public override string GetOrderFieldName(int index)
		{
			// Index 0 and anything past the last entry fall back to ORG_NAME; for example, 2 gives
			// ORG_CODE and 9 gives ORG_NAME.
			if(index < 1 || index >= this.fFieldNames.Length)
				return this.fFieldNames[0];

			return this.fFieldNames[index];
		}
	}
}
