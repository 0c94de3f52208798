/*
 * Models one department row from the vw_depts view and loads its relatives lazily: the parent,
 * child departments and active members are each fetched by their own query on first read, then
 * cached in a field. Every query follows one pattern: single quotes in the ID are doubled, an
 * operator comes from DBOperatorFactory, a private reader callback is attached to SaveIDataReader,
 * and only then is the SQL executed. toDataTable flattens the members into a table.
 */
using System;
using System.Data;
namespace Organization
{
	/// <summary>
	/// This class is used to encapsulate the Department Enity.
	/// </summary>
	public class Department : Organization.Interface.IDepartment
	{
		private string m_ID;
		private string m_Name;
		private int m_Level;
		private string m_Code;
		/// <summary>
		/// Raw parent ID from DeptParentID, which Parent uses to build the parent department on
		/// demand.
		/// </summary>
		private string m_Parent_ID;
		private Organization.Interface.IDepartment m_Parent;
		/// <summary>
		/// Null until Children or Members is first read; once set, the query has run, even if it
		/// returned no rows.
		/// </summary>
		private DepartmentCollection m_Children;
		private UserCollection m_Members;

		public Department(){}
        /// <summary>
        /// 通过部门ID初始化部门
        /// </summary>
        /// <param name="_deptID"></param>
		public Department(string _deptID)
		{
			// The ID is stored before the query, so it stays set even when no row matches.
			m_ID = _deptID;
			string sql = "select * from vw_depts where deptid='{0}'";
			sql = string.Format(sql,(_deptID ?? "").Replace("'", "''"));
            JHSoft.IDAL.DBOperator dbOperator = JHSoft.IDAL.DBOperatorFactory.GetDBOperator();
            // The handler must be attached before ExecSQLReIDataReader, because only
            // getDeptAttribute assigns Name, Level and ParentID.
            dbOperator.SaveIDataReader += getDeptAttribute;
            dbOperator.ExecSQLReIDataReader(sql);
		}

        private object getDeptAttribute(IDataReader dr)
        {
            if (dr.Read())
            {
                m_Name = dr["DeptName"].ToString();
                // DeptSort is unboxed straight to int, so the column must hold a 32-bit integer.
                m_Level = (int)dr["DeptSort"];
                m_Parent_ID = dr["DeptParentID"].ToString();
            }
            return null;
        }

        public DataTable toDataTable()
        {
            DataTable dt = new DataTable("table");
            UserCollection users = Members;
            foreach (User us in users)
            {
                // Columns are added only when the first user is seen, so a department with no
                // members returns a table with no columns.
                if (dt.Columns.Count == 0)
                {
                    dt.Columns.Add("ID");
                    dt.Columns.Add("Name");
                    dt.Columns.Add("Rank");
                    dt.Columns.Add("DeptID");
                    dt.Columns.Add("DeptName");
                }
                DataRow dr = dt.NewRow();
                dr["ID"] = (object)us.ID ?? DBNull.Value;
                dr["Name"] = (object)us.Name ?? DBNull.Value;
                dr["Rank"] = (object)us.Rank ?? DBNull.Value;
                // Users built by getUsersAttribute carry only DepartmentID, so reading Department
                // here constructs a Department and runs one query per row.
                dr["DeptID"] = (object)us.Department.ID ?? DBNull.Value;
                dr["DeptName"] = (object)us.Department.Name ?? DBNull.Value;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 属性
        /// </summary>
        #region 属性
        public string ID
		{
			get
			{ 
				return m_ID;
			}
			set
			{
				m_ID = value;
			}
		}

		public string Name
		{
			get
			{ 
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		public int Level
		{
			get
			{ 
				return m_Level;
			}
			set
			{
				m_Level = value;
			}
		}

		public string Code
		{
			get
			{ 
				return m_Code;
			}
			set
			{
				m_Code = value;
			}
		}

		public Organization.Interface.IDepartment Parent
		{
			get
			{
				// On first read the parent is loaded from m_Parent_ID; a null ID is queried as an
				// empty string.
				if(m_Parent == null)
				{m_Parent = new Department(m_Parent_ID);}
				return m_Parent;
			}
			set
			{
				m_Parent = value;
			}
		}

		public DepartmentCollection Children
		{
			get
			{
				// The collection is created before the query so that getChildDeptAttribute can
				// append to it; the children are rows whose DeptParentID equals this ID.
				if(m_Children == null)
				{
					m_Children = new DepartmentCollection();
					string sql = "Select * from vw_depts Where DeptParentID='{0}'";
					sql = string.Format(sql,(m_ID ?? "").Replace("'", "''"));
                    JHSoft.IDAL.DBOperator dbOperator = JHSoft.IDAL.DBOperatorFactory.GetDBOperator();
                    dbOperator.SaveIDataReader += getChildDeptAttribute;
                    dbOperator.ExecSQLReIDataReader(sql);
				}
				return m_Children;
			}
			set{}
		}

        private object getChildDeptAttribute(IDataReader dr)
        {
            while (dr.Read())
            {
                // Children get ID, Name and parent ID from the row, while Level and Code keep
                // their defaults.
                Department deptTemp = new Department();
                deptTemp.ID = dr["DeptID"].ToString();
                deptTemp.Name = dr["DeptName"].ToString();
                deptTemp.m_Parent_ID = dr["DeptParentID"].ToString();
                m_Children.Add(deptTemp);
            }
            return null;
        }

		public UserCollection Members
		{
			get
			{
				if(m_Members == null)
				{
					m_Members = new UserCollection();
					string sql = "Select * from vw_users Where DeptID='{0}' and deleteFlag=0";
					sql = string.Format(sql,(m_ID ?? "").Replace("'", "''"));
                    JHSoft.IDAL.DBOperator dbOperator = JHSoft.IDAL.DBOperatorFactory.GetDBOperator();
                    dbOperator.SaveIDataReader += getUsersAttribute;
                    dbOperator.ExecSQLReIDataReader(sql);
				}
				return m_Members;
			}
			set{}
		}

        private object getUsersAttribute(IDataReader dr)
        {
            while (dr.Read())
            {
                User userTemp = new User();
                userTemp.ID = dr["UserID"].ToString();
                userTemp.Name = dr["UserName"].ToString();
                userTemp.DepartmentID = dr["DeptID"].ToString();
                userTemp.Rank = dr["PosiName"].ToString();
                m_Members.Add(userTemp);
            }
            return null;
        }

        public string ParentID
        {
            get
            {
                return m_Parent_ID;
            }
            set
            {
                m_Parent_ID = value;
            }
        }

		#endregion



    }
}
