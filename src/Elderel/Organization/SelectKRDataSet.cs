/*
 * Looks up one SYS_KAOPIN_REASON row by the KR_ID passed as the condition and loads its ID, reason
 * and score into RELATED_VALUE. The score is renamed SK_FENZHI, matching the appraisal field of
 * that name.
 */
using System;
using System.Data;
using System.Data.SqlClient;


using Elderel.Library2.Data;
using Elderel.Library2.Web;
using Elderel.Library2.Utility;

namespace Elderel.Organization
{
	/// <summary>
	/// SelectKRDataSet 的摘要说明。
	/// </summary>
	[DataSet(SelectKRDataSet.CLASS_ALIAS_NAME, Description="选择考评", Author = "hqm", CreateDate = "2004-11-10")]
	public class SelectKRDataSet : SelectItemsBaseDataSet
	{
		public const string CLASS_ALIAS_NAME = "SelectKR";
		public SelectKRDataSet()
		{
		}

		public override void SetData(string condition)
		{
			SQLTableInfo info = new SQLTableInfo();
			string sql = string.Format("SELECT KR_ID,KR_REASON,KR_FENZHI AS SK_FENZHI FROM SYS_KAOPIN_REASON WHERE KR_ID = '{0}'", condition == null ? null : condition.Replace("'", "''"));
			info.ChangeSql(sql, "RELATED_VALUE", base.DbConnection, this);
		}
	}
}
