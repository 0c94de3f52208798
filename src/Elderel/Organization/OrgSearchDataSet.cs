/*
 * Lists SYS_ORGANIZATION rows for a popup picker, always limited to top-level rows whose
 * ORG_PARENT_ID is -1 and returned in one unpaged list. The delete page is disabled. Only the list
 * page style has an XSLT file. Ordering by first Chinese letter and the older index-based ordering
 * both read from the same fFieldNames array.
 */
using System.Data;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;

namespace Elderel.Organization
{
	#region OrgSearchDataSet 组织机构弹出页面DataSet（OrgSearchDataSet）
	[DataSet("OrgSearch", Description = "组织机构弹出页面", Author = "Developer2",  CreateDate="2003-11-3")]
	public class OrgSearchDataSet : XmlDataSet
	{
	    public const string CLASS_ALIAS_NAME = "OrgSearch";

        //写构造函数
		public OrgSearchDataSet():base()
		{
			this.DisablePage = DisableFunction.Delete;
			this.TableName = "SYS_ORGANIZATION";
			this.KeyFields = "ORG_ID";
			this.Fields = "ORG_ID, ORG_NAME, ORG_CODE, ORG_CITY, ORG_LEVEL, ORG_LAYER, ORG_PARENT_ID, " +
				"ORG_IS_LEAF, ORG_MANAGER, ORG_MANAGER_PHONE, ORG_ADDRESS," +
				"ORG_BILL_ADDRESS, ORG_POST_CODE, ORG_TELEPHONE, " +
				"ORG_UNITE, ORG_ACTIVE, ORG_NOTE, ORG_CREATE_ID, ORG_CREATE_DATE, " +
				"ORG_UPDATE_ID, ORG_UPDATE_DATE, ORG_UNUSED1, ORG_UNUSED2, ORG_UNUSED3, ORG_UNUSED4" ;
			this.TableInfo.ResolveDataSet = this;
		}

        #region 填列表时，显示地级市机构
		//填列表显示
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
            // The parent filter goes after any caller condition. An empty condition becomes "WHERE
            // ORG_PARENT_ID = -1", and "WHERE ORG_CITY='x'" becomes "WHERE ORG_CITY='x' AND
            // ORG_PARENT_ID = -1". The caller's pageSize is replaced by int.MaxValue, so all
            // matching rows come back as one page.
            if (sqlCon == string.Empty)
                sqlCon = "WHERE ORG_PARENT_ID = -1";
            else
                sqlCon += " AND ORG_PARENT_ID = -1";
            //调用父类的方法
            base.FillListTables(viewInfo, sqlCon, order, pageNumber, int.MaxValue, isPost);
		}
        #endregion

        #region Attribute输出页面

		//XSLT输出页面文件名
		public override string GetXslFile(PageStyle style, bool isIe)
		{
			// The array position must equal the integer value of the PageStyle. Here only the list
			// position holds a file, so every other style returns an empty string.
			return IeXslFiles[(int)style];
		}
		//XSLT输出页面文件名集
		private string[] IeXslFiles = new string[]{"",
			"",//插入
			"", 		//修改
			"" ,		//删除 - SYS
			"",			//详细显示
			"UsersInfo/OrgSearch.xslt"	 };			//列表

		#region IXmlWebBrowseDataSet 成员
		//中文首字母排序时使用的OrderBy字段名称
		public override string CharOrderFieldName
		{
			get
			{
				// Entry 0 is ORG_NAME, which is also the fallback used by GetOrderFieldName.
				return fFieldNames[0];
			}
		}
		//此方法已过时
		public override string GetOrderFieldName(int index)
		{
			// Index 0, negative indexes and indexes past the end all fall back to ORG_NAME. For
			// example, 3 gives ORG_CITY and 9 gives ORG_NAME.
			if(index <1 || index >= fFieldNames.Length)
				return fFieldNames[0];
			else
				return fFieldNames[index];
		}
		//下拉列表时的排序字段
		private string[] fFieldNames = new string[]{		
													   "ORG_NAME",
													   "ORG_NAME",
													   "ORG_LEVEL",
													   "ORG_CITY",
													   "ORG_ADDRESS",
													   "ORG_POST_CODE",
													   "ORG_TELEPHONE"
												   };
		#endregion

        #endregion
	}
	#endregion
}
