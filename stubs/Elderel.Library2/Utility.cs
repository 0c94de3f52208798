// Stand-in for the Elderel.Library2 framework (utilities and the lunar calendar): only the members the module calls.
using System;
using System.Data;
using System.Globalization;
using Elderel.Library2.Data;
using MySqlConnector;

namespace Elderel.Library2.Utility
{
	public static class DataSetUtil
	{
		// Runs a SELECT or an UPDATE; no value gives DBNull.
		public static object ExecuteScalar(string sql, MySqlConnection conn) => Db.Scalar(conn, sql);

		public static DataTable CreateDataTable(string tableName, string[] columnNames)
		{
			var t = new DataTable(tableName);
			foreach (string c in columnNames) t.Columns.Add(c);
			return t;
		}
	}

	public static class WebUtil
	{
		public static string GetDefaultStr(string value) => value ?? "";
	}

	public static class StringUtil
	{
		public static bool IsEmpty(string value) => value == null || value.Trim() == "";
	}

	public class LunarDate
	{
		public int Year { get; set; }
		public int Month { get; set; }
		public int Day { get; set; }
		public bool IsLeap { get; set; }
	}

	public static class SolarLunar
	{
		static readonly ChineseLunisolarCalendar calendar = new ChineseLunisolarCalendar();
		static readonly string[] months = { "正", "二", "三", "四", "五", "六", "七", "八", "九", "十", "冬", "腊" };
		static readonly string[] tens = { "初", "十", "廿", "三" };
		static readonly string[] units = { "十", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

		public static void SolarToLunar(DateTime solar, LunarDate lunarOut)
		{
			int year = calendar.GetYear(solar), month = calendar.GetMonth(solar), leap = calendar.GetLeapMonth(year);
			lunarOut.Year = year;
			lunarOut.Day = calendar.GetDayOfMonth(solar);
			lunarOut.IsLeap = month == leap;
			lunarOut.Month = leap > 0 && month >= leap ? month - 1 : month;
		}

		// The name of the lunar day offsetDays after baseLunar: the month's name on its first day, else 初一 to 三十.
		public static string LunarDayInc(DateTime day, LunarDate baseLunar, int offsetDays)
		{
			int leap = calendar.GetLeapMonth(baseLunar.Year);
			int month = leap > 0 && (baseLunar.Month >= leap || baseLunar.IsLeap) ? baseLunar.Month + 1 : baseLunar.Month;
			var lunar = new LunarDate();
			SolarToLunar(calendar.ToDateTime(baseLunar.Year, month, baseLunar.Day, 0, 0, 0, 0).AddDays(offsetDays), lunar);
			if (lunar.Day == 1) return (lunar.IsLeap ? "闰" : "") + months[lunar.Month - 1] + "月";
			if (lunar.Day == 10) return "初十";
			if (lunar.Day == 20) return "二十";
			if (lunar.Day == 30) return "三十";
			return tens[lunar.Day / 10] + units[lunar.Day % 10];
		}
	}
}
