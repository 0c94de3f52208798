// Stand-in for SubSonic 2: only the query, stored-procedure and record members that the organization
// controller and its generated classes call, on MariaDB through MySqlConnector and the "Elderel"
// connection string. Every value goes to the database as a parameter.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using MySqlConnector;

namespace SubSonic
{
    public enum QueryType { Select, Update, Delete }

    public class TableSchema
    {
        public readonly string Name;
        public readonly bool AutoIncrementKey;
        public readonly string[] Keys;

        public TableSchema(string name, bool autoIncrementKey, params string[] keys)
        {
            Name = name;
            AutoIncrementKey = autoIncrementKey;
            Keys = keys;
        }
    }

    internal static class DataService
    {
        internal static MySqlConnection Open()
        {
            MySqlConnection cn = new MySqlConnection(ConfigurationManager.ConnectionStrings["Elderel"].ConnectionString);
            cn.Open();
            return cn;
        }

        internal static DataSet Fill(MySqlCommand cmd)
        {
            DataSet ds = new DataSet();
            new MySqlDataAdapter(cmd).Fill(ds);
            return ds;
        }

        internal static string Param(MySqlCommand cmd, object value)
        {
            string name = "@p" + cmd.Parameters.Count;
            cmd.Parameters.AddWithValue(name, value);
            return name;
        }

        // "`a` = @p0<sep>`b` = @p1"
        internal static string Pairs(MySqlCommand cmd, IEnumerable<KeyValuePair<string, object>> pairs, string separator)
        {
            return string.Join(separator, pairs.Select(p => "`" + p.Key + "` = " + Param(cmd, p.Value)));
        }
    }

    public class Query
    {
        private readonly TableSchema table;
        private readonly List<KeyValuePair<string, object>> wheres = new List<KeyValuePair<string, object>>();
        private readonly List<KeyValuePair<string, object>> settings = new List<KeyValuePair<string, object>>();
        private string orderBy;

        public Query(TableSchema table)
        {
            this.table = table;
        }

        public QueryType QueryType { get; set; }

        public Query ORDER_BY(string columnName)
        {
            orderBy = columnName;
            return this;
        }

        public Query AddWhere(string columnName, object value)
        {
            wheres.Add(new KeyValuePair<string, object>(columnName, value));
            return this;
        }

        public Query AddUpdateSetting(string columnName, object value)
        {
            settings.Add(new KeyValuePair<string, object>(columnName, value));
            QueryType = QueryType.Update;
            return this;
        }

        public int Execute()
        {
            using (MySqlConnection cn = DataService.Open())
                return Command(cn).ExecuteNonQuery();
        }

        public DataSet ExecuteDataSet()
        {
            using (MySqlConnection cn = DataService.Open())
                return DataService.Fill(Command(cn));
        }

        public IDataReader ExecuteReader()
        {
            return Command(DataService.Open()).ExecuteReader(CommandBehavior.CloseConnection);
        }

        private MySqlCommand Command(MySqlConnection cn)
        {
            MySqlCommand cmd = new MySqlCommand("", cn);
            string sql = QueryType == QueryType.Update ? "UPDATE `" + table.Name + "` SET " + DataService.Pairs(cmd, settings, ", ")
                : QueryType == QueryType.Delete ? "DELETE FROM `" + table.Name + "`"
                : "SELECT * FROM `" + table.Name + "`";
            if (wheres.Count > 0)
                sql += " WHERE " + DataService.Pairs(cmd, wheres, " AND ");
            if (orderBy != null)
                sql += " ORDER BY `" + orderBy + "`";
            cmd.CommandText = sql;
            return cmd;
        }
    }

    public class StoredProcedure
    {
        private readonly string name;
        private readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();

        public StoredProcedure(string name)
        {
            this.name = name;
        }

        public void AddParameter(string parameterName, object value)
        {
            parameters.Add(new KeyValuePair<string, object>(parameterName, value));
        }

        public DataSet GetDataSet()
        {
            using (MySqlConnection cn = DataService.Open())
                return DataService.Fill(Command(cn));
        }

        public int Execute()
        {
            using (MySqlConnection cn = DataService.Open())
                return Command(cn).ExecuteNonQuery();
        }

        private MySqlCommand Command(MySqlConnection cn)
        {
            MySqlCommand cmd = new MySqlCommand(name, cn) { CommandType = CommandType.StoredProcedure };
            foreach (KeyValuePair<string, object> p in parameters)
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            return cmd;
        }
    }

    public abstract class ActiveRecord
    {
        private readonly TableSchema schema;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected ActiveRecord(TableSchema schema)
        {
            this.schema = schema;
        }

        public bool IsLoaded { get; private set; }

        protected T GetColumnValue<T>(string columnName)
        {
            object value;
            return values.TryGetValue(columnName, out value) && !(value is DBNull) ? (T)value : default(T);
        }

        protected void SetColumnValue(string columnName, object value)
        {
            values[columnName] = value;
        }

        public void LoadAndCloseReader(IDataReader reader)
        {
            using (reader)
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        values[reader.GetName(i)] = reader.GetValue(i);
                    IsLoaded = true;
                }
        }

        // Inserts a new record (taking back an auto-increment key) or updates a loaded one by its keys.
        public void Save()
        {
            using (MySqlConnection cn = DataService.Open())
            {
                MySqlCommand cmd = new MySqlCommand("", cn);
                // Unlike SubSonic 2, which inserts when the record is new and otherwise updates
                // only the columns marked dirty, this stub chooses an update by IsLoaded and
                // writes every value it holds, key columns included.
                if (IsLoaded)
                {
                    cmd.CommandText = "UPDATE `" + schema.Name + "` SET " + DataService.Pairs(cmd, values, ", ") + " WHERE "
                        + DataService.Pairs(cmd, schema.Keys.Select(k => new KeyValuePair<string, object>(k, values[k])), " AND ");
                    cmd.ExecuteNonQuery();
                    return;
                }
                cmd.CommandText = "INSERT INTO `" + schema.Name + "` (`" + string.Join("`, `", values.Keys) + "`) VALUES ("
                    + string.Join(", ", values.Values.Select(v => DataService.Param(cmd, v))) + ")";
                cmd.ExecuteNonQuery();
                if (schema.AutoIncrementKey)
                    values[schema.Keys[0]] = (int)cmd.LastInsertedId;
                IsLoaded = true;
            }
        }
    }
}
