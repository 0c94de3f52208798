/*
 * A personal-profile page over the user table. It loads the row whose USER_ID equals Info.UserID,
 * whatever key the page passes, and stamps the update fields when that row is saved.
 */
using System;
using System.Web;

using Elderel.Library2.Data;

namespace Elderel.Organization
{
	[DataSetAttribute("PersoanlInfo", Description="个人资料",Author="Lihua",CreateDate="2003-11-3")]
	public class PersoanlInfoDataSet : BaseUserInfo
	{
		public const string CLASS_ALIAS_NAME = "PersoanlInfo";

		private string[] IeXslFiles = new string[] 
		{
			"",
			"",
			"UsersInfo/PersoanlInfoUpdate.xslt",
			"",
			"UsersInfo/PersoanlInfoDetail.xslt",
			""
		};

		/// <summary>
		/// Inserting, moving to the previous record and deleting are switched off.
		/// </summary>
		public PersoanlInfoDataSet()
		{
			//insert, repeat, prev, next, delete
			DisablePage = DisableFunction.DisableInsert | DisableFunction.DisablePrev | DisableFunction.DisableDelete;
		}

		protected override void FillUpdateTables(object key, PageStyle style)
		{
			// The key argument is ignored here. Single quotes in the id are doubled before it goes
			// into the WHERE clause.
			TableInfo.FillData(DbConnection, "WHERE USER_ID = '" + Info.UserID.ToString().Replace("'", "''") + "'");
			switch(style)
			{
				case PageStyle.Update:
				case PageStyle.Detail:
					MidSearchFields.FillDataSet(this);
					break;
			}
		}

        /// <summary>
        /// Only updates are stamped; other statuses pass through unchanged.
        /// </summary>
        protected override void OnUpdating(Elderel.Library2.Data.UpdatingEventArgs e)
		{
			switch(e.Status)
			{
				case UpdateKind.Update :
					e.Row["USER_UPDATE_ID"] = Info.UserID;
					e.Row["USER_UPDATE_DATE"] = DateTime.Now;
					break;
			}
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return IeXslFiles[(int)style];
		}
	}
}
