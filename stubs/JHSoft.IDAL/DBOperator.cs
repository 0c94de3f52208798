// Stand-in for JHSoft.IDAL's data-access operator: only the members the organization library calls,
// on MariaDB through MySqlConnector and the "Elderel" connection string.
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace JHSoft.IDAL
{
    public delegate object ReaderHandler(IDataReader dr);

    public static class DBOperatorFactory
    {
        public static DBOperator GetDBOperator()
        {
            return new DBOperator(ConfigurationManager.ConnectionStrings["Elderel"].ConnectionString);
        }
    }

    public class DBOperator
    {
        private readonly string connectionString;

        internal DBOperator(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public event ReaderHandler SaveIDataReader;

        public void ExecSQLReIDataReader(string sql)
        {
            using (MySqlConnection cn = Open())
            using (MySqlDataReader dr = new MySqlCommand(sql, cn).ExecuteReader())
                SaveIDataReader?.Invoke(dr);
        }

        public DataSet ExecSQLReDataSet(string sql)
        {
            using (MySqlConnection cn = Open())
                return Fill(new MySqlCommand(sql, cn));
        }

        public DataSet ExecProcReDataSet(string procName, object[] values)
        {
            using (MySqlConnection cn = Open())
            {
                MySqlCommand cmd = new MySqlCommand("", cn);
                string[] names = new string[values.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@p" + i;
                    cmd.Parameters.AddWithValue(names[i], values[i]);
                }
                cmd.CommandText = "CALL " + procName + "(" + string.Join(",", names) + ")";
                return Fill(cmd);
            }
        }

        private MySqlConnection Open()
        {
            MySqlConnection cn = new MySqlConnection(connectionString);
            cn.Open();
            return cn;
        }

        private static DataSet Fill(MySqlCommand cmd)
        {
            DataSet ds = new DataSet();
            new MySqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }
}
