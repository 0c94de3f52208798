/*
 * Checks the login answers, account locking, the first-login detour to the password change,
 * logout, the home-page month calendar and the shop status switch, each through a new or logged-in
 * WebSite. Login returns the site's answer text: "OK" followed by the main page URL on success, or
 * an error message. The users seeded here cover a first login (empty login date), a lock trial and
 * a user of unit 5, and Dispose removes them both before and after each test.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

// Login, logout, home page calendar and shop status, through the started site. Users 91-93 belong to these tests.
public class LoginHomeTests : IDisposable
{
    /// <summary>
    /// The successful login answer: "OK" and the main frame page, whose Source opens the home page
    /// inside it.
    /// </summary>
    const string Home = "OK../Library/WebMainPage.aspx?Source=WebInitPage.aspx?Source=HomePage";

    public LoginHomeTests()
    {
        Dispose();
        WebSite.Sql("INSERT INTO UR_USERS (USER_ID, USER_NAME, USER_ORG_ID, USER_LOGIN_NAME, USER_LOGIN_PASSWD, USER_LOGIN_DATE, " +
            "USER_ACTIVE, USER_OUT, USER_UNLOCK_DATE) VALUES (91, '新用户', 1, 'fresh', 'pw', '', 1, 0, ''), " +
            "(92, '试锁', 1, 'trylock', 'pw', '2024-01-01', 1, 0, ''), (93, '店长', 5, 'keeper', 'pw', '2024-01-01', 1, 0, '')");
    }

    public void Dispose() => WebSite.Sql("DELETE FROM UR_USERS WHERE USER_ID IN (91, 92, 93)");

    [Fact]
    public void Login_shows_each_error_and_locks_after_six_failed_tries()
    {
        var site = new WebSite();
        // Each message comes from a different check: unknown unit code, retired unit, unknown
        // login name, user who has left.
        Assert.Equal("该机构不存在", site.Login("NOSUCH", "admin", "admin"));
        Assert.Equal("该机构已注销", site.Login("EAST", "admin", "admin"));
        Assert.Equal("该用户不存在", site.Login("HQ", "nobody", "x"));
        Assert.Equal("该用户已离职", site.Login("HQ", "gone", "gone"));

        var locking = new WebSite();
        // Six wrong passwords in a row lock user 92 by setting USER_ACTIVE to 0; after that even
        // the right password is refused, and a new session does not help either.
        for (int i = 0; i < 6; i++) Assert.Equal("密码错误", locking.Login("HQ", "trylock", "wrong"));
        Assert.Equal("该用户处于锁定状态", locking.Login("HQ", "trylock", "pw"));
        Assert.Equal("0", WebSite.Sql("SELECT USER_ACTIVE FROM UR_USERS WHERE USER_ID = 92").ToString());
        Assert.Equal("该用户处于锁定状态", new WebSite().Login("HQ", "trylock", "pw"));
        // A lock lasts until USER_UNLOCK_DATE: a date far ahead keeps the user locked, while a
        // time one minute past, written in the current culture's format, lets the login through.
        WebSite.Sql("UPDATE UR_USERS SET USER_UNLOCK_DATE = '9999/12/31' WHERE USER_ID = 92");
        Assert.Equal("该用户处于锁定状态", new WebSite().Login("HQ", "trylock", "pw"));
        WebSite.Sql("UPDATE UR_USERS SET USER_UNLOCK_DATE = @p0 WHERE USER_ID = 92", DateTime.Now.AddMinutes(-1).ToString());
        Assert.Equal(Home, new WebSite().Login("HQ", "trylock", "pw"));
    }

    [Fact]
    public void Login_opens_the_home_page_or_first_the_password_change()
    {
        var site = new WebSite();
        Assert.Equal(Home, site.Login("HQ", "admin", "admin"));
        Assert.Contains("<iframe name=\"main\" src=\"WebInitPage.aspx?Source=HomePage\"", site.Get("WebMainPage.aspx?Source=WebInitPage.aspx?Source=HomePage"));

        // User 91 has an empty login date, so the login leads first to the password change for ID
        // 91, with %26 keeping the & inside the Source value; the login also records a login date.
        Assert.Equal("OK../Library/WebMainPage.aspx?Source=WebUpdatePage.aspx?Source=ChgPwd%26ID=91", new WebSite().Login("HQ", "fresh", "pw"));
        Assert.NotEqual("", WebSite.Sql("SELECT USER_LOGIN_DATE FROM UR_USERS WHERE USER_ID = 91").ToString());
    }

    [Fact]
    public void Logout_ends_the_session()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        // The logout page shows the login form, and the session is gone, so asking for the home
        // page afterwards ends on the login page.
        Assert.Contains("Login.LoginPass", site.Get("WebInitPage.aspx?Source=LogoutPage"));
        site.Get("WebInitPage.aspx?Source=HomePage");
        Assert.EndsWith("Source=LoginPage", site.Url.ToString());
    }

    [Fact]
    public void Home_page_shows_the_month_with_lunar_days_and_refuses_a_bad_date()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        // Date picks the month to show; the previous-month and next-month links keep day 10.
        string html = site.Get("WebInitPage.aspx?Source=HomePage&Date=2025-2-10");
        Assert.Contains("2025年2月", html);
        Assert.Contains("Date=2025-1-10\">上个月", html);
        Assert.Contains("Date=2025-3-10\">下个月", html);
        // The lunar new year fell on 29 January 2025 and the second lunar month began on 28 February.
        Assert.Contains("title=\"2025年1月29日\" style=\"color:#aaa\"><b>29</b><br><small>正月</small>", html);
        Assert.Contains("<b>28</b><br><small>二月</small>", html);
        // Thirty-five cells make five weeks of seven, with days outside February included.
        Assert.Equal(35, Regex.Matches(html, "<td title=").Count);
        // An HQ user belongs to no shop, so no shop status is shown.
        Assert.DoesNotContain("本店状态", html);

        // An impossible date gives an error heading, and a visitor without a session is sent to
        // the login page.
        Assert.Contains("<h3 class=\"errors\">", site.Get("WebInitPage.aspx?Source=HomePage&Date=2025-13-45"));
        var visitor = new WebSite();
        visitor.Get("WebInitPage.aspx?Source=HomePage");
        Assert.EndsWith("Source=LoginPage", visitor.Url.ToString());
    }

    [Fact]
    public void A_shop_user_sees_and_changes_the_shop_status()
    {
        var site = WebSite.LoggedIn("SHOP01", "keeper", "pw");
        // The status is reset to 0 first, since this test leaves status 3 behind.
        WebSite.Sql("UPDATE SYS_ORGANIZATION SET ORG_UNUSED1 = '0' WHERE ORG_ID = 5");
        Assert.Contains("本店状态：<b>正常营业</b>", site.Get("WebInitPage.aspx?Source=HomePage"));

        // Status 3 is stored in ORG_UNUSED1, and the page redirects back to the home page, which
        // names that status 暂停营业.
        string html = site.Get("WebInitPage.aspx?Source=ChangeShopStatus&Status=3");
        Assert.EndsWith("Source=HomePage", site.Url.ToString());
        Assert.Contains("本店状态：<b>暂停营业</b>", html);
        Assert.Equal("3", WebSite.Sql("SELECT ORG_UNUSED1 FROM SYS_ORGANIZATION WHERE ORG_ID = 5"));
    }
}
