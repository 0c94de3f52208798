/*
 * Exercises the unit pages as the HQ admin through WebSite, checking both the HTML shown and,
 * through Col, the stored SYS_ORGANIZATION columns. Insert and Post fill forms the way the pages
 * read them: a lookup field carries display text, and an hd-prefixed hidden field carries the key.
 * Units made here get codes starting with T6, so Dispose, which runs before and after each test,
 * can remove them whatever IDs they were given.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// Unit pages through the started site: list, insert, update, detail, move, merge, enable, disable and the unit pickers.
// Units coded T6* belong to these tests.
public class OrganizationPageTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own logged-in session.
    /// </summary>
    readonly WebSite site = WebSite.LoggedIn("HQ", "admin", "admin");

    public OrganizationPageTests() => Dispose();

    public void Dispose() => WebSite.Sql("DELETE FROM SYS_ORGANIZATION WHERE ORG_CODE LIKE 'T6%'");

    /// <summary>
    /// Reads one column of a unit as text, or null when no unit has that ID.
    /// </summary>
    static string Col(string column, string id) => WebSite.Sql($"SELECT {column} FROM SYS_ORGANIZATION WHERE ORG_ID = @p0", id)?.ToString();

    // Answers the new unit's ID, or the form shown again with its errors.
    string Insert(string name, string code, string parent = "", params string[] more)
    {
        // A parent key is sent with placeholder text x and the key in the hidden field; no parent
        // leaves both fields empty.
        string html = site.Post("WebInsertPage.aspx?Source=Organization", new[] { "SYS_ORGANIZATION.ORG_NAME", name,
            "SYS_ORGANIZATION.ORG_CODE", code, "SYS_ORGANIZATION.ORG_PARENT_ID", parent == "" ? "" : "x", "SYS_ORGANIZATION.hdORG_PARENT_ID", parent }.Concat(more).ToArray());
        // A successful save redirects to the new unit's detail page, so the ID is taken from the
        // end of that URL; otherwise the HTML of the form shown again is returned.
        Match saved = Regex.Match(site.Url.ToString(), "WebDetailPage.aspx\\?Source=Organization&ID=(\\d+)$");
        return saved.Success ? saved.Groups[1].Value : html;
    }

    // Posts a move or merge form and answers the page shown after it.
    string Post(string page, string table, string id, string dest) => site.Post($"WebInitPage.aspx?Source={page}&ID={id}&RetURL=" +
        WebUtility.UrlEncode("WebDetailPage.aspx?Source=Organization&ID=" + id), table + ".ORG_ID", id, table + ".DEST_ID", dest == "" ? "" : "x", table + ".hdDEST_ID", dest);

    [Fact]
    public void List_shows_head_office_the_top_level_units_and_others_their_own_unit()
    {
        // The admin's list shows the top-level units but not their children, offers no delete link
        // and puts the add link right after the form.
        string html = site.Get("WebListPage.aspx?Source=Organization");
        Assert.Contains("<td>总公司</td>", html);
        Assert.Contains("<td>合资公司</td>", html);
        Assert.DoesNotContain("华北大区", html);
        Assert.DoesNotContain("删除", html);
        Assert.Contains("</form><p class=\"bar\"><a href=\"WebInsertPage.aspx?Source=Organization\">新增</a>", html);

        // A shop clerk sees only unit 5, their own, so the list has exactly one detail link.
        html = WebSite.LoggedIn("SHOP01", "clerk", "clerk").Get("WebListPage.aspx?Source=Organization");
        Assert.Contains("Source=Organization&amp;ID=5\">详细", html);
        Assert.Single(Regex.Matches(html, "详细").Cast<Match>());
    }

    [Fact]
    public void Insert_builds_the_tree_checks_its_fields_and_shows_the_unit_in_the_picker_at_once()
    {
        string top = Insert("测试顶级", "T6TOP");
        // A unit with no parent gets parent -1 and layer 1, starts as an active leaf, and records
        // the admin, user 1, as its creator.
        Assert.Equal(new[] { "-1", "1", "1", "1", "1" }, new[] { "ORG_PARENT_ID", "ORG_LAYER", "ORG_IS_LEAF", "ORG_ACTIVE", "ORG_CREATE_ID" }.Select(c => Col(c, top)));
        string child = Insert("测试下级", "T6CHILD", top);
        // A child sits one layer below its parent, and the parent stops being a leaf.
        Assert.Equal(new[] { top, "2", "1" }, new[] { "ORG_PARENT_ID", "ORG_LAYER", "ORG_IS_LEAF" }.Select(c => Col(c, child)));
        Assert.Equal("0", Col("ORG_IS_LEAF", top));
        // The picker search on 测试 finds the new unit right after its insertion.
        Assert.Contains("测试下级", site.Get("WebInitPage.aspx?Source=MidSearchPage&SearchType=OG&Field=A.B&SearchValue=" + WebUtility.UrlEncode("测试")));

        // One post trips five checks: empty name, the code T6TOP already taken, parent 999 not
        // offered, an 11-character post code against a limit of 10, and a 51-character manager
        // against a limit of 50.
        string errors = Insert("", "T6TOP", "999", "SYS_ORGANIZATION.ORG_POST_CODE", "12345678901", "SYS_ORGANIZATION.ORG_MANAGER", new string('m', 51));
        foreach (string e in new[] { "机构名称不能为空", "机构代码已存在", "上级机构不在可选范围内", "邮政编码的长度不能超过10", "的长度不能超过50" })
            Assert.Contains(e, errors);
        Assert.Contains("机构代码不能为空", Insert("无代码", ""));
    }

    [Fact]
    public void Update_stamps_the_updater_detail_lists_users_and_delete_is_refused()
    {
        string id = Insert("测试修改", "T6UPD");
        // The updater is cleared first, so finding 1 afterwards shows that the update stamped it.
        WebSite.Sql("UPDATE SYS_ORGANIZATION SET ORG_UPDATE_ID = NULL WHERE ORG_ID = @p0", id);
        site.Post("WebUpdatePage.aspx?Source=Organization&ID=" + id, "SYS_ORGANIZATION.ORG_NAME", "测试已改", "SYS_ORGANIZATION.ORG_CODE", "T6UPD");
        Assert.Equal(new[] { "测试已改", "1" }, new[] { "ORG_NAME", "ORG_UPDATE_ID" }.Select(c => Col(c, id)));
        // HQ is an existing code, so changing to it is refused.
        Assert.Contains("机构代码已存在", site.Post("WebUpdatePage.aspx?Source=Organization&ID=" + id, "SYS_ORGANIZATION.ORG_NAME", "x", "SYS_ORGANIZATION.ORG_CODE", "HQ"));

        string detail = site.Get("WebDetailPage.aspx?Source=Organization&ID=1");
        Assert.Contains("<td>系统管理员</td><td>管理员</td>", detail);
        Assert.Contains("Source=OrganizationDisable&amp;ID=1&amp;RetURL=", detail);
        // The detail page loads child units with a script request; the regex takes that request's
        // URL, and HtmlDecode turns &amp; back into & before it is fetched.
        string kids = site.Get(WebUtility.HtmlDecode(Regex.Match(detail, "x.open\\('GET', '([^']+)'").Groups[1].Value));
        Assert.Contains("<td>2</td><td>华北大区</td>", kids);
        // Deleting a unit is closed, and the unit remains.
        Assert.Contains("此功能已关闭", site.Get("WebDeletePage.aspx?Source=Organization&ID=" + id));
        Assert.Equal(id, Col("ORG_ID", id));
    }

    [Fact]
    public void Move_takes_the_subtree_under_the_target()
    {
        // a holds b, which holds c; dest is a separate top-level unit.
        string a = Insert("测试甲", "T6A"), b = Insert("测试乙", "T6B", a), c = Insert("测试丙", "T6C", b), dest = Insert("测试目标", "T6D");
        Assert.Contains("目标机构不能为空", Post("OrganizationMovePage", "ORG_MOVE", b, ""));
        // Moving b under its own child c is refused and leaves b under a.
        Assert.Contains("目标不能是该项本身或它的下级", Post("OrganizationMovePage", "ORG_MOVE", b, c));
        Assert.Equal(a, Col("ORG_PARENT_ID", b));

        Assert.Contains("测试乙", Post("OrganizationMovePage", "ORG_MOVE", b, dest));
        // b moves under dest at layer 2 and its child c follows to layer 3; a, now without
        // children, becomes a leaf, and dest stops being one.
        Assert.Equal(new[] { dest, "2" }, new[] { "ORG_PARENT_ID", "ORG_LAYER" }.Select(k => Col(k, b)));
        Assert.Equal(new[] { "3", "1", "0" }, new[] { Col("ORG_LAYER", c), Col("ORG_IS_LEAF", a), Col("ORG_IS_LEAF", dest) });
    }

    [Fact]
    public void Merge_moves_the_children_to_the_target_and_retires_the_unit()
    {
        string a = Insert("测试并甲", "T6MA"), child = Insert("测试并子", "T6MC", a), dest = Insert("测试并入", "T6MD");
        // A merge without a target fails and leaves a active.
        Assert.Contains("目标机构不能为空", Post("OrganizationMergePage", "ORG_MERGE", a, ""));
        Assert.Equal("1", Col("ORG_ACTIVE", a));

        Post("OrganizationMergePage", "ORG_MERGE", a, dest);
        // The child is rehung under dest, while a records dest in ORG_UNITE, is retired and, left
        // without children, becomes a leaf.
        Assert.Equal(new[] { dest, "0" }, new[] { Col("ORG_PARENT_ID", child), Col("ORG_IS_LEAF", dest) });
        Assert.Equal(new[] { dest, "0", "1" }, new[] { "ORG_UNITE", "ORG_ACTIVE", "ORG_IS_LEAF" }.Select(k => Col(k, a)));
    }

    [Fact]
    public void Disable_is_refused_while_a_child_is_active_and_enable_turns_a_unit_back_on()
    {
        string parent = Insert("测试停父", "T6SP"), child = Insert("测试停子", "T6SC", parent);
        string ret = "&RetURL=" + WebUtility.UrlEncode("WebListPage.aspx?Source=Organization");
        // A unit with an active child cannot be disabled.
        Assert.Contains("该组织机构下仍然有有效机构存在", site.Get($"WebInitPage.aspx?Source=OrganizationDisable&ID={parent}{ret}"));
        Assert.Equal("1", Col("ORG_ACTIVE", parent));

        // The child is disabled first, so the parent's disable then succeeds and follows RetURL
        // back to the list.
        site.Get($"WebInitPage.aspx?Source=OrganizationDisable&ID={child}{ret}");
        site.Get($"WebInitPage.aspx?Source=OrganizationDisable&ID={parent}{ret}");
        Assert.EndsWith("Source=Organization", site.Url.ToString());
        Assert.Equal(new[] { "0", "0" }, new[] { Col("ORG_ACTIVE", parent), Col("ORG_ACTIVE", child) });
        // Enabling a child leaves its disabled parent as it is.
        site.Get($"WebInitPage.aspx?Source=OrganizationEnable&ID={child}{ret}");
        Assert.Equal(new[] { "0", "1" }, new[] { Col("ORG_ACTIVE", parent), Col("ORG_ACTIVE", child) });
        // An absolute RetURL is not followed; the enable lands on the home page instead.
        site.Get($"WebInitPage.aspx?Source=OrganizationEnable&ID={parent}&RetURL=" + WebUtility.UrlEncode(new Uri(site.Url, "WebListPage.aspx?Source=Organization").ToString()));
        Assert.EndsWith("Source=HomePage", site.Url.ToString());
    }

    [Fact]
    public void Unit_lists_show_centers_top_level_units_with_a_search_and_children()
    {
        // The centers list shows 北京分公司 but not the region 华北大区.
        string html = site.Get("WebListPage.aspx?Source=CenterList");
        Assert.Contains("<td>北京分公司</td>", html);
        Assert.DoesNotContain("华北大区", html);

        // Without a search only top-level units show; a search on the address 北京 narrows them down
        // to 总公司.
        html = site.Get("WebListPage.aspx?Source=OrgSearch");
        Assert.Contains("<td>总公司</td>", html);
        Assert.DoesNotContain("北京分公司", html);
        html = site.Get("WebListPage.aspx?Source=OrgSearch&SearchField=ORG_ADDRESS&SearchValue=" + WebUtility.UrlEncode("北京"));
        Assert.Contains("<td>总公司</td>", html);
        Assert.DoesNotContain("合资公司", html);
        Assert.DoesNotContain("北京分公司", html);

        // SelectChildOrg for unit 1 lists the regions under it but not 北京分公司.
        html = site.Get("WebListPage.aspx?Source=SelectChildOrg&ID=1");
        Assert.Contains("<td>华北大区</td>", html);
        Assert.Contains("<td>华东大区</td>", html);
        Assert.DoesNotContain("北京分公司", html);
    }

    [Fact]
    public void Picker_dialog_searches_units_users_regions_and_reasons()
    {
        // SearchType picks what is searched (OG units, UR users, SX regions, KR reasons); Field
        // names the form field the choice goes to, which is echoed into the page script.
        string Pick(string type, string value) => site.Get($"WebInitPage.aspx?Source=MidSearchPage&SearchType={type}&Field=T.F&SearchValue=" + WebUtility.UrlEncode(value));
        string html = Pick("OG", "北京");
        Assert.Contains("pick('3', this.textContent)\">北京分公司", html);
        Assert.DoesNotContain("总公司", html);
        Assert.Contains(">王店员<", Pick("UR", "王"));
        Assert.DoesNotContain("系统管理员", Pick("UR", "王"));
        Assert.Contains("pick('110000', this.textContent)\">北京市", Pick("SX", "北"));
        Assert.DoesNotContain("上海市", Pick("SX", "北"));
        // The search value may also arrive as a posted form field.
        html = site.Post("WebInitPage.aspx?Source=MidSearchPage&SearchType=KR&Field=T.F", "SearchValue", "迟");
        Assert.Contains(">迟到<", html);
        Assert.DoesNotContain("客户表扬", html);
        Assert.Contains("var field = 'T.F'", html);
    }
}
