/*
 * Represents a position row from the Positions table. The constructor taking an ID loads one row
 * through a reader callback, while getAllRank returns every position with delFlag=0, sorted by
 * name. Both use the operator that the field initializer creates once per instance.
 */
using System;
using System.Data;
using JHSoft.IDAL;

namespace Organization
{
	public class Rank
	{
		private string m_ID;
		private string m_Name;
		private string m_Description;
        JHSoft.IDAL.DBOperator dbOperator = JHSoft.IDAL.DBOperatorFactory.GetDBOperator();

		public Rank()
		{
		}
		public DataSet getAllRank()	
		{			
				string sql = "select * from Positions where delFlag=0 order by posiname asc";			
                DataSet ds = dbOperator.ExecSQLReDataSet(sql);			
				return ds;			
		}				
		/// <summary>
		/// m_ID is set from the argument first and overwritten by PosiID if a row is found; with no
		/// match, Name and Description stay null.
		/// </summary>
		public Rank(string _RankID)
		{
			m_ID = _RankID;
			string sql = "select * from Positions where PosiID='{0}' order by posiname asc";
			sql = string.Format(sql,(_RankID ?? "").Replace("'", "''"));
            dbOperator.SaveIDataReader += getPosiAttribute;
            dbOperator.ExecSQLReIDataReader(sql);
		}

        private object getPosiAttribute(IDataReader dr)
        {
            if (dr.Read())
            {
                m_Name = dr["PosiName"].ToString();
                m_Description = dr["PosiDesc"].ToString();
                m_ID = dr["PosiID"].ToString();
            }
            return null;
        }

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

		public string Description
		{
			get
			{ 
				return m_Description;
			}
			set
			{
				m_Description = value;
			}
		}
		#endregion	

	}
}
