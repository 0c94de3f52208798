// Stand-in for the Elderel.Library2 framework (data-set base classes): only the members the module calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Resources;
using System.Web;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;
using MySqlConnector;

namespace Elderel.Library2.Data
{
	public class BaseDataSet : System.Data.DataSet
	{
		MySqlConnection conn;

		// Opened on first use, closed when the data set is disposed.
		public MySqlConnection DbConnection => conn ?? (conn = Db.Open());
		public LoginInfo Info => SessionGbl.Current.Info;
		public FunctionRight FunctionRight => SessionGbl.Current.Rights.FunctionRight;

		protected override void Dispose(bool disposing)
		{
			conn?.Dispose();
			conn = null;
			base.Dispose(disposing);
		}
	}

	public partial class XmlDataSet : BaseDataSet
	{
		string resourceName;
		MySqlTransaction work;
		internal Dictionary<string, object> ListParams = new Dictionary<string, object>();
		internal Dictionary<string, object> PageValues = new Dictionary<string, object>();
		internal string Alias, RetURL;
		internal object Key;

		public XmlDataSet()
		{
			TableInfo = new SQLTableInfo { ResolveDataSet = this };
			Constraints = new ConstraintCollection(this);
		}

		public DisableFunction DisablePage { get; set; }
		public string TableName { get => TableInfo.TableName; set => TableInfo.TableName = value; }
		public string KeyFields { get => TableInfo.KeyFields; set => TableInfo.KeyFields = value; }
		public string Fields { get => TableInfo.Fields; set => TableInfo.Fields = value; }
		public SQLTableInfo TableInfo { get; }
		// Lists read through ViewInfo when set; saving always goes through TableInfo.
		public SQLTableInfo ViewInfo { get; set; }
		public SQLTableInfo BrowseInfo { get; } = new SQLTableInfo();
		public string ResourceFile { get; set; }
		public string ResourceName
		{
			get => resourceName;
			set { resourceName = value; RcManager = new ResourceManager(value, GetType().Assembly); }
		}
		public ResourceManager RcManager { get; private set; }
		public ConstraintCollection Constraints { get; }
		public MidSearchFields MidSearchFields { get; } = new MidSearchFields();
		public System.Data.DataSet PostDataSet { get; internal set; }
		public List<SQLTableInfo> OtherInfos { get; } = new List<SQLTableInfo>();
		public List<SQLTableInfo> TableInfoCollection { get; } = new List<SQLTableInfo>();
		public ErrorObjectCollection ErrorObjects { get; } = new ErrorObjectCollection();
		public bool SupportFunction { get; set; }
		public string FunctionKey { get; set; }

		public virtual string CharOrderFieldName => "";
		public virtual string GetOrderFieldName(int index) => "";
		public virtual string GetXslFile(PageStyle style, bool isIe) => "";
		// RetURL, else the saved record's detail page, else the list.
		public virtual string GetDefaultPage(PageStyle style, bool isPost)
		{
			DataRow row = style == PageStyle.Delete ? null : Tables[TableName]?.Rows.Cast<DataRow>().FirstOrDefault();
			return RetURL ?? (row != null && Allows(PageStyle.Detail)
				? "WebDetailPage.aspx?Source=" + Alias + "&ID=" + HttpUtility.UrlEncode(Html.Format(row[Db.Split(KeyFields)[0]]))
				: "WebListPage.aspx?Source=" + Alias);
		}

		protected virtual void AddCodeTable(StringCollection codeTables) { }

		public void ProcessCodeTables()
		{
			var names = new StringCollection();
			AddCodeTable(names);
			LoadCodeTables(names);
		}

		internal void LoadCodeTables(StringCollection names)
		{
			foreach (string name in names)
				BrowseInfo.ChangeSql("SELECT CODE_VALUE, CODE_NAME FROM " + name, name, DbConnection, this);
		}

		protected virtual void FillInsertTables(bool isPost)
		{
			TableInfo.FillData(this, DbConnection, "WHERE 1 = 0");
			Tables[TableName].Rows.Add(Tables[TableName].NewRow());
		}

		protected virtual void FillUpdateTables(object key, PageStyle style) => TableInfo.SetKeyValueAndFill(DbConnection, key, this);

		// On post the key is the page's ID, else the posted master row's key.
		protected virtual void FillUpdateTables(System.Data.DataSet updateSet)
		{
			object key = Key;
			DataTable t = updateSet.Tables[TableName];
			string k = Db.Split(KeyFields)[0];
			if (key == null && t != null && t.Columns.Contains(k)) key = t.Rows[0][k].ToString();
			FillUpdateTables(key, PageStyle.Update);
		}

		protected virtual void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			string from = " FROM " + viewInfo.TableName + " " + sqlCon;
			long count = Convert.ToInt64(ListCommand("SELECT COUNT(*)" + from).ExecuteScalar());
			long pages = Math.Max(1, (count + pageSize - 1) / pageSize);
			long page = Math.Min(Math.Max(1, pageNumber), pages);
			MySqlCommand cmd = ListCommand("SELECT " + viewInfo.Fields + from + (order == "" ? "" : " ORDER BY " + order) + " LIMIT @Skip, @Take");
			cmd.Parameters.AddWithValue("@Skip", (page - 1) * pageSize);
			cmd.Parameters.AddWithValue("@Take", pageSize);
			Db.Load(this, TableName, cmd);
			PageValues["PageNumber"] = page;
			PageValues["PageCount"] = pages;
			PageValues["RecordCount"] = count;
		}

		MySqlCommand ListCommand(string sql)
		{
			var cmd = new MySqlCommand(sql, DbConnection);
			foreach (var p in ListParams) cmd.Parameters.AddWithValue("@" + p.Key, p.Value);
			return cmd;
		}

		protected virtual void AddDetailListTable(StringCollection detailTables, StringCollection detailCodeTables, object key) { }
		protected virtual void OnUpdating(UpdatingEventArgs e) { }
		internal void RaiseUpdating(UpdatingEventArgs e) => OnUpdating(e);
		protected virtual void SettingConstraints(UpdateKind status) { }
		protected virtual void SetUpdateMode(SQLTableInfo info, ref UpdateMode mode) { }

		IEnumerable<SQLTableInfo> Infos() => new[] { TableInfo }.Concat(OtherInfos).Concat(TableInfoCollection);

		protected virtual void ApplyDatas(IDbTransaction transaction)
		{
			string[] keys = Db.Split(KeyFields);
			foreach (SQLTableInfo info in Infos().ToArray())
			{
				UpdateMode mode = 0;
				SetUpdateMode(info, ref mode);
				DataRow master = Tables[TableName]?.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
				DataTable t = Tables[info.TableName];
				if (mode != UpdateMode.IgnoreMaster && info != TableInfo && master != null && t != null)
					foreach (string k in keys.Where(t.Columns.Contains))
						foreach (DataRow r in t.Rows)
							if (r.RowState != DataRowState.Deleted && r[k] == DBNull.Value) r[k] = master[k];
				info.Update(this, (MySqlConnection)transaction.Connection);
			}
		}

		public void UpdateTableInfos(List<SQLTableInfo> infos)
		{
			using (MySqlTransaction tx = DbConnection.BeginTransaction())
			{
				foreach (SQLTableInfo info in infos) info.Update(this, DbConnection);
				tx.Commit();
			}
		}

		// A unit of work that WebXmlHttpPage's Generator.CommitData commits; disposing the data set rolls it back.
		internal void BeginWork() { if (work == null) work = DbConnection.BeginTransaction(); }
		internal void CommitWork() { work?.Commit(); work = null; }
	}

	public class EmptyXmlDataSet : XmlDataSet { }

	public abstract class LoginDataSet : BaseDataSet
	{
		protected LoginDataSet()
		{
			DataTable t = Tables.Add("Login");
			foreach (string c in new[] { "LoginName", "LoginPass", "LoginAttempts" }) t.Columns.Add(c);
		}

		// Throws a LoginException when the posted Login row may not log in.
		protected abstract void CheckLogin(DataRow row);
		internal void Login(DataRow row) => CheckLogin(row);
	}

	// Served as XML by /Library/WebSelectItemsPage.aspx?Source=<alias>&Value=<condition>.
	public abstract class SelectItemsBaseDataSet : BaseDataSet
	{
		public abstract void SetData(string condition);
	}

	// The rows whose parent field equals the page's ID, listed with Library/SelectChild.xslt.
	public class SelectChildCateBaseDataSet : XmlDataSet
	{
		public string FieldNames { set => Fields = value; }
		public string ParentIDField { get; set; }

		protected override void FillListTables(SQLTableInfo viewInfo, string sqlCon, string order, int pageNumber, int pageSize, bool isPost)
		{
			ListParams["ParentID"] = Key ?? "";
			base.FillListTables(viewInfo, (sqlCon == "" ? "WHERE " : sqlCon + "AND ") + ParentIDField + " = @ParentID ", order, pageNumber, pageSize, isPost);
		}

		public override string GetXslFile(PageStyle style, bool isIe) => style == PageStyle.List ? "Library/SelectChild.xslt" : "";
	}

	// A table holding a tree through id, parent (-1 at the top), layer (1 at the top) and leaf (1/0) columns.
	public class TreeDataSet : XmlDataSet
	{
		readonly string id, parent, layer, leaf;

		public TreeDataSet(string idField, string parentIdField, string layerField, string isLeafField)
		{
			id = idField; parent = parentIdField; layer = layerField; leaf = isLeafField;
		}

		object Get(string field, object key) => Db.Scalar(DbConnection, "SELECT " + field + " FROM " + TableName + " WHERE " + id + " = @p0", key);
		void Set(string assignments, params object[] values)
		{
			using (var cmd = Db.Cmd(DbConnection, "UPDATE " + TableName + " SET " + assignments + " WHERE " + id + " = @p0", values)) cmd.ExecuteNonQuery();
		}
		string[] Children(object key)
		{
			var ds = new System.Data.DataSet();
			return Db.Load(ds, "C", Db.Cmd(DbConnection, "SELECT " + id + " FROM " + TableName + " WHERE " + parent + " = @p0", key))
				.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
		}
		void FixLeaf(object key) => Set(leaf + " = @p1", key, Children(key).Length == 0 ? 1 : 0);
		void SetLayer(string key, int value)
		{
			Set(layer + " = @p1", key, value);
			foreach (string child in Children(key)) SetLayer(child, value + 1);
		}
		int LayerOf(string key) => Convert.ToInt32(Get(layer, key));

		void CheckTarget(string moveId, string destId)
		{
			for (string p = destId; p != "" && p != "-1"; p = Get(parent, p).ToString())
				if (p == moveId)
					throw new ErrorPageException("操作错误", "目标不能是该项本身或它的下级。");
		}

		public void SetAddedRow(DataRow row)
		{
			string p = row[parent].ToString();
			row[layer] = p == "-1" ? 1 : LayerOf(p) + 1;
			row[leaf] = 1;
			if (p != "-1") Set(leaf + " = 0", p);
		}

		public void MoveTree(string moveId, string destId)
		{
			CheckTarget(moveId, destId);
			BeginWork();
			object oldParent = Get(parent, moveId);
			Set(parent + " = @p1", moveId, destId);
			SetLayer(moveId, LayerOf(destId) + 1);
			FixLeaf(oldParent);
			FixLeaf(destId);
		}

		// The children go under the target; the merged row records the target and becomes inactive.
		public void MergeTree(string moveId, string destId, string uniteField, string activeField)
		{
			CheckTarget(moveId, destId);
			BeginWork();
			int childLayer = LayerOf(destId) + 1;
			foreach (string child in Children(moveId))
			{
				Set(parent + " = @p1", child, destId);
				SetLayer(child, childLayer);
			}
			Set(uniteField + " = @p1, " + activeField + " = 0, " + leaf + " = 1", moveId, destId);
			FixLeaf(destId);
		}
	}
}
