// Stand-in for the Elderel.Library2 framework (the generic data-set pages' flow): only what the module's data sets need.
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;
using MySqlConnector;

namespace Elderel.Library2.Data
{
	public partial class XmlDataSet
	{
		internal const int PageSize = 20;

		string Xsl(PageStyle style)
		{
			string xsl = GetXslFile(style, true);
			return style == PageStyle.Delete && xsl == "" ? "Library/Delete.xslt" : xsl;
		}

		internal bool Allows(PageStyle style)
		{
			switch (style)
			{
				case PageStyle.Insert: return !DisablePage.HasFlag(DisableFunction.Insert) && Xsl(style) != "";
				case PageStyle.Delete: return !DisablePage.HasFlag(DisableFunction.Delete) && (Xsl(PageStyle.Update) != "" || Xsl(PageStyle.Detail) != "");
				case PageStyle.Detail: return !DisablePage.HasFlag(DisableFunction.Detail) && Xsl(style) != "";
				case PageStyle.List: return !DisablePage.HasFlag(DisableFunction.List) && Xsl(style) != "";
				default: return Xsl(style) != "";
			}
		}

		// /Library/Web<Style>Page.aspx?Source=<alias>&ID=<key>&RetURL=<url>: fill, or take the post, check, save and redirect.
		internal void Serve(PageStyle style, string alias, HttpContext ctx)
		{
			HttpRequest req = ctx.Request;
			Alias = alias;
			RetURL = Html.LocalUrl(req.QueryString["RetURL"]);
			Key = req.QueryString["ID"];
			if (SupportFunction && !FunctionRight.Has(FunctionKey))
				throw new ErrorPageException("无权访问", "您没有使用此功能的权限。");
			if (!Allows(style))
				throw new ErrorPageException("页面不可用", "此功能已关闭。");
			bool post = req.HttpMethod == "POST";
			if (style == PageStyle.List) List(req, post);
			else if (post && Save(style, req)) { ctx.Response.Redirect(GetDefaultPage(style, true)); return; }
			else if (!post && style == PageStyle.Insert) FillInsertTables(false);
			else if (!post)
			{
				FillUpdateTables(Key, style);
				if (Tables[TableName] == null || Tables[TableName].Rows.Count == 0) throw new ErrorPageException("记录不存在", "找不到要显示的记录。");
				if (style == PageStyle.Detail) Details();
			}
			ProcessCodeTables();
			MidSearchFields.FillDataSet(this);
			PageValues["Table"] = TableName;
			PageValues["Key"] = Db.Split(KeyFields).FirstOrDefault();
			PageValues["Disable"] = (int)DisablePage;
			foreach (PageStyle s in new[] { PageStyle.Insert, PageStyle.Update, PageStyle.Delete, PageStyle.Detail, PageStyle.List })
				PageValues["Can" + s] = Allows(s) && !(s == PageStyle.Update && DisablePage.HasFlag(DisableFunction.CancelUpdate)) ? 1 : 0;
			Html.Write(ctx, this, Xsl(style), PageValues, ErrorObjects.Count > 0 ? ErrorObjects.ErrorTable : null);
		}

		void Details()
		{
			var sqls = new StringCollection();
			var codes = new StringCollection();
			AddDetailListTable(sqls, codes, Key);
			for (int i = 0; i < sqls.Count; i++) BrowseInfo.ChangeSql(sqls[i], "DETAIL" + i, DbConnection, this);
			LoadCodeTables(codes);
		}

		// Search (SearchField, SearchValue), initial letter (Char), order (Order, Desc) and page (Page) reach FillListTables.
		void List(HttpRequest req, bool post)
		{
			string con = "", field = req["SearchField"], value = req["SearchValue"], ch = req["Char"];
			if (!string.IsNullOrEmpty(value) && Regex.IsMatch(field ?? "", "^[A-Za-z_][A-Za-z0-9_]*$"))
			{
				con = "WHERE " + field + " LIKE @SearchValue ";
				ListParams["SearchValue"] = "%" + value + "%";
			}
			if (!string.IsNullOrEmpty(ch) && CharOrderFieldName != "")
			{
				con += (con == "" ? "WHERE " : "AND ") + CharOrderFieldName + " LIKE @Char ";
				ListParams["Char"] = ch + "%";
			}
			int.TryParse(req["Order"], out int order);
			int.TryParse(req["Page"], out int page);
			string orderBy = GetOrderFieldName(order);
			if (orderBy != "" && req["Desc"] == "1") orderBy += " DESC";
			FillListTables(ViewInfo ?? TableInfo, con, orderBy, page, PageSize, post);
		}

		bool Save(PageStyle style, HttpRequest req)
		{
			PostDataSet = Html.ReadPost(req.Form);
			if (style == PageStyle.Delete)
			{
				FillUpdateTables(Key, style);
				foreach (DataRow r in Tables[TableName].Rows) r.Delete();
			}
			else
			{
				if (style == PageStyle.Insert) FillInsertTables(true);
				else FillUpdateTables(PostDataSet);
				if (Tables[TableName] == null || Tables[TableName].Rows.Count == 0) throw new ErrorPageException("记录不存在", "找不到要修改的记录。");
				Merge();
				SettingConstraints(style == PageStyle.Insert ? UpdateKind.Insert : UpdateKind.Update);
				MidSearchFields.AddConstraints(Constraints, PostDataSet);
				Constraints.CheckFirst(ErrorObjects, PostDataSet);
				try { Constraints.Check(ErrorObjects, PostDataSet); }
				catch (InformationException) { return false; }
			}
			using (MySqlTransaction tx = DbConnection.BeginTransaction())
			{
				ApplyDatas(tx);
				tx.Commit();
			}
			return true;
		}

		// Posted values go into the loaded rows: the master table row by row, other saved tables by key
		// (new keys are added, missing ones deleted). A picker field takes its hidden hd<FIELD> value.
		void Merge()
		{
			foreach (DataTable p in PostDataSet.Tables)
			{
				DataTable t = Tables[p.TableName];
				if (t == null) continue;
				SQLTableInfo info = Infos().FirstOrDefault(i => string.Equals(i.TableName, p.TableName, StringComparison.OrdinalIgnoreCase));
				string[] keys = info == null ? new string[0] : Db.Split(info.KeyFields);
				bool byKey = info != null && info != TableInfo && keys.Length > 0 && keys.All(p.Columns.Contains);
				var seen = new System.Collections.Generic.HashSet<DataRow>();
				for (int i = 0; i < p.Rows.Count; i++)
				{
					DataRow row;
					if (byKey)
					{
						row = t.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && !seen.Contains(r)
							&& keys.All(k => Html.Format(r[k]) == p.Rows[i][k].ToString()));
						if (row == null)
						{
							if (keys.All(k => p.Rows[i][k].ToString().Trim() == "")) continue;
							t.Rows.Add(row = t.NewRow());
						}
						seen.Add(row);
					}
					else if (i < t.Rows.Count) row = t.Rows[i];
					else break;
					SetValues(row, p.Rows[i], i);
				}
				if (byKey)
					foreach (DataRow r in t.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !seen.Contains(r)).ToArray())
						r.Delete();
			}
		}

		void SetValues(DataRow row, DataRow posted, int position)
		{
			DataTable t = row.Table;
			foreach (DataColumn pc in posted.Table.Columns)
			{
				string name = pc.ColumnName, value = posted[pc].ToString();
				if (posted.Table.Columns.Contains("hd" + name)) value = value.Trim() == "" ? "" : posted["hd" + name].ToString();
				if (!t.Columns.Contains(name)) t.Columns.Add(name);
				DataColumn c = t.Columns[name];
				object v = DBNull.Value;
				try
				{
					if (c.DataType == typeof(string)) v = value;
					else if (c.DataType == typeof(bool)) v = value == "1" || value == "on" || value.ToLower() == "true";
					else if (value.Trim() != "") v = Convert.ChangeType(value.Trim(), c.DataType, c.DataType == typeof(DateTime) ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException)
				{
					ErrorObjects.Add(new BaseErrorObject(t.TableName, name, (Constraints.FirstOrDefault(k => k.FieldName == name)?.DisplayName ?? name) + "的格式不正确", position));
					continue;
				}
				if (!Equals(row[c], v)) row[c] = v;
			}
		}
	}
}
