/*
 * Checks a birthday field on the server. A blank value is accepted. A date from the last day up to
 * the future is rejected, as is a date before the lower bound in the code. Anything that cannot be
 * parsed is also rejected. Each failure stores its message in errorHint, which NewErrorObject then
 * reads.
 */
using System;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;

namespace Elderel.Organization
{
	/// <summary>
	/// UserBirthday 生日约束
	/// </summary>
	public class UserBirthdayConstraint : BaseConstraint
	{
		/// <summary>
		/// The message from the last failed CheckError, used when the error object is built.
		/// </summary>
		string errorHint = "";

		public UserBirthdayConstraint(string tableName, string fieldName, string description) : base(tableName, fieldName, description)
		{
		}

		public override BaseErrorObject NewErrorObject(int position)
		{
			return new UserBirthdayErrorObject(this.TableName, this.FieldName, errorHint, position);
		}
        /// <summary>
        /// 重载DoCheck
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="position">位置</param>
        /// <returns></returns>
        public override bool CheckError(string value, int position)
		{
			try
			{
				// Whitespace-only input counts as empty and passes.
				if(value.Trim() == "")
					return true;
				// The value is compared with now minus one day. At noon, today's date parses to
				// midnight today, which is later, so it is rejected. Yesterday's date parses to
				// midnight yesterday, which is earlier than noon yesterday, so it passes.
				if(DateTime.Parse(value) >= System.DateTime.Now.AddDays(-1))
				{
					errorHint = "生日不能大于当前日期！";
					return false;
				}
				if(DateTime.Parse(value) < DateTime.Parse("1900-01-01"))
				{
					errorHint = "本系统不接受早于1900年1月1日的日期！";
					return false;
				}
				return true;
			}
			catch
			{
				// Any exception, whether from a parse failure or a null value, is reported as a
				// date format error.
				errorHint = "日期格式输入错误！";
				return false;
			}
		}

		/// <summary>
		/// UserBirthdayErrorObject
		/// </summary>
		class UserBirthdayErrorObject : BaseErrorObject
		{
			public UserBirthdayErrorObject(string tableName, string fieldName, string description, int position)
				:base(tableName, fieldName, description, position)
			{
			}
		}

		/// <summary>
		/// 生成JavaScript检验代码
		/// </summary>
		public override string GetJavaScript()
		{
			return string.Empty;
		}
	}
}
