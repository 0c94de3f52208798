using System;

namespace Organization.Interface
{
	/// <summary>
	/// This Interface Class is used to encapsulate the Department Enity Action.
	/// </summary>
	public interface IDepartment
	{
		string ID {get;set;}
		string Name {get;set;}
		int Level {get;set;}
		string Code {get;}
		IDepartment Parent {get;set;}
        string ParentID { get; set; }
		/// <summary>
		/// Implementations may ignore the setters for Children and Members.
		/// </summary>
		DepartmentCollection Children {get;set;}
		UserCollection Members {get;set;}
	}
}
