/*
 * Typed wrappers over CollectionBase whose Add accepts only IUser or IDepartment items;
 * enumerating them still yields object, which callers cast.
 */
using System.Collections;
using Organization.Interface;


namespace Organization
{
	public class OrgCollections
	{
		public OrgCollections()
		{
		}
	}

	public class UserCollection : CollectionBase
	{
		public void Add(IUser _item)
		{
			this.InnerList.Add(_item);
		}
	}

	public class DepartmentCollection : CollectionBase
	{
		public void Add(IDepartment _item)
		{
			this.InnerList.Add(_item);
		}
	}
}
