/*
 * Maintains UR_PART rows with a generated PART_ID and a PART_NAME that must be non-empty, at most
 * 64 characters and unique. The detail page adds a list of the users linked to the part through
 * UR_USERS_PART. Loading the delete page throws an error page while any link remains. Page styles
 * map to XSLT files through IeXslFiles, and both ordering lookups resolve to PART_NAME.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Resources;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;
using Elderel.Organization.Inf;

namespace Elderel.Organization
{
	#region PartDataSet
	/// <summary>
	/// PartDataSet 角色DataSet
	/// </summary>
	[DataSet("PartDataSet", Description = "用户角色", Author = "developer1",  CreateDate="2003-10-29")]
	public class PartDataSet : XmlDataSet
	{
	    public const string CLASS_ALIAS_NAME = "PartDataSet";

		//写构造函数
		public PartDataSet():base()
		{
			this.TableName = "UR_PART";
			this.KeyFields = "PART_ID";
			this.Fields = "PART_ID, PART_NAME, PART_DESC";
			this.TableInfo.ResolveDataSet = this;

			this.ResourceFile = "";
			this.ResourceName = "Resx.Part";

			//设置表的校验
			//不能为空的字符串项
			this.Constraints.Add(new NotEmptyConstraint("UR_PART", "PART_NAME", this.RcManager.GetString("PART_NAME")));
			//长度校验
			this.Constraints.Add(new StringLengthConstraint("UR_PART", "PART_NAME", this.RcManager.GetString("PART_NAME"), 64));
			//值的唯一性校验
			this.Constraints.Add(new UniqueValueConstraint("UR_PART", "PART_NAME", this.RcManager.GetString("PART_NAME")));
		}

		//添加详细列表数据
		protected override void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, System.Object key)
		{
			base.AddDetailListTable(detailTables, detailCodeTables, key);
			//添加角色用户列表
			string mysql = string.Format("SELECT USER_ID, USER_NAME, ORG_NAME FROM UR_USERS, SYS_ORGANIZATION WHERE USER_ID IN (SELECT UP_USER_ID FROM UR_USERS_PART WHERE UP_PART_ID = '{0}') AND USER_ORG_ID = ORG_ID", key.ToString().Replace("'", "''"));
			this.BrowseInfo.ChangeSql(mysql, "UR_PART_USERS", this.DbConnection, this);
		}

		//重载FillUpdateTables
		protected override void FillUpdateTables(System.Object key, PageStyle style)
		{
			base.FillUpdateTables(key, style);
			// The check runs on the delete page load, after the base fill. Any UR_USERS_PART row
			// for the key, even one, throws DeleteErrorException, so the delete cannot continue.
			if(style == PageStyle.Delete)
			{
				string mysql = string.Format("SELECT COUNT(*) AS COUNTS FROM UR_USERS_PART WHERE (UP_PART_ID = '{0}')", key == null ? key : key.ToString().Replace("'", "''"));
				int counts = int.Parse(Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(mysql, DbConnection).ToString());
				if(counts > 0) throw new DeleteErrorException();
			}
		}

		//处理数据
		protected override void OnUpdating(UpdatingEventArgs e)
		{
			switch(e.Status)
			{
				//添加
				case UpdateKind.Inserted:
					// Only inserts are handled. Updates keep their PART_ID and get no extra
					// processing here.
					e.Row["PART_ID"] = UniIdProc.Execute(this.DbConnection, "UR_PART");
					break;
			}
		}
		
		#region 删除时发生错误
		/// <summary>
		/// DeleteErrorException 删除时发生错误
		/// </summary>
		private class DeleteErrorException : ErrorPageException
		{
			/// <summary>
			/// Shown when a part still has users linked to it and a delete is attempted.
			/// </summary>
			public DeleteErrorException()
			{
				this.ErrorBody = "该角色下仍然有用户存在，不能删除。请先删除所有用户再执行此操作";
				this.ErrorTitle = this.PageTitle = "删除错误！";
			}
		}
		#endregion

        #region Attribute输出页面

		//XSLT输出页面文件名
		public override string GetXslFile(PageStyle style, bool isIe)
		{
			// The array position must match the integer value of PageStyle. The delete position is
			// empty.
			return IeXslFiles[(int)style];
		}
        //XSLT输出页面文件名集
        private string[] IeXslFiles = new string[]{"",
			"Part/PartInsert.xslt",			 //插入
			"Part/PartUpdate.xslt", 		//修改
			"" ,		//删除 - SYS
			"Part/PartDetail.xslt",			//详细显示
			"Part/PartList.xslt"	 };			//列表

		#region IXmlWebBrowseDataSet 成员
		//中文首字母排序时使用的OrderBy字段名称
		public override string CharOrderFieldName
		{
			get
			{
				return fFieldNames[0];
			}
		}
		//此方法已过时
		public override string GetOrderFieldName(int index)
		{
			// The array has only two entries, both PART_NAME, so every index gives PART_NAME.
			if(index <1 || index >= fFieldNames.Length)
				return fFieldNames[0];
			else
				return fFieldNames[index];
		}
		//下拉列表时的排序字段
		private string[] fFieldNames = new string[]{		
													   "PART_NAME",
													   "PART_NAME"
												   };
		#endregion

        #endregion
	}
	#endregion
}
