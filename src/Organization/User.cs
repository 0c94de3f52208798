/*
 * Represents a user from vw_users and works out which departments a role grants. GetRoleDepts
 * builds a comma-separated ID list; ListDepts and ListUsers quote it into a SQL IN list, and
 * GetRoleDeptsXML wraps it as XML through toXML. The department object is loaded lazily from the
 * stored department ID.
 */
using System;
using System.ComponentModel;
using System.Data;
using Organization.Interface;

namespace Organization
{
	public class User : IUser
	{
		private string m_ID;
		private string m_Rank;
		private string m_Name;
		private string m_Department_ID ;
		private IDepartment m_Department;
		/// <summary>
		/// Description defaults to this text and is never read from the database.
		/// </summary>
		private string m_Description = "Common User";
        JHSoft.IDAL.DBOperator dbOperator = JHSoft.IDAL.DBOperatorFactory.GetDBOperator();
		public User(){}
		
		public User(string _userID)
		{
			// m_ID is set only from the row, so if no user matches, ID stays null.
			string sql = "select * from vw_users where userid='{0}'";
			sql = string.Format(sql,(_userID ?? "").Replace("'", "''"));
            dbOperator.SaveIDataReader += getUserAttribute;
            dbOperator.ExecSQLReIDataReader(sql);
		}

        private object getUserAttribute(IDataReader dr)
        {
            if (dr.Read())
            {
                m_ID = dr["UserID"].ToString();
                m_Name = dr["UserName"].ToString();
                m_Department_ID = dr["DEPTID"].ToString();
                m_Rank = dr["POSINAME"].ToString();
            }
            return null;
        }



		#region 属性
		public string ID
		{
			get{return m_ID;}
			set{m_ID = value;}
		}

		public string Name
		{
			get{return m_Name;}
			set{m_Name= value;}
		}

		public string Rank
		{
			get{return m_Rank;}
			set{m_Rank = value;}
		}

		public string Description
		{
			get{return m_Description;}
			set{m_Description = value;}
		}

		public IDepartment Department
		{
			get
			{
				if(m_Department == null)
				{m_Department = new Department(m_Department_ID);}
				return m_Department;
			}
			set
			{m_Department = value;}
		}

		public string DepartmentID
		{
			get{return m_Department_ID;}
			set{m_Department_ID = value;}
		}

		#endregion

        public DataSet ListDepts(string strRoleCode)
        {
            string ids = GetRoleDepts(strRoleCode);
            // Quotes are doubled and each comma becomes a quoted separator, so "D1,D2" turns into
            // 'D1','D2' and an empty list becomes ''.
            ids = "'" + ids.Replace("'", "''").Replace(",", "','") + "'";
            string sql = "select * from vw_Depts where deptID in(" + ids + ")";

            return dbOperator.ExecSQLReDataSet(sql);
        }

        public string GetRoleDepts(string strRoleCode)
        {
            DataSet ds;
            // The stored procedure receives this user's ID and the role code, in that order.
            object[] paras = { this.ID, strRoleCode };

            // The IOA_System role sees every department without calling the procedure.
            if (strRoleCode == "IOA_System")
            {
                ds = dbOperator.ExecSQLReDataSet("select * from vw_Depts");
            }
            else
            {
                ds = dbOperator.ExecProcReDataSet("pt_RoleDepts", paras);
            }
            System.Text.StringBuilder strresult = new System.Text.StringBuilder();
            int i = 0;
            // Only the first column of the first result table is used, joined with commas: rows D1
            // and D2 give "D1,D2", and no rows give an empty string.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string deptid = dr[0].ToString();
                if (i != 0)
                    strresult.Append(",");
                strresult.Append(deptid);
                i++;
            }
            return strresult.ToString();
        }



        public string GetRoleDeptsXML(string strRoleCode)
        {
            string ids = GetRoleDepts(strRoleCode);
            ids = toXML(ids);
            return ids;
        }

        public DataSet ListUsers(string strRole)
        {
            string ids = GetRoleDepts(strRole);
            ids = "'" + ids.Replace("'", "''").Replace(",", "','") + "'";
            // Users whose DeleteFlag is not 0 are excluded.
            string strSql = "select * from vw_Users where deptID in(" + ids + ") and DeleteFlag=0";
            return dbOperator.ExecSQLReDataSet(strSql);
        }


        public static string toXML(string str)
        {
            // After trimming, each comma starts a new record, so "D1,D2" becomes a root holding
            // two record/Dept CDATA elements; blank input returns an empty string with no XML.
            string result = str.Trim();
            if (result != "")
            {
                result = result.Replace(",", "]]></Dept></record><record><Dept><![CDATA[");
                result = "<?xml version=\"1.0\" encoding=\"gb2312\"?><root><record><Dept><![CDATA[" + result + "]]></Dept></record></root>";
            }
            return result;
        }
    }
}
