// Stand-in for the Elderel.Library2 framework (constraints, error objects, exceptions): only the members the module calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;

namespace Elderel.Library2.Data
{
	public class BaseErrorObject
	{
		public BaseErrorObject(string tableName, string fieldName, string description, int position)
		{
			TableName = tableName; FieldName = fieldName; Description = description; Position = position;
		}
		public string TableName { get; }
		public string FieldName { get; }
		public string Description { get; }
		public int Position { get; }
	}

	public class ErrorObjectCollection : List<BaseErrorObject>
	{
		public DataTable ErrorTable
		{
			get
			{
				var t = new DataTable("ErrorTable");
				foreach (string c in new[] { "TableName", "FieldName", "Description", "Position" }) t.Columns.Add(c);
				foreach (BaseErrorObject e in this) t.Rows.Add(e.TableName, e.FieldName, e.Description, e.Position);
				return t;
			}
		}
	}

	public abstract class BaseConstraint
	{
		internal string Message = "";

		protected BaseConstraint(string tableName, string fieldName, string displayName)
		{
			TableName = tableName; FieldName = fieldName; DisplayName = displayName;
		}
		public string TableName { get; }
		public string FieldName { get; }
		public string DisplayName { get; }
		public DataSet PostDataSet { get; internal set; }
		public DataSet DataSet { get; internal set; }

		public virtual BaseErrorObject NewErrorObject(int position) =>
			new BaseErrorObject(TableName, FieldName, DisplayName + Message, position);
		// True when the value is valid.
		public abstract bool CheckError(string value, int position);
		public virtual string GetJavaScript() => "";

		internal bool Result(bool valid, string message)
		{
			Message = message;
			return valid;
		}
	}

	public class ConstraintCollection : List<BaseConstraint>
	{
		readonly DataSet owner;
		internal ConstraintCollection(DataSet owner) { this.owner = owner; }

		public new void Add(BaseConstraint constraint)
		{
			constraint.DataSet = owner;
			base.Add(constraint);
		}

		// Checks each posted row of the constraint's table (a field that is not posted is added with the row's value);
		// a value equal to the stored one is not checked again.
		public void CheckFirst(ErrorObjectCollection errors, DataSet post)
		{
			foreach (BaseConstraint c in this)
			{
				c.PostDataSet = post;
				DataTable t = post.Tables[c.TableName], own = owner.Tables[c.TableName];
				bool held = own != null && own.Columns.Contains(c.FieldName);
				if (t == null || !held && !t.Columns.Contains(c.FieldName)) continue;
				if (!t.Columns.Contains(c.FieldName))
				{
					t.Columns.Add(c.FieldName);
					for (int i = 0; i < t.Rows.Count && i < own.Rows.Count; i++) t.Rows[i][c.FieldName] = Html.Format(own.Rows[i][c.FieldName]);
				}
				for (int i = 0; i < t.Rows.Count; i++)
				{
					DataRow row = held && i < own.Rows.Count ? own.Rows[i] : null;
					string value = t.Rows[i][c.FieldName].ToString();
					if (row != null && (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Unchanged)
						&& Html.Format(row[c.FieldName, DataRowVersion.Original]) == value)
						continue;
					if (!c.CheckError(value, i)) errors.Add(c.NewErrorObject(i));
				}
			}
		}

		public void Check(ErrorObjectCollection errors, DataSet post)
		{
			if (errors.Count > 0) throw new InformationException();
		}
	}

	public class NotEmptyConstraint : BaseConstraint
	{
		public NotEmptyConstraint(string tableName, string fieldName, string displayName) : base(tableName, fieldName, displayName) { }
		public override bool CheckError(string value, int position) => Result(value.Trim() != "", "不能为空");
	}

	public class StringLengthConstraint : BaseConstraint
	{
		readonly int max;
		public StringLengthConstraint(string tableName, string fieldName, string displayName, int maxLength)
			: base(tableName, fieldName, displayName) { max = maxLength; }
		public override bool CheckError(string value, int position) => Result(value.Length <= max, "的长度不能超过" + max);
	}

	public class DateTimeRangeConstraint : BaseConstraint
	{
		readonly DateTime min, max;
		public DateTimeRangeConstraint(string tableName, string fieldName, string displayName, DateTime min, DateTime max)
			: base(tableName, fieldName, displayName) { this.min = min; this.max = max; }
		public override bool CheckError(string value, int position)
		{
			if (value.Trim() == "") return true;
			if (!DateTime.TryParse(value, out DateTime d)) return Result(false, "不是正确的日期");
			return Result(d >= min && d <= max, "必须在" + min.ToString("yyyy-M-d") + "和" + max.ToString("yyyy-M-d") + "之间");
		}
	}

	public class EmailConstraint : BaseConstraint
	{
		public EmailConstraint(string tableName, string fieldName, string displayName) : base(tableName, fieldName, displayName) { }
		public override bool CheckError(string value, int position) =>
			Result(value.Trim() == "" || Regex.IsMatch(value.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"), "的格式不正确");
	}

	public class UniqueValueConstraint : BaseConstraint
	{
		public UniqueValueConstraint(string tableName, string fieldName, string displayName) : base(tableName, fieldName, displayName) { }
		public override bool CheckError(string value, int position) =>
			Result(value == "" || Db.Scalar(((BaseDataSet)DataSet).DbConnection,
				"SELECT COUNT(*) FROM " + TableName + " WHERE " + FieldName + " = @p0", value).ToString() == "0", "已存在");
	}

	// A picker field whose name is filled in must carry a value of the picker's list in its hidden hd<FIELD>.
	internal class MidSearchConstraint : BaseConstraint
	{
		readonly string code;
		internal MidSearchConstraint(string tableName, string fieldName, string displayName, string code)
			: base(tableName, fieldName, displayName) { this.code = code; }
		public override bool CheckError(string value, int position)
		{
			DataTable t = PostDataSet.Tables[TableName];
			string id = t.Columns.Contains("hd" + FieldName) ? t.Rows[position]["hd" + FieldName].ToString() : value;
			return Result(value.Trim() == "" || MidSearchItem.Name(code, id, ((BaseDataSet)DataSet).DbConnection) != null, "不在可选范围内");
		}
	}

	public class LoginException : Exception
	{
		public BaseErrorObject ErrorObject { get; set; }
		public override string Message => ErrorObject?.Description ?? base.Message;
	}

	public class NoLoginNameException : LoginException
	{
		public NoLoginNameException() { ErrorObject = new BaseErrorObject("Login", "LoginName", "该用户不存在", 0); }
	}

	public class PasswordInvalidException : LoginException
	{
		public PasswordInvalidException() { ErrorObject = new BaseErrorObject("Login", "LoginPass", "密码错误", 0); }
	}
}

namespace Elderel.Library2.Exceptions
{
	// Shown as an error page (Library/Error.xslt) instead of a stack trace.
	public class ErrorPageException : Exception
	{
		public ErrorPageException() { }
		// The error's title is also the page's title.
		internal ErrorPageException(string title, string body) { ErrorTitle = PageTitle = title; ErrorBody = body; }

		public string ErrorTitle { get; set; } = "错误";
		public string ErrorBody { get; set; } = "请求无法完成。";
		public string PageTitle { get; set; } = "错误";
		public override string Message => ErrorBody;
	}

	// Raised by Constraints.Check when ErrorObjects holds errors; the form is shown again with them.
	public class InformationException : Exception { }
}
