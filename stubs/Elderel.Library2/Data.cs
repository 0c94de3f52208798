// Stand-in for the Elderel.Library2 framework (enums, attributes, table infos, key counters, picker lists):
// only the members the module calls.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using MySqlConnector;

namespace Elderel.Library2.Data
{
	public enum PageStyle { Insert = 1, Update = 2, Delete = 3, Detail = 4, List = 5 }

	// Names from several versions of the framework share one value per action.
	public enum UpdateKind { Insert = 1, Inserted = 1, Add = 1, InsertUpdateBeforeExecute = 1, Update = 2, Updated = 2 }

	// Insert, Delete, Detail and List switch the page off; the other flags only reach the view (PageInfo/Disable).
	[Flags]
	public enum DisableFunction
	{
		Insert = 1, DisableInsert = 1, CancelInsert = 1, CancelUpdate = 2, Delete = 4, DisableDelete = 4, CancelDelete = 4,
		Detail = 8, List = 16, DisablePrev = 32, InsertShow = 64, UpdateShow = 128, ViewShow = 256, PostSearchForm = 512,
		IncludeBrowse = 1024, IncludeRoleField = 2048
	}

	[Flags]
	public enum AdapterCommand { Insert = 1, Update = 2, Delete = 4, InsertUpdateDelete = 7 }

	// The default (0) copies the master row's key values into empty same-named columns of the other tables before saving them.
	public enum UpdateMode { IgnoreMaster = 1 }

	[AttributeUsage(AttributeTargets.Class)]
	public class DataSetAttribute : Attribute
	{
		public DataSetAttribute(string alias) { Alias = alias; }
		public string Alias { get; }
		public string Description { get; set; }
		public string Author { get; set; }
		public string CreateDate { get; set; }
	}

	public static class FunctionKey_User
	{
		public const string MaintainUser = "223";
	}

	public class LoginInfo
	{
		public bool IsLogin { get; set; }
		public object UserID { get; set; }
		public object RoleID { get; set; }
		public string UserName { get; set; }
		public string Encoding { get; set; }
	}

	public class UpdatingEventArgs : EventArgs
	{
		internal UpdatingEventArgs(UpdateKind status, DataRow row) { Status = status; Row = row; }
		public UpdateKind Status { get; }
		public DataRow Row { get; }
	}

	internal static class Db
	{
		// Commands join the connection's open transaction.
		internal static MySqlConnection Open()
		{
			var b = new MySqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["Elderel"].ConnectionString)
			{ IgnoreCommandTransaction = true };
			var c = new MySqlConnection(b.ConnectionString);
			c.Open();
			return c;
		}

		internal static MySqlCommand Cmd(MySqlConnection conn, string sql, params object[] values)
		{
			var cmd = new MySqlCommand(sql, conn);
			for (int i = 0; i < values.Length; i++)
				cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
			return cmd;
		}

		internal static object Scalar(MySqlConnection conn, string sql, params object[] values)
		{
			using (var cmd = Cmd(conn, sql, values))
				return cmd.ExecuteScalar() ?? DBNull.Value;
		}

		internal static DataTable Load(DataSet ds, string name, MySqlCommand cmd)
		{
			DataTable t = ds.Tables[name];
			if (t == null) t = ds.Tables.Add(name);
			else t.Clear();
			using (cmd) new MySqlDataAdapter(cmd).Fill(t);
			return t;
		}

		internal static string[] Split(string list) =>
			list.Split(',').Select(s => s.Trim()).Where(s => s != "").ToArray();
	}

	public class SQLTableInfo
	{
		string[] columns;
		AdapterCommand commands = AdapterCommand.InsertUpdateDelete;

		public SQLTableInfo() { }
		public SQLTableInfo(string fields, string keyFields, string tableName) { SetProperties(fields, keyFields, tableName); }
		public SQLTableInfo(string fields, string keyFields, string tableName, BaseDataSet resolveDataSet)
			: this(fields, keyFields, tableName) { ResolveDataSet = resolveDataSet; }

		public string Fields { get; internal set; } = "*";
		public string KeyFields { get; internal set; } = "";
		public string TableName { get; internal set; }
		// The data set whose OnUpdating runs for each added or changed row, and that FillData(conn, where) fills.
		public BaseDataSet ResolveDataSet { get; set; }

		public void SetProperties(string fields, string keyFields, string tableName)
		{
			Fields = fields; KeyFields = keyFields; TableName = tableName;
		}

		public void SetCommands(AdapterCommand commands, MySqlConnection conn) { this.commands = commands; }

		public void ChangeSql(string sql, string tableName, MySqlConnection conn, DataSet ds) =>
			Db.Load(ds, tableName, new MySqlCommand(sql, conn));

		public void FillData(DataSet ds, MySqlConnection conn, string whereClause) =>
			Fill(ds, Db.Cmd(conn, "SELECT " + Fields + " FROM " + TableName + " " + whereClause));

		public void FillData(MySqlConnection conn, string whereClause) => FillData(ResolveDataSet, conn, whereClause);

		public void SetKeyValueAndFill(MySqlConnection conn, object key, DataSet ds) =>
			Fill(ds, Db.Cmd(conn, "SELECT " + Fields + " FROM " + TableName + " WHERE " + Db.Split(KeyFields)[0] + " = @p0", key));

		void Fill(DataSet ds, MySqlCommand cmd)
		{
			DataTable t = Db.Load(ds, TableName, cmd);
			columns = t.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
		}

		// Writes the added, changed and deleted rows of the table of this name in ds; values go as parameters.
		internal void Update(DataSet ds, MySqlConnection conn)
		{
			DataTable t = ds.Tables[TableName];
			if (t == null) return;
			string[] keys = Db.Split(KeyFields);
			string[] cols = columns ?? (Fields.Trim() == "*" ? t.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray() : Db.Split(Fields));
			foreach (DataRow row in t.Rows.Cast<DataRow>().ToArray())
			{
				var values = new List<object>();
				string sql;
				if (row.RowState == DataRowState.Added && commands.HasFlag(AdapterCommand.Insert))
				{
					(ResolveDataSet as XmlDataSet)?.RaiseUpdating(new UpdatingEventArgs(UpdateKind.Insert, row));
					string[] set = cols.Where(c => row[c] != DBNull.Value).ToArray();
					values.AddRange(set.Select(c => row[c]));
					sql = "INSERT INTO " + TableName + " (" + string.Join(", ", set) + ") VALUES (" +
						string.Join(", ", set.Select((c, i) => "@p" + i)) + ")";
				}
				else if (row.RowState == DataRowState.Modified && commands.HasFlag(AdapterCommand.Update))
				{
					(ResolveDataSet as XmlDataSet)?.RaiseUpdating(new UpdatingEventArgs(UpdateKind.Update, row));
					string[] set = cols.Where(c => !keys.Contains(c, StringComparer.OrdinalIgnoreCase)
						&& !Equals(row[c, DataRowVersion.Original], row[c])).ToArray();
					if (set.Length == 0) continue;
					values.AddRange(set.Select(c => row[c]));
					sql = "UPDATE " + TableName + " SET " + string.Join(", ", set.Select((c, i) => c + " = @p" + i)) + Where(keys, row, values);
				}
				else if (row.RowState == DataRowState.Deleted && commands.HasFlag(AdapterCommand.Delete))
					sql = "DELETE FROM " + TableName + Where(keys, row, values);
				else continue;
				using (var cmd = Db.Cmd(conn, sql, values.ToArray())) cmd.ExecuteNonQuery();
			}
		}

		static string Where(string[] keys, DataRow row, List<object> values)
		{
			var parts = new List<string>();
			foreach (string k in keys)
			{
				parts.Add(k + " = @p" + values.Count);
				values.Add(row[k, DataRowVersion.Original]);
			}
			return " WHERE " + string.Join(" AND ", parts);
		}
	}

	public class UniIdProc
	{
		// The next key of a table from its SYS_UNI_ID counter.
		public static int Execute(MySqlConnection conn, string tableName)
		{
			using (var cmd = Db.Cmd(conn, "UPDATE SYS_UNI_ID SET UNI_NEXT = LAST_INSERT_ID(UNI_NEXT + 1) WHERE UNI_TABLE = @p0", tableName))
				if (cmd.ExecuteNonQuery() == 0) throw new InvalidOperationException("SYS_UNI_ID has no counter for " + tableName);
			return Convert.ToInt32(Db.Scalar(conn, "SELECT LAST_INSERT_ID()"));
		}
	}

	// The (value, name) list of a picker code, read with SYS_MID_SEARCH.MS_SQL and kept for the rest of the request
	// (or until CancelCache), so a list never outlives what the pages save.
	public class MidSearchItem
	{
		static Dictionary<string, DataTable> Cache => (Dictionary<string, DataTable>)(HttpContext.Current.Items[typeof(MidSearchItem)]
			?? (HttpContext.Current.Items[typeof(MidSearchItem)] = new Dictionary<string, DataTable>()));

		public static void CancelCache(string midSearchCode) => Cache.Remove(midSearchCode);

		internal static DataTable Items(string code, MySqlConnection conn)
		{
			if (Cache.TryGetValue(code, out DataTable t)) return t;
			var ds = new DataSet();
			string sql = Db.Scalar(conn, "SELECT MS_SQL FROM SYS_MID_SEARCH WHERE MS_CODE = @p0", code).ToString();
			t = sql == "" ? new DataTable() : Db.Load(ds, "MID_SEARCH", new MySqlCommand(sql, conn));
			return Cache[code] = t;
		}

		internal static string Name(string code, string value, MySqlConnection conn) =>
			Items(code, conn).Rows.Cast<DataRow>().Where(r => r[0].ToString() == value).Select(r => r[1].ToString()).FirstOrDefault();
	}

	public class MidSearchFields
	{
		readonly List<string[]> fields = new List<string[]>();

		public void Add(string tableName, string fieldName, string displayName, string midSearchCode) =>
			fields.Add(new[] { tableName, fieldName, displayName, midSearchCode });

		// Adds <FIELD>_NAME, the picker's name of each value, beside every registered field.
		public void FillDataSet(BaseDataSet ds)
		{
			foreach (string[] f in fields)
			{
				DataTable t = ds.Tables[f[0]];
				if (t == null || !t.Columns.Contains(f[1])) continue;
				string name = f[1] + "_NAME";
				if (!t.Columns.Contains(name)) t.Columns.Add(name);
				foreach (DataRow r in t.Rows)
					if (r.RowState != DataRowState.Deleted)
						r[name] = MidSearchItem.Name(f[3], r[f[1]].ToString(), ds.DbConnection) ?? "";
			}
		}

		public void AddConstraints(ConstraintCollection constraints, DataSet post)
		{
			foreach (string[] f in fields.Where(f => post.Tables[f[0]] != null))
				constraints.Add(new MidSearchConstraint(f[0], f[1], f[2], f[3]));
		}
	}
}
