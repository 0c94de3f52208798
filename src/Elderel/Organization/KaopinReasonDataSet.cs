/*
 * Dataset for the table of review reasons and their scores. The constructor sets the table, the
 * key and the non-empty checks on reason and score. OnUpdating gives a row its KR_ID before it is
 * written. The overrides map a page style to its XSLT template and a sort index to a column name.
 */
using Elderel.Library2.Data;
using Elderel.Library2.Xml;
using Elderel.Library2.Web;
using Elderel.Library2.Utility;

using System.Data.OleDb;

namespace Elderel.Organization
{
	[DataSetAttribute("KaopinReason", Description="考评原因", Author="lisi", CreateDate="2003-10-29")]
	public class KaopinReasonDataSet:XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "KaopinReason";

		#region xsl模板文件名
		/// <summary>
		/// Indexed by the integer value of PageStyle. Positions 0 and 3 hold empty strings, and a
		/// value above 5 throws IndexOutOfRangeException.
		/// </summary>
		private string[] IeXslFiles = new string[]
			{
				"",
				"Kaopin/KaopinReasonInsert.xslt",
				"Kaopin/KaopinReasonUpdate.xslt",
				"",
				"Kaopin/KaopinReasonDetail.xslt",
				"Kaopin/KaopinReasonList.xslt"
			};
		#endregion

		#region 字段名
		/// <summary>
		/// Index 0 is both the fallback sort column and the first-letter sort column; index 1 also
		/// sorts by KR_REASON and index 2 by KR_FENZHI.
		/// </summary>
		private string[] fFieldNames = new string[]{"KR_REASON", "KR_REASON", "KR_FENZHI"};																											  
		#endregion

		public KaopinReasonDataSet() : base()
		{
			//初始化TableName属性。数据表名
			this.TableName = "SYS_KAOPIN_REASON";
		
			//初始化KeyFields属性。主关键字段名。多个字段名用逗号做分隔。
			this.KeyFields = "KR_ID";

			//初始化Fields属性。数据表中使用到的字段。用逗号做分隔。
			this.Fields = "*";

			//初始化ResolveTable属性。
			this.TableInfo.ResolveDataSet = this;

			//初始化约束采集器
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN_REASON", "KR_REASON", "考评原因"));
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN_REASON", "KR_FENZHI", "考评分值"));
			
			//初始化功能支持。功能编码。
			this.SupportFunction = true;
			this.FunctionKey = "224";

		}

		/// <summary>
		/// 更新之前执行
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUpdating(UpdatingEventArgs e) 
		{
			if (e.Status == UpdateKind.InsertUpdateBeforeExecute) 
			{
				// The ID is the value UniIdProc.Execute returns for this table, and it is set at
				// the before-execute stage of an insert or update.
				e.Row["KR_ID"] = UniIdProc.Execute(DbConnection, "SYS_KAOPIN_REASON");
			}
		}

		//根据界面类型，得到相应的XSLT文件名
		public override string GetXslFile(PageStyle style, bool isIe) 
		{
			return IeXslFiles[(int)style];
		}

		//获得首字母排序的字段名
		public override string CharOrderFieldName 
		{
			get 
			{
				return fFieldNames[0];
			}
		}
	
		#region 根据排序方式，获取记录排序的字段名
		/// <summary>
		/// 根据排序方式，获取记录排序的字段名
		/// </summary>
		/// <param name="index">排序方式的下标索引</param>
		/// <returns>记录排序的字段名</returns>
		public override string GetOrderFieldName(int index) 
		{
			// Worked example: index 2 gives KR_FENZHI, while 0, 3 or -1 fall back to KR_REASON.
			if (index < 1 || index >= fFieldNames.Length)
			{
				return fFieldNames[0];
			}
			return fFieldNames[index];
		}
		#endregion	
	}
}
