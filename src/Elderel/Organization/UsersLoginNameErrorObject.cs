using System;
using System.Data;

using Elderel.Library2.Data;

namespace Elderel.Organization
{
	/// <summary>
	/// UsersLoginNameErrorObject 登陆帐号错误对象
	/// </summary>
	public class UsersLoginNameErrorObject : BaseErrorObject
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tableName">表名</param>
		/// <param name="fieldName">字段名</param>
		/// <param name="description">描述</param>
		/// <param name="position">位置</param>
		public UsersLoginNameErrorObject(string tableName, string fieldName, string description, int position)
			: base(tableName, fieldName, "该机构下的登陆帐号已存在！", position)
		{
		}
	}

	/// <summary>
	/// UsersLoginNameConstraint 登陆帐号约束
	/// </summary>
	public class UsersLoginNameConstraint : BaseConstraint
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="tableName">表名</param>
		/// <param name="fieldName">字段名</param>
		/// <param name="description">描述</param>
		public UsersLoginNameConstraint(string tableName, string fieldName, string description)
			: base(tableName, fieldName, description)
		{
		}

		/// <summary>
		/// 重载NewErrorObject
		/// </summary>
		/// <param name="position">描述</param>
		/// <returns></returns>
		public override BaseErrorObject NewErrorObject(int position)
		{
			// The error text is fixed in the error object; DisplayName is passed but not shown.
			return new UsersLoginNameErrorObject(this.TableName, this.FieldName, this.DisplayName, position);
		}

		/// <summary>
		/// 重载DoCheck
		/// </summary>
		/// <param name="value">值</param>
		/// <param name="position">位置</param>
		/// <returns></returns>
		public override bool CheckError(string value, int position)
		{
			// The unit and login are read from the posted UR_USERS row and its hidden unit field,
			// not from value.
			DataRow row = this.PostDataSet.Tables["UR_USERS"].Rows[0];
			string orgID = row["hdUSER_ORG_ID"].ToString();
			string loginName = row["USER_LOGIN_NAME"].ToString();
			// 判断登陆帐号
			string mysql = string.Format("SELECT COUNT(1) FROM UR_USERS WHERE USER_ORG_ID = '{0}' AND USER_LOGIN_NAME = '{1}'", orgID.Replace("'", "''"), loginName.Replace("'", "''"));
			// This returns true, meaning valid, only when no matching row is found.
			return ((Elderel.Library2.Utility.DataSetUtil.ExecuteScalar(mysql, ((BaseDataSet)this.DataSet).DbConnection).ToString()) == "0");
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
