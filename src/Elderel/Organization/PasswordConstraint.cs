/*
 * Validates a posted password change by reading the first UR_USERS row of the posted data rather
 * than the value passed in. When needCheckOld is true, the old password must equal realPwd. The
 * login password must also match its confirmation. CheckError records which rule failed in
 * errorInfo, and NewErrorObject reads it to build the error, so it must be called after
 * CheckError.
 */
using System.Data;
using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;

namespace Elderel.Organization
{
	/// <summary>
	/// PasswordErrorObject
	/// </summary>
	public class PasswordErrorObject : BaseErrorObject
	{
		public PasswordErrorObject(string tableName, string fieldName, string description, int position)
			: base(tableName, fieldName , description, position)
		{
		}
	}

	/// <summary>
	/// PasswordConstraint
	/// </summary>
	public class PasswordConstraint : BaseConstraint
	{
		/// <summary>
		/// Set by CheckError and read by NewErrorObject. It keeps the message from the last failed
		/// check.
		/// </summary>
		string errorInfo = "";
		string realPwd = "";
		bool needCheckOld = false;

        /// <summary>
        /// fieldValue is passed to the base class as the field name, and the description is left
        /// empty.
        /// </summary>
        public PasswordConstraint(string tableName, string fieldValue, string realPwd, bool needCheckOld)
            : base(tableName, fieldValue, string.Empty)
        {
			this.realPwd = realPwd;
			this.needCheckOld = needCheckOld;
		}

		public override BaseErrorObject NewErrorObject(int position)
		{
			return new PasswordErrorObject(this.TableName, this.FieldName, this.errorInfo, position);
		}

        /// <summary>
        /// 重载DoCheck
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="position">位置</param>
        /// <returns></returns>
        public override bool CheckError(string value, int position)
		{
			DataRow row = this.PostDataSet.Tables["UR_USERS"].Rows[0];
			// The old password is compared first, and the confirmation is checked only if that
			// passes. The comparison is an exact string match with no trimming.
			if(needCheckOld && row["USER_OLD_PASSWD"].ToString() != realPwd)
			{
				errorInfo = "用户旧密码输入错误！";
				return false;
			}
			else if(row["USER_LOGIN_PASSWD"].ToString() != row["USER_CONFIRM_PASSWD"].ToString())
			{
				errorInfo = "密码输入不一致！";
				return false;
			}
			else
				return true;
		}
		
		/// <summary>
		/// 生成JavaScript检验代码
		/// </summary>
		public override string GetJavaScript()
		{
			// No client-side script is produced, so the check happens only on the server.
			return string.Empty;
        }
	}
}
