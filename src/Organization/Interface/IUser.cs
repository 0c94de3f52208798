/*
 * Declares the user contract that User implements, exposing the department both as an object and
 * as a plain ID.
 */
namespace Organization.Interface
{
	public interface IUser
	{
		string ID
		{
			get;
			set;
		}
		string Name
		{
			get;
			set;
		}
		string Rank
		{
			get;
			set;
		}

		string Description
		{
			get;
			set;
		}

		IDepartment Department
		{
			get;
			set;
		}

		string DepartmentID
		{
			get;
			set;
		}
	}

	public enum UserType 
	{
		All,
		IOA
	}

}
