/*
 * Edits SYS_KAOPIN rows. The constructor sets the table, five required fields and four
 * lookup-resolved fields, and turns on the function menu under key '225'. OnUpdating fills in the
 * new key and creator on insert and the updater on update. The page methods pick stylesheets and
 * sort fields by index.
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
	/// KaopinDataSet 的摘要说明。
	/// </summary>
	[DataSet(KaopinDataSet.CLASS_ALIAS_NAME, Description="考评", Author = "hqm", CreateDate = "2004-11-10")]
	public class KaopinDataSet:XmlDataSet
	{
		public const string CLASS_ALIAS_NAME = "Kaopin";

		/// <summary>
		/// 构造函数
		/// </summary>
		public KaopinDataSet()
		{
			this.TableName = "SYS_KAOPIN";
			this.KeyFields = "SK_ID";
			this.Fields = "*";
			base.TableInfo.ResolveDataSet = this;

			//添加非空检查
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN", "SK_USER_ID", "被考评者"));
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN", "SK_KR_ID", "考评原因"));
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN", "SK_DATE", "考评时间"));
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN", "SK_KAOPIN_MAN", "考评人"));
			this.Constraints.Add(new NotEmptyConstraint("SYS_KAOPIN", "SK_FENZHI", "考评分值"));
			//添加中间查询项目
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_USER_ID", "被考评者", "UR");
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_KR_ID", "考评原因", "KR");
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_CREATE_ID", "", "UR");
			this.MidSearchFields.Add("SYS_KAOPIN", "SK_UPDATE_ID", "", "UR");
			
			//设置功能菜单
			this.SupportFunction = true;
			this.FunctionKey = "225";


		}
		/// <summary>
		/// 插入更新前设置主键及创建、修改信息
		/// </summary>
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.Status)
			{
				case UpdateKind.Insert:
					// The key is taken from UniIdProc for this table at insert time, before the
					// row is written.
					e.Row["SK_ID"] = UniIdProc.Execute(this.DbConnection, "SYS_KAOPIN");
					// On insert only the creator and creation date are stamped; the update fields
					// stay as posted.
					e.Row["SK_CREATE_ID"] = this.Info.UserID;
					e.Row["SK_CREATE_DATE"] = DateTime.Now;
					break;
				case UpdateKind.Update:
					e.Row["SK_UPDATE_ID"] = this.Info.UserID;
					e.Row["SK_UPDATE_DATE"] = DateTime.Now;
					break;
			}
		}

		#region 处理页面显示
		/// <summary>
		/// Indexed by PageStyle; positions 0 and 3 name no stylesheet.
		/// </summary>
		private string[] IeXslFiles = new string[ 6 ]{"", "Kaopin/KaopinInsert.xslt", "Kaopin/KaopinUpdate.xslt", "", "Kaopin/KaopinDetail.xslt", "Kaopin/KaopinList.xslt"};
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
			// Index 0 and anything beyond 6 fall back to SK_DATE; for example, 5 sorts by
			// SK_FENZHI.
			if(index < 1 || index >= this.fFieldNames.Length)
				return this.fFieldNames[0];

			return this.fFieldNames[index];
		}
		#endregion

	}
}
