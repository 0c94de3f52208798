/*
 * Five login failures, each a LoginException whose constructor attaches its own private error
 * object. Each error object names the Login form and the field its message belongs to: OrgCode for
 * the two organization errors and LoginName for the three user errors. The Chinese messages say:
 * organization not found, organization cancelled, user locked, bad user data, and user has left.
 */
using Elderel.Library2.Data;


namespace Elderel.Organization
{
	public class NoOrganizationException : LoginException 
	{
		public NoOrganizationException() : base()
		{
			ErrorObject = new NoOrganizationErrorObject();
		}

		private class NoOrganizationErrorObject : BaseErrorObject
		{
			public NoOrganizationErrorObject() : base("Login", "OrgCode", "该机构不存在", 0)
			{
			}
		}
	}


	public class OrganizationInactiveException : LoginException 
	{
		public OrganizationInactiveException() : base()
		{
			ErrorObject = new OrganizationInactiveObject();
		}

		private class OrganizationInactiveObject : BaseErrorObject
		{
			public OrganizationInactiveObject() : base("Login", "OrgCode", "该机构已注销", 0)
			{
			}
		}
	}

	public class UserLockedException : LoginException
	{
		public UserLockedException() : base()
		{
			ErrorObject = new UserLockedErrorObject();
		}

		private class UserLockedErrorObject : BaseErrorObject
		{
			public UserLockedErrorObject() : base("Login", "LoginName", "该用户处于锁定状态", 0)
			{
			}
		}
	}

	public class UserInfoException : LoginException
	{
		public UserInfoException() : base()
		{
			ErrorObject = new UserInfoErrorObject();
		}

		private class UserInfoErrorObject : BaseErrorObject
		{
			public UserInfoErrorObject() : base("Login", "LoginName", "用户信息出错", 0)
			{
			}
		}
	}

	public class UserFiredException : LoginException
	{
		public UserFiredException() : base()
		{
			ErrorObject = new UserFiredErrorObject();
		}

		private class UserFiredErrorObject : BaseErrorObject
		{
			public UserFiredErrorObject() : base("Login", "LoginName", "该用户已离职", 0)
			{
			}
		}
	}
}
