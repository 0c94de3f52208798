/*
 * Exercises the Organization module by printing each lookup to the console: first the Department,
 * User, Rank and Station classes, then the OrganizationController. Each lookup also tries a key
 * that matches nothing ("99", "nobody", "P0") to show what comes back. Two helpers format the
 * output: Rows flattens a data set and Unit prints one organization record. The controller part is
 * one ordered sequence on shared stored data. It inserts three units, updates them, sets their
 * cities, moves and merges them, then deletes all three, so each step depends on the ones before
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Organization;
using SubSonic.Generated;
using Org = SubSonic.Generated.Organization;

static class Program
{
    /// <summary>
    /// Only ds.Tables[0] is read. Each row becomes its listed column values joined by spaces, and
    /// rows are joined by "; ", so two rows with columns CityId and CityName print as "2 A; 3 B". A
    /// column name the table lacks throws from the DataRow indexer.
    /// </summary>
    static string Rows(DataSet ds, params string[] columns) =>
        string.Join("; ", ds.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join(" ", columns.Select(c => r[c]))));

    /// <summary>
    /// A missing record prints "null" instead of throwing, so lookups of absent ids can go through
    /// the same call.
    /// </summary>
    static string Unit(Org o) => o == null ? "null" :
        $"#{o.OrganizationId} {o.OrganizationName} parent={o.ParOrganizationId} sort={o.Sort} enable={o.Enable} city={o.CityId} created={o.CreateDate:yyyy-MM-dd HH:mm:ss} updated={o.UpdateDate:yyyy-MM-dd HH:mm:ss} by {o.UpdateUser}";

    static void Main()
    {
        Console.WriteLine("== Department, User, Rank, Station ==");
        Department sales = new Department("2");
        // sales.Parent.Name is read with no null check, so this line needs department "2" to have
        // a parent.
        Console.WriteLine($"Department 2: {sales.Name}, level {sales.Level}, parent {sales.ParentID} ({sales.Parent.Name})");
        Console.WriteLine("  children: " + string.Join(", ", sales.Children.Cast<Department>().Select(d => d.ID + " " + d.Name)));
        Console.WriteLine("  members: " + string.Join(", ", sales.Members.Cast<User>().Select(u => u.ID + " " + u.Name + " " + u.Rank)));
        Console.WriteLine("  toDataTable: " + string.Join("; ", sales.toDataTable().Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray))));
        Department noDept = new Department("99");
        // Children.Count and Members.Count are read with no null check, so this line expects both
        // collections to exist even when the department is not found.
        Console.WriteLine($"Department 99: name={noDept.Name ?? "null"}, children={noDept.Children.Count}, members={noDept.Members.Count}");

        User bob = new User("u2");
        Console.WriteLine($"User u2: {bob.Name}, rank {bob.Rank}, department {bob.DepartmentID} ({bob.Department.Name}), {bob.Description}");
        // Both role names go through the same four role queries, so their results can be compared
        // line by line.
        foreach (string role in new[] { "IOA_System", "Sales_Manager" })
        {
            Console.WriteLine($"  {role}: GetRoleDepts = {bob.GetRoleDepts(role)}");
            Console.WriteLine($"    ListDepts = {Rows(bob.ListDepts(role), "DeptID", "DeptName")}");
            Console.WriteLine($"    ListUsers = {Rows(bob.ListUsers(role), "UserID", "UserName")}");
            Console.WriteLine($"    GetRoleDeptsXML = {bob.GetRoleDeptsXML(role)}");
        }
        // The result is printed inside quotes so that an empty string stays visible.
        Console.WriteLine($"  toXML(\"\") = \"{User.toXML("")}\"");
        User noUser = new User("nobody");
        // noUser.Department.Name is dereferenced, so Department must be non-null even for an
        // unknown user.
        Console.WriteLine($"User nobody: id={noUser.ID ?? "null"}, name={noUser.Name ?? "null"}, department name={noUser.Department.Name ?? "null"}, Sales_Manager depts=\"{noUser.GetRoleDepts("Sales_Manager")}\"");

        Rank clerk = new Rank("P2");
        Console.WriteLine($"Rank P2: {clerk.Name} ({clerk.Description})");
        Console.WriteLine("getAllRank: " + Rows(clerk.getAllRank(), "PosiID", "PosiName"));
        Rank noRank = new Rank("P0");
        Console.WriteLine($"Rank P0: id={noRank.ID}, name={noRank.Name ?? "null"}");
        // Station is keyed by the same code as Rank, "P2".
        Station desk = new Station("P2");
        Console.WriteLine($"Station for P2: {desk.ID} {desk.Name} ({desk.Description})");
        Station noStation = new Station("P0");
        Console.WriteLine($"Station for P0: id={noStation.ID}, name={noStation.Name ?? "null"}");

        Console.WriteLine("== OrganizationController ==");
        OrganizationController c = new OrganizationController();
        Console.WriteLine("GetOrganizationData: " + Rows(c.GetOrganizationData(), "OrganizationId", "OrganizationName", "Sort"));
        Console.WriteLine("GetSingleOrganization(2): " + Unit(c.GetSingleOrganization(2)));
        Console.WriteLine("GetSingleOrganization(99): " + Unit(c.GetSingleOrganization(99)));
        // For the id that matches nothing, only the row count of the first table is printed.
        Console.WriteLine("CheckOrganization(\"3\"): " + Rows(c.CheckOrganization("3"), "OrganizationId", "OrganizationName") + $"; (\"99\"): {c.CheckOrganization("99").Tables[0].Rows.Count} rows");
        Console.WriteLine("GetOrganizationByParOrganizationId(1): " + Rows(c.GetOrganizationByParOrganizationId(1), "OrganizationId", "OrganizationName"));
        Console.WriteLine("GetAllCityData: " + Rows(c.GetAllCityData(), "CityId", "CityName"));
        Console.WriteLine("GetCityData(2): " + Rows(c.GetCityData(2), "CityId", "CityName"));
        Console.WriteLine("GetUnitByRight(1, \"2,3\"): " + Rows(c.GetUnitByRight(1, "2,3"), "OrganizationId", "OrganizationName"));

        // No OrganizationId is set here. The lines after the insert read popUp.OrganizationId, so
        // they rely on InsertOrganizationData writing the new id back onto this object.
        Org popUp = new Org { ParOrganizationId = 2, OrganizationName = "Pop-up Store", Sort = 6, Enable = false, CityId = 2, UpdateUser = "admin" };
        c.InsertOrganizationData(popUp);
        Console.WriteLine("InsertOrganizationData: " + Unit(c.GetSingleOrganization(popUp.OrganizationId)));
        // This object carries CreateDate 2000-01-01 and UpdateUser "bob". The Unit print that
        // follows shows which of these values the stored record takes.
        c.UpdateOrganizationData(new Org { OrganizationId = popUp.OrganizationId, ParOrganizationId = 3, OrganizationName = "Night Market Store", Sort = 7, Enable = true, CityId = 3, UpdateUser = "bob", CreateDate = new DateTime(2000, 1, 1) });
        Console.WriteLine("UpdateOrganizationData: " + Unit(c.GetSingleOrganization(popUp.OrganizationId)));
        c.SetCityData(new List<OrganizationControlCity> { new OrganizationControlCity { OrganizationId = popUp.OrganizationId, CityId = 2 }, new OrganizationControlCity { OrganizationId = popUp.OrganizationId, CityId = 3 } });
        // The second call names only city 4, so the following GetCityData print shows whether it
        // replaces or adds to the cities set just before.
        c.SetCityData(new List<OrganizationControlCity> { new OrganizationControlCity { OrganizationId = popUp.OrganizationId, CityId = 4 } });
        Console.WriteLine($"SetCityData([2,3]) then ([4]): GetCityData({popUp.OrganizationId}) = " + Rows(c.GetCityData(popUp.OrganizationId), "CityId", "CityName"));

        // Neither kiosk nor stall sets CityId, and stall's ParOrganizationId is 0.
        Org kiosk = new Org { ParOrganizationId = 2, OrganizationName = "Kiosk", Sort = 8, Enable = true, UpdateUser = "admin" };
        Org stall = new Org { ParOrganizationId = 0, OrganizationName = "Stall", Sort = 9, Enable = true, UpdateUser = "admin" };
        c.InsertOrganizationData(kiosk);
        c.InsertOrganizationData(stall);
        // MoveData and MergeData take ids as strings, hence the ToString calls.
        c.MoveData(kiosk.OrganizationId.ToString(), popUp.OrganizationId.ToString());
        Console.WriteLine($"MoveData(kiosk, pop-up): " + Unit(c.GetSingleOrganization(kiosk.OrganizationId)));
        // Kiosk has been under pop-up since the move above, so listing stall's children shows
        // where the merge leaves it.
        c.MergeData(popUp.OrganizationId.ToString(), stall.OrganizationId.ToString());
        Console.WriteLine($"MergeData(pop-up, stall): pop-up " + Unit(c.GetSingleOrganization(popUp.OrganizationId)));
        Console.WriteLine($"  children of stall: " + Rows(c.GetOrganizationByParOrganizationId(stall.OrganizationId), "OrganizationId", "OrganizationName"));
        // "x" is not a number. Only FormatException is caught, so any other exception type ends
        // Main here.
        try { c.MergeData("x", "1"); }
        catch (FormatException e) { Console.WriteLine("MergeData(\"x\", \"1\"): " + e.GetType().Name); }

        foreach (Org o in new[] { popUp, kiosk, stall })
            c.DelOrganization(o.OrganizationId.ToString());
        // The return value of DelOrganization for an id that does not exist is printed as it
        // comes.
        Console.WriteLine($"DelOrganization of the three new units: GetSingleOrganization({popUp.OrganizationId}) = {Unit(c.GetSingleOrganization(popUp.OrganizationId))}; DelOrganization(\"99\") = {c.DelOrganization("99")}");
        // This listing can be compared with the one printed at the start of the controller section
        // to see what the sequence left behind.
        Console.WriteLine("GetOrganizationData: " + Rows(c.GetOrganizationData(), "OrganizationId", "OrganizationName", "Sort"));
    }
}
