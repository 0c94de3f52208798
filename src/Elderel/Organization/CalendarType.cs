namespace Elderel.Organization
{
	/// <summary>
	/// 日历类型 
	/// </summary>
	public enum CalendarType : int
	{
		/// <summary>
		/// The integer values may be stored or passed around, so keep them stable.
		/// </summary>
		Day = 0,
		Week = 1,
		Month = 2,
		/// <summary>
		/// 放在会议通知里使用
		/// </summary>
		MidCalendar = 3,	
	}

}
