/*
 * Gives the signed-in user a read-only view of SYS_KAOPIN. Insert, update and delete are disabled,
 * and each list query is narrowed to rows whose SK_USER_ID is the session user. It uses the same
 * lookups and sort fields as the editable appraisal data set.
 */
using System.Data;
using System.Data.SqlClient;
using Elderel.Library2.Data;
using Elderel.Library2.Web;
using Elderel.Library2.Utility;


namespace Elderel.Organization
{
	/// <summary>
	/// PersonKaopinDataSet 的摘要说明。
	/// </summary>
	[DataSet(PersonKaopinDataSet.CLASS_ALIAS_NAME, Description="个人查看考评", Author = "hqm", CreateDate = "2004-11-10")]
	public class PersonKaopinDataSet:XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "PersonKaopin";

		/// <summary>
		/// 构造函数
		/// </summary>
		public PersonKaopinDataSet()
		{
			this.DisablePage = DisableFunction.CancelInsert | DisableFunction.CancelUpdate | DisableFunction.CancelDelete;
			this.TableName = "SYS_KAOPIN";
			this.KeyFields = "SK_ID";
			this.Fields = "*";
			base.TableInfo.ResolveDataSet = this;

			this.MidSearchFields.Add("SYS_KAOPIN", "SK_USER_ID", "被考评者", "UR");
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_KR_ID", "考评原因", "KR");
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_CREATE_ID", "", "UR");
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_UPDATE_ID", "", "UR");

		}
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			// An empty condition gets its own WHERE, and any other condition has the user filter
			// appended with AND; for user 12, an empty condition becomes " WHERE SK_USER_ID = 12".
			if(sqlCon == "")
				sqlCon = " WHERE SK_USER_ID = " + this.Info.UserID.ToString();
			else
				sqlCon += string.Format(" AND SK_USER_ID = {0}", this.Info.UserID.ToString());
			base.FillListTables(viewInfo, sqlCon, order, pageNumber, pageSize, isPost);
		}

		#region 处理页面显示
		/// <summary>
		/// Only the detail (4) and list (5) styles have stylesheets, matching the disabled insert
		/// and update pages.
		/// </summary>
		private string[] IeXslFiles = new string[ 6 ]{"", "", "", "", "Kaopin/PersonKaopinDetail.xslt", "Kaopin/PersonKaopinList.xslt"};
		private string[] fFieldNames = new string[7] { "SK_DATE", "SK_DATE", "SK_KAOPIN_MAN", "SK_USER_ID", "SK_KR_ID", "SK_FENZHI", "SK_CREATE_DATE" };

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
			// Index 0 and anything beyond 6 fall back to SK_DATE.
			if(index < 1 || index >= this.fFieldNames.Length)
				return this.fFieldNames[0];

			return this.fFieldNames[index];
		}
		#endregion

	}
}
