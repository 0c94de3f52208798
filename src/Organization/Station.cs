/*
 * Represents a station row, loaded by ID through the same pattern as Rank: attach a callback, then
 * execute, with a new operator for each constructor call.
 */
using System;
using System.Data;

namespace Organization
{
	public class Station
	{
		private string m_ID;
		private string m_Name;
		private string m_Description;

		public Station()
		{
		}

		public Station(string _RankID)
		{
			m_ID = _RankID;
			// The argument is matched against the PosiID column, while the callback reads
			// statName, statDesc and statID.
			string sql = "select * from Station where PosiID='{0}'";
			sql = string.Format(sql,(_RankID ?? "").Replace("'", "''"));
            JHSoft.IDAL.DBOperator dbOperator = JHSoft.IDAL.DBOperatorFactory.GetDBOperator();
            dbOperator.SaveIDataReader += getStationAttribute;
            dbOperator.ExecSQLReIDataReader(sql);
		}

        private object getStationAttribute(IDataReader dr)
        {
            // Only the first row is read; without one, the fields keep the argument ID and a null
            // name and description.
            if (dr.Read())
            {
                m_Name = dr["statName"].ToString();
                m_Description = dr["statDesc"].ToString();
                m_ID = dr["statID"].ToString();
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
