/*
 * Maintains the SYS_ORGANIZATION tree through TreeDataSet, using ORG_ID, ORG_PARENT_ID, ORG_LAYER
 * and ORG_IS_LEAF as the tree columns. The constructor registers the validation constraints and
 * the "OG"/"SX" code lookups that the insert, update, move and merge forms check against. Inserts
 * and updates get an ID, a parent default and audit stamps in OnUpdating. Move and merge are
 * two-step: FillMoveData/FillMergeData load one row into an ORG_MOVE or ORG_MERGE table for the
 * form, then Move/Merge validate the posted copy and call the tree routine. Enabling and disabling
 * write ORG_ACTIVE directly and clear several shared lookup caches.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using Elderel.Library2.Data;
using Elderel.Organization.Inf;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;

namespace Elderel.Organization
{
	#region OrganizationDataSet 组织机构DataSet（OrganizationDataSet）
	[DataSet("Organization", Description = "组织机构", Author = "Developer1",  CreateDate="2003-10-30")]
	public class OrganizationDataSet : TreeDataSet
	{
	    public const string CLASS_ALIAS_NAME = "Organization";

		//写构造函数
		public OrganizationDataSet()
            : base("ORG_ID", "ORG_PARENT_ID", "ORG_LAYER", "ORG_IS_LEAF")
		{
			this.DisablePage = DisableFunction.Delete;
			this.TableName = "SYS_ORGANIZATION";
			this.KeyFields = "ORG_ID";
			this.Fields = "ORG_ID,ORG_NAME,ORG_CODE,ORG_CITY,ORG_LEVEL,ORG_LAYER," +
						"ORG_PARENT_ID,ORG_EMAIL_ADDRESS,ORG_POST_CODE,ORG_IS_LEAF," +
						"ORG_MANAGER,ORG_MANAGER_PHONE,ORG_ADDRESS, ORG_BILL_ADDRESS, ORG_TELEPHONE," +
						"ORG_FAX,ORG_UNITE,ORG_ACTIVE,ORG_NOTE," +
						"ORG_CREATE_ID,ORG_CREATE_DATE, ORG_UPDATE_ID, ORG_UPDATE_DATE," + 
						"ORG_UNUSED1, ORG_UNUSED2, ORG_UNUSED3,ORG_UNUSED4";
			this.TableInfo.ResolveDataSet = this;

			this.ResourceFile = "";
			this.ResourceName = "Resx.Organization";

			//设置表的校验
			//不能为空的字符串项
			this.Constraints.Add(new NotEmptyConstraint("SYS_ORGANIZATION", "ORG_NAME", this.RcManager.GetString("ORG_NAME")));
			// ORG_CODE must be non-empty here and unique below, so an insert with a blank or
			// repeated code fails validation.
			this.Constraints.Add(new NotEmptyConstraint("SYS_ORGANIZATION", "ORG_CODE", this.RcManager.GetString("ORG_CODE")));
			//长度校验
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_NAME", this.RcManager.GetString("ORG_NAME"), 100));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_CODE", this.RcManager.GetString("ORG_CODE"), 64));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_MANAGER", this.RcManager.GetString("ORG_MANAGER"), 50));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_MANAGER_PHONE", this.RcManager.GetString("ORG_MANAGER_PHONE"), 50));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_ADDRESS", this.RcManager.GetString("ORG_ADDRESS"), 255));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_BILL_ADDRESS", this.RcManager.GetString("ORG_BILL_ADDRESS"), 255));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_POST_CODE", this.RcManager.GetString("ORG_POST_CODE"), 10));
			this.Constraints.Add(new StringLengthConstraint("SYS_ORGANIZATION", "ORG_TELEPHONE", this.RcManager.GetString("ORG_TELEPHONE"), 50));
			//值的唯一性校验
			this.Constraints.Add(new UniqueValueConstraint("SYS_ORGANIZATION", "ORG_CODE", this.RcManager.GetString("ORG_CODE")));
			//组织机构相关代码编辑字段
			this.MidSearchFields.Add("SYS_ORGANIZATION", "ORG_CITY", this.RcManager.GetString("ORG_CITY"), "SX");
			// The parent field and both DEST_ID fields look up organizations with code "OG".
			// ORG_MOVE and ORG_MERGE are the table names filled by FillMoveData and FillMergeData,
			// so the names must stay in step.
			this.MidSearchFields.Add("SYS_ORGANIZATION", "ORG_PARENT_ID", this.RcManager.GetString("ORG_PARENT_ID"), "OG");
			this.MidSearchFields.Add("ORG_MOVE", "DEST_ID", this.RcManager.GetString("DEST_ID"), "OG");
			this.MidSearchFields.Add("ORG_MERGE", "DEST_ID", this.RcManager.GetString("DEST_ID"), "OG");
		}

		//添加数据表
		protected override void AddCodeTable(StringCollection codeTables)
		{
			base.AddCodeTable (codeTables);
            // Loads CD_ORG_LEVEL in addition to the code tables from the base class, for the
            // ORG_LEVEL field.
            codeTables.Add("CD_ORG_LEVEL");
        }

        //填修改一条记录的数据集
        protected override void FillUpdateTables(System.Object key, PageStyle style)
        {
            base.FillUpdateTables(key, style);
        }

		//填列表显示
		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			// When the role is not "1", the list shows only the row whose ORG_ID equals the role
			// ID and whose parent is not -2. Role "1" sees every top-level row, meaning those with
			// parent -1. The clause is appended directly to sqlCon with its own WHERE.
			if(this.Info.RoleID.ToString() != "1")
			    sqlCon += string.Format("WHERE ORG_ID = '{0}' AND ORG_PARENT_ID <> '-2'", this.Info.RoleID);
			else
                sqlCon += string.Format("WHERE ORG_PARENT_ID = '-1'", this.Info.RoleID);

            // int.MaxValue as page size returns every matching row on one page.
            base.FillListTables(viewInfo, sqlCon, order, pageNumber, int.MaxValue, isPost);
		}

		//添加详细列表数据
		protected override void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, System.Object key)
		{
			base.AddDetailListTable(detailTables, detailCodeTables, key);
			//添加用户列表
			string mysql = string.Format("SELECT USER_ID,USER_NAME,USER_PHONE,USER_MOBILE,USER_EMAIL,USER_TITLE FROM UR_USERS WHERE USER_ORG_ID = '{0}'", key.ToString().Replace("'", "''"));
			detailTables.Add(mysql);
		}

		//处理数据
		protected override void OnUpdating(UpdatingEventArgs e)
		{
            // The "OG" lookup cache is dropped on every update kind, so organization pickers
            // reload after any change.
            MidSearchItem.CancelCache("OG");
			switch(e.Status)
			{
				//添加
				case UpdateKind.Inserted:
					// The new ID comes from UniIdProc for this table. An empty parent becomes -1,
					// which makes the row top-level, and this happens before SetAddedRow so that
					// call sees the final parent.
					e.Row["ORG_ID"] = UniIdProc.Execute(this.DbConnection, "SYS_ORGANIZATION");
					if(StringUtil.IsEmpty(e.Row["ORG_PARENT_ID"].ToString()))
						e.Row["ORG_PARENT_ID"] = -1;
					this.SetAddedRow(e.Row);
					e.Row["ORG_ACTIVE"] = 1;
					// On insert, the creator and the last updater are the same user, and both
					// timestamps get the same moment.
					e.Row["ORG_CREATE_ID"] = e.Row["ORG_UPDATE_ID"] = this.Info.UserID;
					e.Row["ORG_CREATE_DATE"] = e.Row["ORG_UPDATE_DATE"] = System.DateTime.Now;
					break;
				//修改
				case UpdateKind.Updated:
					e.Row["ORG_UPDATE_ID"] = this.Info.UserID;
					e.Row["ORG_UPDATE_DATE"] = System.DateTime.Now;
					break;
			}
		}
		
        #region Attribute输出页面

		//XSLT输出页面文件名
		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
        //XSLT输出页面文件名集
        private string[] IeXslFiles = new string[]{"",
			"Organization/OrganizationInsert.xslt",			 //插入
			"Organization/OrganizationUpdate.xslt", 		//修改
			"" ,		//删除 - SYS
			"Organization/OrganizationDetail.xslt",			//详细显示
			"Organization/OrganizationList.xslt"	 };			//列表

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
        //移动组织机构
        #region 移动组织机构
        public void FillMoveData(string id)
        {
            // Produces one row with an empty DEST_ID for the form to fill. A null id is passed
            // through unchanged, and string.Format writes it as an empty string, giving ORG_ID =
            // ''.
            this.BrowseInfo.ChangeSql(string.Format("SELECT ORG_ID,ORG_NAME,'' AS DEST_ID FROM SYS_ORGANIZATION WHERE  ORG_ID = '{0}'", id == null ? id : id.Replace("'", "''")), "ORG_MOVE", this.DbConnection, this);
        }

        public void Move()
        {
            // The DEST_ID not-empty rule is added only when Move runs, and is joined by the
            // code-lookup constraints built from the posted data. Errors are cleared first so that
            // only this post's failures are reported.
            this.Constraints.Add(new NotEmptyConstraint("ORG_MOVE", "DEST_ID", "目标机构"));
            this.MidSearchFields.AddConstraints(this.Constraints, this.PostDataSet);
            this.ErrorObjects.Clear();

            this.Constraints.CheckFirst(this.ErrorObjects, this.PostDataSet);
            try
            {
                // On an InformationException, a copy of the posted ORG_MOVE table and the error
                // table are added to this dataset before rethrowing, so the form can be shown
                // again with the user's input and messages. MoveTree is not reached.
                this.Constraints.Check(this.ErrorObjects, this.PostDataSet);
            }
            catch (InformationException ex)
            {
                DataTable postTable = this.PostDataSet.Tables["ORG_MOVE"];
                this.Tables.Add(postTable.Copy());

                this.Tables.Add(this.ErrorObjects.ErrorTable);
                throw ex;
            }

            DataTable moveTable = this.PostDataSet.Tables["ORG_MOVE"];
            string moveId = moveTable.Rows[0]["ORG_ID"].ToString();
            // Only the first posted row is used. The destination comes from the hdDEST_ID column,
            // not from DEST_ID.
            string destId = moveTable.Rows[0]["hdDEST_ID"].ToString();
            //调用机构的移动过程
            this.MoveTree(moveId, destId);
        }
        #endregion
        //合并组织机构
        #region 合并组织机构
        public void FillMergeData(string id)
        {
            this.BrowseInfo.ChangeSql(string.Format("SELECT ORG_ID,ORG_NAME,'' AS DEST_ID FROM SYS_ORGANIZATION WHERE  ORG_ID = '{0}'", id == null ? id : id.Replace("'", "''")), "ORG_MERGE", this.DbConnection, this);
        }

        public void Merge()
        {
            // Same validation sequence as Move, applied to the ORG_MERGE table.
            this.Constraints.Add(new NotEmptyConstraint("ORG_MERGE", "DEST_ID", "目标机构"));
            this.MidSearchFields.AddConstraints(this.Constraints, this.PostDataSet);
            this.ErrorObjects.Clear();

            this.Constraints.CheckFirst(this.ErrorObjects, this.PostDataSet);
            try
            {
                this.Constraints.Check(this.ErrorObjects, this.PostDataSet);
            }
            catch (InformationException ex)
            {
                DataTable postTable = this.PostDataSet.Tables["ORG_MERGE"];
                this.Tables.Add(postTable.Copy());

                this.Tables.Add(this.ErrorObjects.ErrorTable);
                throw ex;
            }

            DataTable mergeTable = this.PostDataSet.Tables["ORG_MERGE"];
            string mergeId = mergeTable.Rows[0]["ORG_ID"].ToString();
            string destId = mergeTable.Rows[0]["hdDEST_ID"].ToString();
            //调用机构的合并过程
            this.MergeTree(mergeId, destId, "ORG_UNITE", "ORG_ACTIVE");
        }
        #endregion
        #region 组织机构的有效和无效状态
        /// <summary>
        /// 设置为有效状态
        /// </summary>
        /// <param name="OrgID">组织机构ID</param>
        public void SetOrganizationEnable(string OrgID)
        {

            // The UPDATE runs through ExecuteScalar, and its return value is ignored.
            string mySql = string.Format("Update SYS_ORGANIZATION SET ORG_ACTIVE=1 WHERE ORG_ID='{0}'", OrgID == null ? OrgID : OrgID.Replace("'", "''"));
            Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(mySql, DbConnection);
            //删除该机构ID相关的中间代码
            MidSearchItem.CancelCache("OG");
            //删除该机构ID下的微店下拉列表
            MidSearchItem.CancelCache("WD");
            //删除商家下拉列表
            MidSearchItem.CancelCache("SHOP");
            //删除商家关系下拉列表
            MidSearchItem.CancelCache("SHOP_RELATION");
            //删除大卖场查看的相关列表
            MidSearchItem.CancelCache("CenterViewShop");
            //删除大卖场名称下拉列表
            MidSearchItem.CancelCache("CENTER");
            //删除机构相关的菜单缓寸
            System.Web.HttpContext.Current.Cache.Remove(this.TableInfo.TableName + OrgID);
        }
        /// <summary>
        /// 设置为无效状态
        /// </summary>
        /// <param name="OrgID">组织机构ID</param>
        public void SetOrganizationDisable(string OrgID)
        {
            // A disable is refused while any direct child is active, where ORG_ACTIVE is 1 or
            // NULL. For example, one inactive child plus one child with NULL gives a count of 1,
            // so the exception is thrown before the UPDATE runs.
            string safeOrgID = OrgID == null ? OrgID : OrgID.Replace("'", "''");
            //条件，该组织机构下的有效机构总个数
            string mysql = string.Format("SELECT COUNT(*) AS COUNTS FROM SYS_ORGANIZATION WHERE (ORG_PARENT_ID = '{0}')  AND (ORG_ACTIVE = 1 OR ORG_ACTIVE IS NULL)", safeOrgID);
            int counts = int.Parse(Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(mysql, DbConnection).ToString());
            if (counts > 0) throw new DisableErrorException();
            string mySql = string.Format("Update SYS_ORGANIZATION SET ORG_ACTIVE = 0 WHERE ORG_ID='{0}'", safeOrgID);
            Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(mySql, DbConnection);
            //删除该机构ID相关的中间代码
            MidSearchItem.CancelCache("OG");
            //删除该机构ID下的微店下拉列表
            MidSearchItem.CancelCache("WD");
            //删除商家下拉列表
            MidSearchItem.CancelCache("SHOP");
            //删除商家关系下拉列表
            MidSearchItem.CancelCache("SHOP_RELATION");
            //删除大卖场查看的相关列表
            MidSearchItem.CancelCache("CenterViewShop");
            //删除大卖场名称下拉列表
            MidSearchItem.CancelCache("CENTER");
            // The cache key is the table name joined to the raw OrgID, for example
            // "SYS_ORGANIZATION" + "12". It must match the key used by whatever stores the
            // organization's menu.
            System.Web.HttpContext.Current.Cache.Remove(this.TableInfo.TableName + OrgID);
        }
        /// <summary>
        /// Thrown by SetOrganizationDisable to show an error page saying the organization still has
        /// active sub-organizations.
        /// </summary>
        private class DisableErrorException : ErrorPageException
        {
            public DisableErrorException()
            {
                this.ErrorBody = "该组织机构下仍然有有效机构存在，不能注销。请先注销其所有子机构再执行此操作";
                this.ErrorTitle = this.PageTitle = "注销错误！";
            }
        }
        #endregion
	}
	#endregion
}
