/*
 * Drives the started site through WebSite sessions, posting forms and reading pages, then checks
 * the database directly with SQL. The constructor runs Dispose first to remove leftover rows for
 * users 8101-8131, role 8101 and login 'urnew', then seeds users 8101 ('urself') and 8102
 * ('urright'). xUnit builds a new instance for each test and calls Dispose after it, so every test
 * starts from the same rows. Tests read new ids from the address a post ended at. They compare
 * single CONCAT strings, which checks several columns in one assert.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Users, personal info, passwords, roles, user roles and role rights through the started site.
// Users 8101-8131, role 8101 and the login name "urnew" belong to these tests.
public class UserRoleTests : IDisposable
{
    public UserRoleTests()
    {
        // Clears rows an earlier run may have left when it stopped before Dispose, so the seed
        // insert below can reuse ids 8101 and 8102.
        Dispose();
        WebSite.Sql("INSERT INTO UR_USERS (USER_ID, USER_NAME, USER_ORG_ID, USER_LOGIN_NAME, USER_LOGIN_PASSWD, USER_LOGIN_DATE, " +
            "USER_ACTIVE, USER_OUT, USER_UNLOCK_DATE) VALUES (8101, '自助', 1, 'urself', 'pw', '2024-01-01', 1, 0, ''), " +
            "(8102, '授权', 1, 'urright', 'pw', '2024-01-01', 1, 0, '')");
    }

    /// <summary>
    /// Join rows go first. The 'urnew' subquery must run before that user row is deleted, because
    /// the user's id can only be found through the login name. The 'ur角色%' pattern catches roles
    /// created through the insert page with a generated id.
    /// </summary>
    public void Dispose() => WebSite.Sql("DELETE FROM UR_USERS_PART WHERE UP_USER_ID BETWEEN 8101 AND 8131 OR UP_PART_ID = 8101 " +
        "OR UP_USER_ID IN (SELECT USER_ID FROM UR_USERS WHERE USER_LOGIN_NAME = 'urnew'); " +
        "DELETE FROM UR_USERS WHERE USER_ID BETWEEN 8101 AND 8131 OR USER_LOGIN_NAME = 'urnew'; " +
        "DELETE FROM UR_PART WHERE PART_ID = 8101 OR PART_NAME LIKE 'ur角色%'; DELETE FROM SYS_PART_FUNC WHERE PF_PART_ID = 8101; " +
        "DELETE FROM SYS_PART_SUB_FUNC WHERE PSF_PART_ID = 8101");

    /// <summary>
    /// Reads the digits after "ID=" in the query of the last address. Without a match,
    /// Groups[1].Value is "", not null.
    /// </summary>
    static string Id(WebSite site) => Regex.Match(site.Url.Query, @"ID=(\d+)").Groups[1].Value;
    /// <summary>
    /// ExecuteScalar returns the first column of the first row. No row gives null, and a NULL
    /// column gives DBNull, whose ToString is "".
    /// </summary>
    static string Value(string sql, params object[] values) => WebSite.Sql(sql, values)?.ToString();
    /// <summary>
    /// Uses the same yyyy-MM-dd form as MySQL's DATE() output, so it can be compared inside CONCAT
    /// results.
    /// </summary>
    static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
    /// <summary>
    /// Even positions are field names and odd positions are values. For example, ("USER_NAME", "x")
    /// is posted as ("UR_USERS.USER_NAME", "x"), and names like hdUSER_ORG_ID are prefixed too.
    /// </summary>
    static string Users(WebSite site, string url, params string[] f) => site.Post(url, f.Select((v, i) => i % 2 == 0 ? "UR_USERS." + v : v).ToArray());
    static WebSite Admin() => WebSite.LoggedIn("HQ", "admin", "admin");
    /// <summary>
    /// GROUP_CONCAT over no rows is NULL, so this gives "" when user 8101 has no role, and "2" for
    /// one role.
    /// </summary>
    static string Roles() => Value("SELECT GROUP_CONCAT(UP_PART_ID) FROM UR_USERS_PART WHERE UP_USER_ID = 8101");

    [Fact]
    public void User_list_orders_and_pages()
    {
        // seq_1_to_21 yields 1..21, so this adds users 8111-8131. Logins are zero-padded
        // (urpage01..urpage21) so text order matches number order.
        WebSite.Sql("INSERT INTO UR_USERS (USER_ID, USER_NAME, USER_ORG_ID, USER_LOGIN_NAME, USER_ACTIVE, USER_OUT) " +
            "SELECT 8110 + seq, CONCAT('页', seq), 7, CONCAT('urpage', LPAD(seq, 2, '0')), 1, 0 FROM seq_1_to_21");
        var site = Admin();
        // Order=2&Desc=1 sorts descending, so urpage21 heads page 1 and urpage01 falls on page 2.
        string list = "WebListPage.aspx?Source=UsersInfo&SearchField=USER_LOGIN_NAME&SearchValue=urpage&Order=2&Desc=1";
        Assert.Contains("<tr><td>页21</td><td>urpage21</td><td>合资公司</td>", site.Get(list));
        Assert.Contains("<tr><td>页1</td><td>urpage01</td>", site.Get(list + "&Page=2"));
    }

    [Fact]
    public void Administrator_adds_changes_shows_and_deletes_a_user()
    {
        var site = Admin();
        Assert.Contains("<option value=\"1\" selected>是</option>", site.Get("WebInsertPage.aspx?Source=UsersInfo"));
        Users(site, "WebInsertPage.aspx?Source=UsersInfo", "USER_NAME", "新员工", "USER_LOGIN_NAME", "urnew",
            "USER_ORG_ID", "合资公司", "hdUSER_ORG_ID", "7", "USER_EMAIL", "a@b.cn", "USER_ACTIVE", "1", "USER_OUT", "0");
        string id = Id(site);
        Assert.Equal("1 1", Value("SELECT CONCAT(USER_ACTIVE, ' ', USER_CREATE_ID) FROM UR_USERS WHERE USER_ID = @p0 AND USER_ORG_ID = 7", id));

        // Marking the user out with an empty out date is expected to clear USER_ACTIVE, fill in
        // today's date and set an unlock date in year 9999.
        Users(site, "WebUpdatePage.aspx?Source=UsersInfo&ID=" + id, "USER_NAME", "新员工", "USER_OUT", "1", "USER_OUT_DATE", "");
        Assert.Equal("0 " + Today + " 9999", Value("SELECT CONCAT(USER_ACTIVE, ' ', DATE(USER_OUT_DATE), ' ', LEFT(USER_UNLOCK_DATE, 4)) FROM UR_USERS WHERE USER_ID = @p0", id));

        // The role link is written straight into the table so that the detail page can name it. It
        // is removed again before the delete steps.
        WebSite.Sql("INSERT INTO UR_USERS_PART VALUES (@p0, 2)", id);
        Assert.Contains("角色：普通用户", site.Get("WebDetailPage.aspx?Source=UsersInfo&ID=" + id));
        WebSite.Sql("DELETE FROM UR_USERS_PART WHERE UP_USER_ID = @p0", id);

        // GET only shows the confirmation; the POST below performs the delete.
        Assert.Contains("确认删除", site.Get("WebDeletePage.aspx?Source=UsersInfo&ID=" + id));
        site.Post("WebDeletePage.aspx?Source=UsersInfo&ID=" + id);
        Assert.Equal("0", Value("SELECT COUNT(*) FROM UR_USERS WHERE USER_ID = @p0", id));
    }

    [Fact]
    public void User_form_shows_each_mistake_and_a_user_without_the_right_is_refused()
    {
        var site = Admin();
        // One post carries six mistakes: 19 digits against an 18 limit, a date one day before
        // 1900-1-1, an e-mail with no domain, login 'clerk' already used in unit 5, and today's
        // date as birthday.
        string html = Users(site, "WebInsertPage.aspx?Source=UsersInfo", "USER_NAME", "", "USER_LOGIN_NAME", "clerk",
            "USER_ORG_ID", "朝阳一号店", "hdUSER_ORG_ID", "5", "USER_IDENT_NO", new string('1', 19),
            "USER_IN_DATE", "1899-12-31", "USER_EMAIL", "a@", "USER_BIRTHDAY", Today);
        foreach (string error in new[] { "用户姓名不能为空", "身份证号的长度不能超过18", "入职日期必须在1900-1-1和2050-1-1之间", "电子邮件的格式不正确",
            "该机构下的登陆帐号已存在！", "生日不能大于当前日期！" })
            Assert.Contains("<li>" + error + "</li>", html);

        Assert.Contains("您没有使用此功能的权限", WebSite.LoggedIn("SHOP01", "clerk", "clerk").Get("WebListPage.aspx?Source=UsersInfo"));
    }

    [Fact]
    public void A_user_sees_and_changes_only_their_own_personal_info()
    {
        var site = WebSite.LoggedIn("HQ", "urself", "pw");
        string detail = site.Get("WebDetailPage.aspx?Source=PersoanlInfo&ID=1");
        Assert.Contains("<td>自助</td>", detail);
        Assert.DoesNotContain("返回列表", detail);
        Assert.Contains("<li>电子邮件的格式不正确</li>", Users(site, "WebUpdatePage.aspx?Source=PersoanlInfo&ID=1", "USER_EMAIL", "x@"));
        Users(site, "WebUpdatePage.aspx?Source=PersoanlInfo&ID=1", "USER_NAME", "自助改", "USER_PHONE", "010-1");
        // USER_UPDATE_ID 8101 shows that the change is recorded as the user's own.
        Assert.Equal("自助改 010-1 8101", Value("SELECT CONCAT(USER_NAME, ' ', USER_PHONE, ' ', USER_UPDATE_ID) FROM UR_USERS WHERE USER_ID = 8101"));
        Assert.Equal("系统管理员", Value("SELECT USER_NAME FROM UR_USERS WHERE USER_ID = 1"));
    }

    [Fact]
    public void A_user_changes_their_password_after_typing_the_old_one()
    {
        var site = WebSite.LoggedIn("HQ", "urself", "pw");
        const string page = "WebUpdatePage.aspx?Source=ChgPwd&ID=8101";
        // Wrong old password, then mismatched new passwords. Each is expected to return the form
        // with its error before the valid post.
        Assert.Contains("<li>用户旧密码输入错误！</li>", Users(site, page, "USER_OLD_PASSWD", "no", "USER_LOGIN_PASSWD", "n1", "USER_CONFIRM_PASSWD", "n1"));
        Assert.Contains("<li>密码输入不一致！</li>", Users(site, page, "USER_OLD_PASSWD", "pw", "USER_LOGIN_PASSWD", "n1", "USER_CONFIRM_PASSWD", "n2"));
        Users(site, page, "USER_OLD_PASSWD", "pw", "USER_LOGIN_PASSWD", "n1", "USER_CONFIRM_PASSWD", "n1");
        Assert.EndsWith("Source=HomePage", site.Url.ToString());
        // The new password is stored exactly as typed, dated today.
        Assert.Equal("n1 " + Today, Value("SELECT CONCAT(USER_LOGIN_PASSWD, ' ', DATE(USER_PASSWD_CHANGE_DATE)) FROM UR_USERS WHERE USER_ID = 8101"));
    }

    [Fact]
    public void Administrator_sets_a_password_and_sees_the_user()
    {
        var site = Admin();
        const string page = "WebUpdatePage.aspx?Source=AdminChgPwd&ID=8101";
        Assert.Contains("<li>密码输入不一致！</li>", Users(site, page, "USER_ID", "8101", "USER_LOGIN_PASSWD", "a1", "USER_CONFIRM_PASSWD", "a2"));
        // On success the post follows the redirect to the user's detail page, which shows the
        // login name.
        Assert.Contains("<td>urself</td>", Users(site, page, "USER_ID", "8101", "USER_LOGIN_PASSWD", "a1", "USER_CONFIRM_PASSWD", "a1"));
        Assert.EndsWith("WebDetailPage.aspx?Source=UsersInfo&ID=8101", site.Url.ToString());
        // LoggedIn asserts "OK", so a successful login with the new password is the check.
        WebSite.LoggedIn("HQ", "urself", "a1");
    }

    [Fact]
    public void Roles_are_added_checked_changed_shown_and_deleted_only_without_users()
    {
        var site = Admin();
        const string insert = "WebInsertPage.aspx?Source=PartDataSet";
        Assert.Contains("<li>角色名称不能为空</li>", site.Post(insert, "UR_PART.PART_NAME", ""));
        Assert.Contains("<li>角色名称已存在</li>", site.Post(insert, "UR_PART.PART_NAME", "普通用户"));
        // 65 characters is one over the 64-character limit.
        Assert.Contains("<li>角色名称的长度不能超过64</li>", site.Post(insert, "UR_PART.PART_NAME", new string('x', 65)));
        // The name starts with 'ur角色' so that Dispose removes the role even though its id is
        // generated.
        site.Post(insert, "UR_PART.PART_NAME", "ur角色", "UR_PART.PART_DESC", "试");
        string id = Id(site);

        site.Post("WebUpdatePage.aspx?Source=PartDataSet&ID=" + id, "UR_PART.PART_NAME", "ur角色二", "UR_PART.PART_DESC", "改");
        // Linking user 8101 puts the role in use, and the detail page then lists that user with
        // unit 总公司.
        WebSite.Sql("INSERT INTO UR_USERS_PART VALUES (8101, @p0)", id);
        Assert.Contains("<td>ur角色二</td><td>改</td>", site.Get("WebListPage.aspx?Source=PartDataSet"));
        Assert.Contains(">自助</a></td><td>总公司</td>", site.Get("WebDetailPage.aspx?Source=PartDataSet&ID=" + id));

        // Delete is refused while a user holds the role; once the link is gone, the post removes
        // it.
        Assert.Contains("该角色下仍然有用户存在", site.Get("WebDeletePage.aspx?Source=PartDataSet&ID=" + id));
        WebSite.Sql("DELETE FROM UR_USERS_PART WHERE UP_USER_ID = 8101");
        site.Post("WebDeletePage.aspx?Source=PartDataSet&ID=" + id);
        Assert.Equal("0", Value("SELECT COUNT(*) FROM UR_PART WHERE PART_ID = @p0", id));
    }

    [Fact]
    public void The_posted_roles_replace_a_users_roles_only_with_the_sub_function()
    {
        var site = Admin();
        const string page = "WebUpdatePage.aspx?Source=UserPart&ID=8101";
        WebSite.Sql("INSERT INTO UR_USERS_PART VALUES (8101, 1)");
        Assert.Contains("value=\"1\" checked>系统管理员", site.Get(page));
        // Posting role 2 replaces role 1 rather than adding to it; the empty post below removes
        // every role.
        Assert.Contains("角色：普通用户", site.Post(page, "UR_USERS.USER_ID", "8101", "SELECT_PART.REG_PART", "2"));
        Assert.Equal("2", Roles());
        site.Post(page, "UR_USERS.USER_ID", "8101", "SELECT_PART.REG_PART", "");
        Assert.Equal("", Roles());

        var clerk = WebSite.LoggedIn("SHOP01", "clerk", "clerk");
        Assert.Contains("您没有执行此操作的权限", clerk.Get(page));
        // A refused clerk request leaves the roles unchanged.
        Assert.Equal("", Roles());
    }

    [Fact]
    public void Role_rights_are_ticked_replaced_and_given_to_the_roles_users()
    {
        // User 8102 ('urright') holds role 8101, so the rights ticked below reach that user.
        WebSite.Sql("INSERT INTO UR_PART VALUES (8101, 'ur角色权限', ''); INSERT INTO UR_USERS_PART VALUES (8102, 8101)");
        var site = Admin();
        const string page = "WebInitPage.aspx?Source=NewRightMaintainUpdatePage&ID=8101&RetURL=WebDetailPage.aspx%3FSource%3DPartDataSet%26ID%3D8101";
        Assert.DoesNotContain("checked", site.Get(page));
        // Each field name is posted twice, once empty and once with the ticked id: function 223
        // and sub-function 1.
        site.Post(page, "SYS_FUNCTION.FN_ID", "", "SYS_FUNCTION.FN_ID", "223", "SYS_SUB_FUNC.SF_ID", "", "SYS_SUB_FUNC.SF_ID", "1");
        // The post ends at the decoded RetURL, the role's detail page.
        Assert.EndsWith("Source=PartDataSet&ID=8101", site.Url.ToString());
        string html = site.Get(page);
        Assert.Contains("value=\"223\" checked>用户维护", html);
        Assert.Contains("value=\"1\" checked>分配用户角色", html);
        // Exactly two "checked" marks, so nothing but the two posted rights is ticked.
        Assert.Equal(2, Regex.Matches(html, "checked").Count);

        var user = WebSite.LoggedIn("HQ", "urright", "pw");
        Assert.Contains("urright", user.Get("WebListPage.aspx?Source=UsersInfo"));
        Assert.Contains("分配角色", user.Get("WebUpdatePage.aspx?Source=UserPart&ID=8101"));
        // Rights outside the role stay refused for this user.
        Assert.Contains("您没有使用此功能的权限", user.Get("WebListPage.aspx?Source=KaopinReason"));
    }
}
