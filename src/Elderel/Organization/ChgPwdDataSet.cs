/*
 * Lets the signed-in user change their own password. On post, it loads that user's stored UR_USERS
 * row by the session user ID and keeps the stored password in UserOldPwd. The change is then
 * checked by a PasswordConstraint whose last argument is true.
 */
using System.Data;

using Elderel.Library2.Data;
using Elderel.Library2.Utility;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;

namespace Elderel.Organization
{
	/// <summary>
	/// 用户自行修改密码
	/// </summary>
	[DataSet(ChgPwdDataSet.CLASS_ALIAS_NAME, Description="修改密码", Author = "Liuhx", CreateDate = "2003-10-31")]
	public class ChgPwdDataSet : BasePasswdDataSet
	{
		public const string CLASS_ALIAS_NAME = "ChgPwd";

		/// <summary>
		/// 默认构造函数
		/// </summary>
		public ChgPwdDataSet()
		{
		}

		protected override void FillUpdateTables(DataSet updateSet)
		{
			//根据当前用户取主
			base.TableInfo.SetKeyValueAndFill(this.DbConnection, base.Info.UserID, this);
			UserOldPwd = Tables[TableName].Rows[0]["USER_LOGIN_PASSWD"].ToString();			
		}

		protected override void SettingConstraints(UpdateKind status)
		{
			this.Constraints.Add(new PasswordConstraint("UR_USERS", "USER_LOGIN_PASSWD", this.UserOldPwd, true));
		}

		public override string GetXslFile(PageStyle style, bool isIe)
		{
			return "UsersInfo\\ChangePass.xslt";
		}

	}
}
