/*
 * Builds the calendar data behind the home page. The constructor creates DateDescription, with one
 * row per shown day, and DateOther, with one row of navigation dates. SetDate fills both tables
 * for a day, week or month grid around the date given to NowDate. SetData and SetWorkTime are
 * empty hooks that derived classes can use to load entries and working hours. SetXmlData then
 * loads code tables and, for level '05' organisations, the ORG_UNUSED1 status into a BUSY table.
 */
using System;
using System.Data;
using System.Collections.Specialized;

using Elderel.Library2.Utility;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;

namespace Elderel.Organization
{
	using Elderel.Library2.Web;
	/// <summary>
	/// 主页数据源类
	/// </summary>
	public class HomepageDataSet : XmlDataSet
	{
		/// <summary>
		/// 默认构造函数
		/// </summary>
		public HomepageDataSet()
		{
			this.TableName = "UR_USERS";
			this.KeyFields = "USER_ID";
			this.Fields = "USER_ID, USER_ORG_ID, USER_NAME, USER_LOGIN_NAME";
			
			DataTable datedescription = new DataTable("DateDescription");
			datedescription.Columns.Add("Date", typeof(string));
			datedescription.Columns.Add("ChName", typeof(string));
			datedescription.Columns.Add("WeekName", typeof(string));
			datedescription.Columns.Add("LongDate", typeof(string));
			datedescription.Columns.Add("Day", typeof(string));
			this.Tables.Add(datedescription);

			DataTable dateOther = new DataTable("DateOther");
			dateOther.Columns.Add("Now", typeof(string));
			dateOther.Columns.Add("Prev", typeof(string));
			dateOther.Columns.Add("Next", typeof(string));
			dateOther.Columns.Add("FindDate", typeof(string));
			this.Tables.Add(dateOther);
		}
		/// <summary>
		/// 添加编码表设置
		/// </summary>
		/// <param name="codeTables">代码表名称集合</param>
		protected override void AddCodeTable(StringCollection codeTables)
		{
			base.AddCodeTable(codeTables);
			codeTables.Add("CD_BUSY");
		}
		#region 针对数据总说明量计算
		/// <summary>
		/// Indexed by (int)DayOfWeek, which counts from Sunday as 0, so the first entry is Sunday.
		/// </summary>
		private string[] WeekNames = {"星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六"};

		/// <summary>
		/// The date the view is built around; it is set only through NowDate.
		/// </summary>
		private DateTime fTodayDate;
		private CalendarType fCalendarType;
		private string fEditElementName;

		/// <summary>
		/// 当天的上班时刻
		/// </summary>
		private int fStartTime;
		/// <summary>
		/// 当天的下班时刻
		/// </summary>
		private int fEndTime;
		public int StartTime
		{
			get{return this.fStartTime;}
			set{this.fStartTime = value;}
		}
		public int EndTime
		{
			get{return this.fEndTime;}
			set{this.fEndTime = value;}
		}
		/// <summary>
		/// 设置当前日期
		/// </summary>
		public string NowDate
		{
			// DateTime.Parse throws on text it cannot read, which is why HomePage checks the value
			// first.
			set{this.fTodayDate = DateTime.Parse(value);}
		}
		/// <summary>
		/// 设置日历类型
		/// </summary>
		public CalendarType CalendarType
		{
			get{return this.fCalendarType;}
			set{this.fCalendarType = value;}
		}
		/// <summary>
		/// 编辑日期
		/// </summary>
		public string EditElementName
		{
			set{fEditElementName = value;}
		}

		/// <summary>
		/// 设置数据
		/// </summary>
		protected virtual void SetData(CalendarType calendarType, DateTime startDate, DateTime endDate)
		{
		}
		/// <summary>
		/// 设置工作时间
		/// </summary>
		protected virtual void SetWorkTime()
		{
		}

		/// <summary>
		/// Call this once per instance: the day, month and mid-calendar paths add columns to the
		/// tables, and DataTable rejects a second column with the same name.
		/// </summary>
		public void SetDate()
		{
			LunarDate lFirstDay = new LunarDate();
			switch (this.fCalendarType)
			{
				case CalendarType.Day:
					this.SetWorkTime();
					SolarLunar.SolarToLunar(this.fTodayDate, lFirstDay);
					this.Tables["DateDescription"].Rows.Add(this.GetDateDescription(this.fTodayDate, 0, lFirstDay));
					this.Tables["DateOther"].Rows.Add(this.GetDayOtherDesc());
					// The hook gets the shown day as the start and the following day as the end.
					this.SetData(this.fCalendarType, this.fTodayDate, this.fTodayDate.AddDays(1));
					break;
				case CalendarType.Week:
					//算出一星期的第一天的日期
					int temp = (int)this.fTodayDate.DayOfWeek;
					DateTime firstDay = this.fTodayDate.AddDays(-temp);

					//设置数据
					SolarLunar.SolarToLunar(firstDay, lFirstDay);
					for (int i = 0; i < 7; i++)
					{
						// Each row is offset i days from firstDay, with firstDay's lunar date as
						// the base for every offset.
						this.Tables["DateDescription"].Rows.Add(this.GetDateDescription(firstDay, i, lFirstDay));
					}
					this.Tables["DateOther"].Rows.Add(this.GetWeekOtherDesc());
					this.SetData(this.fCalendarType, firstDay, firstDay.AddDays(7));
					break;
				case CalendarType.Month:
				case CalendarType.MidCalendar:
					// Month is added only for grid views, and GetDateDescription fills it under
					// the same condition; it tells which month each grid day belongs to, since the
					// grid pads with days from the adjoining months.
					this.Tables["DateDescription"].Columns.Add("Month", typeof(int));

					int currentMonth = this.fTodayDate.Month;

					// Subtracting Day - 1 gives the first of the month, and stepping back by its
					// DayOfWeek gives the Sunday that opens the grid; a first falling on a
					// Thursday starts the grid four days earlier.
					DateTime firstOfMonth = this.fTodayDate.AddDays(-(this.fTodayDate.Day - 1));
					DateTime tempday = firstOfMonth.AddDays(-((int)firstOfMonth.DayOfWeek));

					SolarLunar.SolarToLunar(tempday, lFirstDay);
					DateTime tempD = firstOfMonth;
					int offset = 0;
					// Whole weeks are added until the day after the last added row leaves the
					// month, giving 4 to 6 weeks. A 28-day month starting on Sunday stops after 4
					// weeks, and a 31-day month starting on Saturday needs 6.
					do
					{
						for (int i = 0; i < 7; i++)
						{
							this.Tables["DateDescription"].Rows.Add(this.GetDateDescription(tempday, offset, lFirstDay));
							offset++;
						}
						tempD = tempday.AddDays(offset);
					}
					while(tempD.Month == currentMonth);

					// MidCalendar fills the grid and navigation row but never calls the SetData
					// hook.
					if(fCalendarType == CalendarType.Month)
					{
						this.Tables["DateOther"].Rows.Add(this.GetMonthOtherDesc());
						this.SetData(this.fCalendarType, firstOfMonth, firstOfMonth.AddMonths(1));
					}
					else
						this.Tables["DateOther"].Rows.Add(this.GetMidCalendarOtherDesc());
					
					break;
			}
		}
		/// <summary>
		/// 根据开始日期及偏移量添加一行指定日期的描述行
		/// </summary>
		/// <param name="basicDate">开始日期</param>
		/// <param name="addValue">偏移量</param>
		/// <param name="firstLunarDate">开始日期的农历日期</param>
		private DataRow GetDateDescription(DateTime basicDate, double addValue, LunarDate firstLunarDate)
		{
			DateTime tempDay = basicDate.AddDays(addValue);

			DataRow row = this.Tables["DateDescription"].NewRow();
			row.BeginEdit();
			row["Date"] = tempDay.ToString("yyyy-M-d");
			if ((int)addValue == 0)
				row["ChName"] = SolarLunar.LunarDayInc(tempDay, firstLunarDate, 0);
			else
				row["ChName"] = SolarLunar.LunarDayInc(tempDay, firstLunarDate, (int)addValue);
			row["WeekName"] = WeekNames[(int) tempDay.DayOfWeek];
			row["LongDate"] = tempDay.ToLongDateString();
			row["Day"] =  tempDay.Day;
			if(fCalendarType == CalendarType.Month || fCalendarType == CalendarType.MidCalendar)
				row["Month"] = tempDay.Month;
			row.EndEdit();

			return row;
		}

		/// <summary>
		/// 设定上下日页面的数据
		/// </summary>
		private DataRow GetDayOtherDesc()
		{
			this.Tables["DateOther"].Columns.Add("StartTime", typeof(int));
			this.Tables["DateOther"].Columns.Add("EndTime", typeof(int));

			DataRow row = this.Tables["DateOther"].NewRow();
			row["Now"] = this.fTodayDate.ToString("yyyy-M-d");
			row["Prev"] = this.fTodayDate.AddDays(-1).ToString("yyyy-M-d");
			row["Next"] = this.fTodayDate.AddDays(1).ToString("yyyy-M-d");
			row["FindDate"] = this.fTodayDate.ToString("yyyy-M-d");
			row["StartTime"] = this.StartTime;
			row["EndTime"] = this.EndTime;
			return row;
		}
		/// <summary>
		/// 设定上下周页面的数据
		/// </summary>
		private DataRow GetWeekOtherDesc()
		{
			// Prev and Next are the Sundays opening the weeks before and after; for a Wednesday
			// (tempday 3), Prev is 10 days back and Next 4 days ahead. Now is the real current
			// date, not fTodayDate.
			int tempday = (int)this.fTodayDate.DayOfWeek;
			DataRow row = this.Tables["DateOther"].NewRow();
			row["Now"] = DateTime.Now.ToString("yyyy-M-d");
			row["Prev"] = this.fTodayDate.AddDays(-7).AddDays(-tempday).ToString("yyyy-M-d");
			row["Next"] = this.fTodayDate.AddDays(7).AddDays(-tempday).ToString("yyyy-M-d");
			row["FindDate"] = this.fTodayDate.ToString("yyyy-M-d");
			return row;		
		}
		/// <summary>
		/// 设定上下月页面的数据
		/// </summary>
		private DataRow GetMonthOtherDesc()
		{
			this.Tables["DateOther"].Columns.Add("Year", typeof(int));
			this.Tables["DateOther"].Columns.Add("Month", typeof(int));

			DataRow row = this.Tables["DateOther"].NewRow();
			row["Now"] = this.fTodayDate.ToString("yyyy-M-d");
			// AddMonths clamps to the last valid day, so stepping from the 31st can land on the
			// 30th or the 28th.
			row["Prev"] = this.fTodayDate.AddMonths(-1).ToString("yyyy-M-d");
			row["Next"] = this.fTodayDate.AddMonths(1).ToString("yyyy-M-d");
			row["FindDate"] = this.fTodayDate.ToString("yyyy-M-d");
			row["Month"] = this.fTodayDate.Month;
			row["Year"] = this.fTodayDate.Year;
			return row;
		}
		/// <summary>
		/// 设定上下月页面的数据
		/// </summary>
		private DataRow GetMidCalendarOtherDesc()
		{
			this.Tables["DateOther"].Columns.Add("Year", typeof(int));
			this.Tables["DateOther"].Columns.Add("Month", typeof(int));

			this.Tables["DateOther"].Columns.Add("PreYear", typeof(string));
			this.Tables["DateOther"].Columns.Add("PreMonth", typeof(string));

			this.Tables["DateOther"].Columns.Add("NextYear", typeof(string));
			this.Tables["DateOther"].Columns.Add("NextMonth", typeof(string));

			this.Tables["DateOther"].Columns.Add("EditElementName", typeof(string));

			DataRow row = this.Tables["DateOther"].NewRow();
			// Prev and Next step one day, while PreMonth/NextMonth and PreYear/NextYear step a
			// month or a year; Now is the real current date.
			row["Now"] = DateTime.Now.ToString("yyyy-M-d");
			row["Prev"] = this.fTodayDate.AddDays(-1).ToString("yyyy-M-d");
			row["Next"] = this.fTodayDate.AddDays(1).ToString("yyyy-M-d");

			row["Month"] = this.fTodayDate.Month;
			row["Year"] = this.fTodayDate.Year;
			
			row["PreMonth"] = this.fTodayDate.AddMonths(-1).ToString("yyyy-M-d");
			row["PreYear"] = this.fTodayDate.AddYears(-1).ToString("yyyy-M-d");
			
			row["NextMonth"] = this.fTodayDate.AddMonths(1).ToString("yyyy-M-d");
			row["NextYear"] = this.fTodayDate.AddYears(1).ToString("yyyy-M-d");
			
			row["EditElementName"] = this.fEditElementName;
			return row;
		}
		#endregion

		public void SetXmlData()
		{
			this.ProcessCodeTables();
			// Only an organisation whose ORG_LEVEL is '05' gets the BUSY table, holding the
			// ORG_UNUSED1 value that ChangeShopStatus writes.
			string level = DataSetUtil.ExecuteScalar("SELECT ORG_LEVEL FROM SYS_ORGANIZATION WHERE ORG_ID = " + this.Info.RoleID.ToString(), this.DbConnection).ToString();
			if(level == "05")
				this.BrowseInfo.ChangeSql("SELECT ORG_UNUSED1 FROM SYS_ORGANIZATION WHERE ORG_ID = " + this.Info.RoleID.ToString(), "BUSY", this.DbConnection, this);
		}
		public void AddWorkFlowList()
		{
		}
				        
	}
}
