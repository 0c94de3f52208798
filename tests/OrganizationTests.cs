/*
 * Calls OrganizationController and the Department, User, Rank and Station classes directly,
 * against rows already in the database, with no site in between. Departments, users and positions
 * are checked by the fields and role lookups they load; units by how insert, update, delete, move,
 * merge and city assignment change what the controller reads back. Units a test adds go through
 * Insert, which records their IDs so that Dispose deletes them after the test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Organization;
using SubSonic.Generated;
using Xunit;
using Org = SubSonic.Generated.Organization;

/// <summary>
/// Nothing is seeded or cleared before a test, so assertions on shared rows rely on fixed IDs and
/// filter out units that other tests may have added.
/// </summary>
public class OrganizationTests : IDisposable
{
    readonly OrganizationController c = new OrganizationController();
    readonly List<int> created = new List<int>();

    public void Dispose()
    {
        // Deleting a unit that a test already removed does no harm, since DelOrganization answers
        // 1 even for a missing ID.
        foreach (int id in created)
            c.DelOrganization(id.ToString());
    }

    /// <summary>
    /// Reads one column of the first table as text, in row order.
    /// </summary>
    static string[] Col(DataSet ds, string column) =>
        ds.Tables[0].Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

    Org Insert(string name, int parent)
    {
        Org o = new Org { OrganizationName = name, ParOrganizationId = parent, Sort = 50, Enable = true, UpdateUser = "test" };
        c.InsertOrganizationData(o);
        // The ID is read only after the insert, which fills it into the object.
        created.Add(o.OrganizationId);
        return o;
    }

    [Fact]
    public void Department_loads_its_tree_and_active_members()
    {
        Department d = new Department("2");
        Assert.Equal(("Sales", 2, "1"), (d.Name, d.Level, d.ParentID));
        Assert.Equal("Head Office", d.Parent.Name);
        Assert.Equal(new[] { "4" }, d.Children.Cast<Department>().Select(x => x.ID));
        // Only active members count, here u2 and u3 with their ranks.
        Assert.Equal(new[] { "u2 Manager", "u3 Clerk" }, d.Members.Cast<User>().Select(u => u.ID + " " + u.Rank));
        // Each toDataTable row joins as user ID, name, rank, department ID and department name.
        Assert.Equal(new[] { "u2 Bob Manager 2 Sales", "u3 Carol Clerk 2 Sales" },
            d.toDataTable().Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));

        // An unknown department loads no name and empty collections rather than throwing.
        Department none = new Department("99");
        Assert.Null(none.Name);
        Assert.Empty(none.Children);
        Assert.Empty(none.Members);
    }

    [Fact]
    public void User_loads_and_lists_departments_by_role()
    {
        User u = new User("u2");
        Assert.Equal(("Bob", "Manager", "2", "Sales"), (u.Name, u.Rank, u.DepartmentID, u.Department.Name));
        // IOA_System yields all four departments and Sales_Manager only 2 and its child 4, each as
        // a comma-separated string.
        Assert.Equal("1,2,3,4", u.GetRoleDepts("IOA_System"));
        Assert.Equal("2,4", u.GetRoleDepts("Sales_Manager"));
        Assert.Equal(new[] { "2", "4" }, Col(u.ListDepts("Sales_Manager"), "DeptID"));
        // The order of the users is not fixed, so it is sorted before comparing.
        Assert.Equal(new[] { "u2", "u3", "u6" }, Col(u.ListUsers("Sales_Manager"), "UserID").OrderBy(x => x));
        // The same departments as XML declared gb2312, each one in a CDATA record.
        Assert.Equal("<?xml version=\"1.0\" encoding=\"gb2312\"?><root><record><Dept><![CDATA[2]]></Dept></record>"
            + "<record><Dept><![CDATA[4]]></Dept></record></root>", u.GetRoleDeptsXML("Sales_Manager"));
        // A string of blanks gives empty text.
        Assert.Equal("", User.toXML("  "));

        // An unknown user still has a Department object, whose Name is null, and no role
        // departments.
        User none = new User("nobody");
        Assert.Null(none.ID);
        Assert.Null(none.Department.Name);
        Assert.Equal("", none.GetRoleDepts("Sales_Manager"));
        Assert.Empty(none.ListDepts("Sales_Manager").Tables[0].Rows);
    }

    [Fact]
    public void Rank_and_station_load_by_position()
    {
        Rank r = new Rank("P2");
        Assert.Equal(("P2", "Clerk", "Office work"), (r.ID, r.Name, r.Description));
        Assert.Equal(new[] { "Clerk", "Engineer", "Manager" }, Col(r.getAllRank(), "PosiName"));
        Station s = new Station("P2");
        Assert.Equal(("S2", "Front desk"), (s.ID, s.Name));

        // An unknown position keeps the ID it was asked for but loads no name.
        Rank noRank = new Rank("P0");
        Station noStation = new Station("P0");
        Assert.Equal(("P0", null, "P0", null), (noRank.ID, noRank.Name, noStation.ID, noStation.Name));
    }

    [Fact]
    public void Units_are_read_in_sort_order_by_id_and_by_parent()
    {
        // Units come in sort order, so 4 comes before 3; IDs above 5 are dropped so that units
        // other tests add are ignored.
        Assert.Equal(new[] { "1", "2", "4", "3", "5" }, Col(c.GetOrganizationData(), "OrganizationId").Where(id => int.Parse(id) <= 5));
        Assert.Equal("South Branch", c.GetSingleOrganization(3).OrganizationName);
        // An unknown ID gives null from GetSingleOrganization and an empty table from
        // CheckOrganization.
        Assert.Null(c.GetSingleOrganization(99));
        Assert.Equal(new[] { "South Branch" }, Col(c.CheckOrganization("3"), "OrganizationName"));
        Assert.Empty(c.CheckOrganization("99").Tables[0].Rows);
        Assert.Equal(new[] { "2", "3" }, Col(c.GetOrganizationByParOrganizationId(1), "OrganizationId"));
    }

    [Fact]
    public void Insert_stamps_creation_and_update_keeps_creation_and_parent()
    {
        Org o = Insert("New Shop", 2);
        Org saved = c.GetSingleOrganization(o.OrganizationId);
        // CityId stays null when it is not set; the creation time is stamped at insert, and there
        // is no update time yet.
        Assert.Equal(("New Shop", 2, 50, true, (int?)null), (saved.OrganizationName, saved.ParOrganizationId, saved.Sort, saved.Enable, saved.CityId));
        Assert.InRange(saved.CreateDate.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
        Assert.Null(saved.UpdateDate);

        // The update passes another parent and an old creation date; the asserts below show that
        // both are ignored and the original values kept.
        c.UpdateOrganizationData(new Org { OrganizationId = o.OrganizationId, ParOrganizationId = 3, CreateDate = new DateTime(2000, 1, 1),
            OrganizationName = "Renamed", Sort = 51, Enable = false, CityId = 3, UpdateUser = "boss" });
        Org updated = c.GetSingleOrganization(o.OrganizationId);
        Assert.Equal(("Renamed", 51, false, (int?)3, "boss"), (updated.OrganizationName, updated.Sort, updated.Enable, updated.CityId, updated.UpdateUser));
        Assert.Equal((2, saved.CreateDate), (updated.ParOrganizationId, updated.CreateDate));
        Assert.InRange(updated.UpdateDate.Value, DateTime.Now.AddMinutes(-1), DateTime.Now);
    }

    [Fact]
    public void Delete_removes_the_unit_and_always_returns_one()
    {
        Org o = Insert("Short-lived", 1);
        Assert.Equal(1, c.DelOrganization(o.OrganizationId.ToString()));
        Assert.Null(c.GetSingleOrganization(o.OrganizationId));
        // Deleting an ID that does not exist still answers 1.
        Assert.Equal(1, c.DelOrganization("99"));
    }

    [Fact]
    public void City_data_lists_and_replaces_a_units_cities()
    {
        Assert.Equal(new[] { "Taipei", "Taichung", "Tainan", "Kaohsiung" }, Col(c.GetAllCityData(), "CityName"));
        Assert.Equal(new[] { "1", "2" }, Col(c.GetCityData(2), "CityId"));

        int id = Insert("City Shop", 1).OrganizationId;
        c.SetCityData(new[] { 1, 2 }.Select(city => new OrganizationControlCity { OrganizationId = id, CityId = city }).ToList());
        // The second call replaces the unit's cities, so only city 4 remains.
        c.SetCityData(new List<OrganizationControlCity> { new OrganizationControlCity { OrganizationId = id, CityId = 4 } });
        Assert.Equal(new[] { "4" }, Col(c.GetCityData(id), "CityId"));
        // An empty list throws and leaves the existing city in place.
        Assert.Throws<ArgumentOutOfRangeException>(() => c.SetCityData(new List<OrganizationControlCity>()));
        Assert.Equal(new[] { "4" }, Col(c.GetCityData(id), "CityId"));
    }

    [Fact]
    public void Merge_and_move_rehang_units()
    {
        // child starts under parent 0 and is then moved under a.
        Org a = Insert("A", 1), b = Insert("B", 1), child = Insert("A child", 0);
        c.MoveData(child.OrganizationId.ToString(), a.OrganizationId.ToString());
        Assert.Equal(a.OrganizationId, c.GetSingleOrganization(child.OrganizationId).ParOrganizationId);

        // Merging a into b rehangs a's child under b and disables a, while b stays enabled.
        c.MergeData(a.OrganizationId.ToString(), b.OrganizationId.ToString());
        Assert.Equal(b.OrganizationId, c.GetSingleOrganization(child.OrganizationId).ParOrganizationId);
        Assert.False(c.GetSingleOrganization(a.OrganizationId).Enable);
        Assert.True(c.GetSingleOrganization(b.OrganizationId).Enable);

        // Non-numeric IDs make both merge and move throw FormatException.
        Assert.Throws<FormatException>(() => c.MergeData("x", b.OrganizationId.ToString()));
        Assert.Throws<FormatException>(() => c.MoveData(a.OrganizationId.ToString(), "y"));
    }

    [Fact]
    public void Units_by_right_follow_the_listed_roles()
    {
        // Roles come as a comma-separated list: "3" gives units 3 and 5, "2,3" adds 2 and 4 in
        // sort order, and an empty list gives no rows.
        Assert.Equal(new[] { "3", "5" }, Col(c.GetUnitByRight(1, "3"), "OrganizationId"));
        Assert.Equal(new[] { "2", "4", "3", "5" }, Col(c.GetUnitByRight(1, "2,3"), "OrganizationId"));
        Assert.Empty(c.GetUnitByRight(1, "").Tables[0].Rows);
    }
}
