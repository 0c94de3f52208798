/*
 * Drives the evaluation (Kaopin), reason (KaopinReason), own-evaluation (PersonKaopin) and
 * code-table pages through WebSite, which posts forms, follows redirects into Url and, through
 * WebSite.Sql, runs SQL with @p0-style arguments and returns one value, or null when no row
 * matches. xUnit builds a new instance for each test and calls Dispose after it, so each test
 * starts from freshly seeded rows and leaves none of them behind. Keys the site generates are
 * checked against the SYS_UNI_ID counter, and Id reads them back from the URL a save redirects to.
 */
using System;
using Xunit;

// Evaluations, reasons, own evaluations and code tables through the started site. User 71, evaluations 900001-900002,
// rows of reasons or evaluations named "测试…", code table CD_KCT_TEST (entry 91) belong to these tests.
public class KaopinCodeTableTests : IDisposable
{
    /// <summary>
    /// Dispose runs first so that rows left by an interrupted earlier run are gone before the
    /// inserts below, which would otherwise clash on the same keys.
    /// </summary>
    public KaopinCodeTableTests()
    {
        Dispose();
        WebSite.Sql("INSERT INTO UR_USERS (USER_ID, USER_NAME, USER_ORG_ID, USER_LOGIN_NAME, USER_LOGIN_PASSWD, USER_LOGIN_DATE, " +
            "USER_ACTIVE, USER_OUT, USER_UNLOCK_DATE) VALUES (71, '考评测试', 1, 'kpself', 'pw', '2024-01-01', 1, 0, '')");
        WebSite.Sql("INSERT INTO SYS_KAOPIN (SK_ID, SK_USER_ID, SK_KR_ID, SK_DATE, SK_KAOPIN_MAN, SK_FENZHI) VALUES " +
            "(900001, 71, 1, '2024-05-01', '测试甲', 5), (900002, 2, 2, '2024-05-02', '测试乙', -2)");
        WebSite.Sql("CREATE TABLE IF NOT EXISTS CD_KCT_TEST (CODE_VALUE varchar(32) PRIMARY KEY, CODE_NAME varchar(100) NOT NULL)");
        WebSite.Sql("INSERT INTO CD_KCT_TEST VALUES ('1', '甲'), ('2', '乙'), ('3', '丙')");
        // Entry 91 in CODE_TABLE_LIST registers CD_KCT_TEST, which is what makes the code-table
        // list and edit pages offer it.
        WebSite.Sql("INSERT INTO CODE_TABLE_LIST VALUES (91, 'CD_KCT_TEST', 'SYSTEM', '测试代码', '', '1', '甲', 1)");
    }

    public void Dispose()
    {
        WebSite.Sql("DELETE FROM UR_USERS WHERE USER_ID = 71");
        // Rows the tests create through the site get generated keys, so they are found by the 测试
        // prefix of the evaluator or reason rather than by ID.
        WebSite.Sql("DELETE FROM SYS_KAOPIN WHERE SK_KAOPIN_MAN LIKE '测试%'");
        WebSite.Sql("DELETE FROM SYS_KAOPIN_REASON WHERE KR_REASON LIKE '测试%'");
        WebSite.Sql("DELETE FROM CODE_TABLE_LIST WHERE DTB_ID = 91");
        WebSite.Sql("DROP TABLE IF EXISTS CD_KCT_TEST");
    }

    /// <summary>
    /// Takes everything after the first "&amp;ID=" in the current URL's query, so ID must be the
    /// last parameter: "?Source=Kaopin&amp;ID=123" gives "123".
    /// </summary>
    static string Id(WebSite site) => site.Url.Query.Substring(site.Url.Query.IndexOf("&ID=") + 4);

    /// <summary>
    /// Alternating form names and values. Each lookup posts the shown text and, in the hd-prefixed
    /// field, the key, so the user is always 王店员 with key 2, while kr and hdKr carry the reason's
    /// text and key.
    /// </summary>
    static string[] Evaluation(string kr, string hdKr, string score, string date, string man) => new[] {
        "SYS_KAOPIN.SK_USER_ID", "王店员", "SYS_KAOPIN.hdSK_USER_ID", "2", "SYS_KAOPIN.SK_KR_ID", kr, "SYS_KAOPIN.hdSK_KR_ID", hdKr,
        "SYS_KAOPIN.SK_FENZHI", score, "SYS_KAOPIN.SK_DATE", date, "SYS_KAOPIN.SK_KAOPIN_MAN", man };

    [Fact]
    public void Evaluations_are_listed_inserted_with_creator_updated_with_updater_shown_and_deleted()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        Assert.Contains("<td>测试乙</td>", site.Get("WebListPage.aspx?Source=Kaopin&Order=2"));
        // The site draws new keys from SYS_UNI_ID, so the evaluation about to be inserted should
        // get the stored UNI_NEXT plus one.
        object next = Convert.ToInt32(WebSite.Sql("SELECT UNI_NEXT FROM SYS_UNI_ID WHERE UNI_TABLE = 'SYS_KAOPIN'")) + 1;

        Assert.Contains("<td>客户表扬</td>", site.Post("WebInsertPage.aspx?Source=Kaopin", Evaluation("客户表扬", "3", "10", "2025-01-05", "测试丙")));
        string id = Id(site);
        Assert.Equal(next.ToString(), id);
        // The creator is stamped as user 1, the logged-in admin, with today's date; CONCAT folds
        // both into the one value Sql returns.
        Assert.Equal("1|" + DateTime.Today.ToString("yyyy-MM-dd"), WebSite.Sql("SELECT CONCAT(SK_CREATE_ID, '|', DATE(SK_CREATE_DATE)) FROM SYS_KAOPIN WHERE SK_ID = @p0", id));

        // A fresh reason is inserted so the update below can switch the evaluation to a reason key
        // that did not exist when the evaluation was created.
        site.Post("WebInsertPage.aspx?Source=KaopinReason", "SYS_KAOPIN_REASON.KR_REASON", "测试周末", "SYS_KAOPIN_REASON.KR_FENZHI", "4");
        string kr = Id(site);
        string detail = site.Post("WebUpdatePage.aspx?Source=Kaopin&ID=" + id, Evaluation("测试周末", kr, "-2", "2025-01-06", "测试丙"));
        Assert.Contains("<th>考评原因</th><td>测试周末</td>", detail);
        Assert.Contains("<th>修改人</th><td>系统管理员</td>", detail);
        // Expects the new reason key, the score -2 and updater 1, joined into one string.
        Assert.Equal(kr + "|-2|1", WebSite.Sql("SELECT CONCAT(SK_KR_ID, '|', SK_FENZHI, '|', SK_UPDATE_ID) FROM SYS_KAOPIN WHERE SK_ID = @p0", id));

        site.Post("WebDeletePage.aspx?Source=Kaopin&ID=" + id);
        // Sql gives null when no row matches, which shows the delete took effect.
        Assert.Null(WebSite.Sql("SELECT SK_ID FROM SYS_KAOPIN WHERE SK_ID = @p0", id));
    }

    [Fact]
    public void An_evaluation_needs_every_field_a_listed_reason_a_number_and_the_right()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        string html = site.Post("WebInsertPage.aspx?Source=Kaopin", Evaluation("", "", "", "", ""));
        foreach (string name in new[] { "考评原因", "考评时间", "考评人", "考评分值" }) Assert.Contains("<li>" + name + "不能为空</li>", html);
        // Reason text 没有 with key 99 is not a listed reason and 十 is not a number, so the post
        // fails on both while its date and evaluator pass; the count then shows that neither
        // failed post stored a row.
        html = site.Post("WebInsertPage.aspx?Source=Kaopin", Evaluation("没有", "99", "十", "2025-01-05", "测试丁"));
        Assert.Contains("<li>考评原因不在可选范围内</li>", html);
        Assert.Contains("<li>考评分值的格式不正确</li>", html);
        Assert.Equal(0L, WebSite.Sql("SELECT COUNT(*) FROM SYS_KAOPIN WHERE SK_KAOPIN_MAN IN ('', '测试丁')"));

        // A shop clerk has no right to the evaluation list.
        Assert.Contains("无权访问", WebSite.LoggedIn("SHOP01", "clerk", "clerk").Get("WebListPage.aspx?Source=Kaopin"));
    }

    [Fact]
    public void Choosing_a_reason_fetches_its_score_for_the_form()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        // The insert form's script asks the select-items page for the chosen reason key k, so that
        // it can fill in that reason's score.
        Assert.Contains("fetch('WebSelectItemsPage.aspx?Source=SelectKR&Value=' + k)", site.Get("WebInsertPage.aspx?Source=Kaopin"));
        Assert.Equal("<Data><RELATED_VALUE><KR_ID>2</KR_ID><KR_REASON>迟到</KR_REASON><SK_FENZHI>-2</SK_FENZHI></RELATED_VALUE></Data>",
            site.Get("WebSelectItemsPage.aspx?Source=SelectKR&Value=2"));
        // A Value that is no reason key, here one shaped like SQL, yields an empty Data element
        // instead of any rows.
        Assert.Equal("<Data />", site.Get("WebSelectItemsPage.aspx?Source=SelectKR&Value=0'%20OR%20'1'='1"));
    }

    [Fact]
    public void Reasons_are_inserted_with_a_new_key_offered_by_the_picker_updated_in_place_and_deleted()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        const string picker = "WebInitPage.aspx?Source=MidSearchPage&SearchType=KR&Field=SYS_KAOPIN.SK_KR_ID";
        Assert.DoesNotContain("测试加班", site.Get(picker));
        // As with evaluations, the reason about to be inserted should get the stored counter plus
        // one.
        object next = Convert.ToInt32(WebSite.Sql("SELECT UNI_NEXT FROM SYS_UNI_ID WHERE UNI_TABLE = 'SYS_KAOPIN_REASON'")) + 1;
        Assert.Contains("<td>测试加班</td>", site.Post("WebInsertPage.aspx?Source=KaopinReason", "SYS_KAOPIN_REASON.KR_REASON", "测试加班", "SYS_KAOPIN_REASON.KR_FENZHI", "3"));
        string id = Id(site);
        Assert.Equal(next.ToString(), id);
        // After the insert the picker lists the reason with its key, ready to be put into
        // SK_KR_ID.
        Assert.Contains("pick('" + id + "', this.textContent)\">测试加班</a>", site.Get(picker));

        Assert.Contains("<td>4</td>", site.Post("WebUpdatePage.aspx?Source=KaopinReason&ID=" + id, "SYS_KAOPIN_REASON.KR_REASON", "测试加班", "SYS_KAOPIN_REASON.KR_FENZHI", "4"));
        Assert.Equal(id, Id(site));
        // The update kept the key and drew none: UNI_NEXT still equals the value the insert moved
        // it to.
        Assert.Equal(next.ToString(), WebSite.Sql("SELECT UNI_NEXT FROM SYS_UNI_ID WHERE UNI_TABLE = 'SYS_KAOPIN_REASON'").ToString());

        // A reason of a single space counts as empty, just like the empty score; the failed update
        // leaves the stored reason as it was, which the list check then shows.
        string html = site.Post("WebUpdatePage.aspx?Source=KaopinReason&ID=" + id, "SYS_KAOPIN_REASON.KR_REASON", " ", "SYS_KAOPIN_REASON.KR_FENZHI", "");
        Assert.Contains("<li>考评原因不能为空</li><li>考评分值不能为空</li>", html);
        Assert.Contains("<td>测试加班</td>", site.Get("WebListPage.aspx?Source=KaopinReason"));

        site.Post("WebDeletePage.aspx?Source=KaopinReason&ID=" + id);
        Assert.Null(WebSite.Sql("SELECT KR_ID FROM SYS_KAOPIN_REASON WHERE KR_ID = @p0", id));
        Assert.Contains("无权访问", WebSite.LoggedIn("SHOP01", "clerk", "clerk").Get("WebListPage.aspx?Source=KaopinReason"));
    }

    [Fact]
    public void A_user_sees_only_own_evaluations_and_changes_none()
    {
        // User 71 owns only evaluation 900001; 900002 belongs to user 2, so the list must hold
        // exactly one row.
        var site = WebSite.LoggedIn("HQ", "kpself", "pw");
        string list = site.Get("WebListPage.aspx?Source=PersonKaopin");
        Assert.Contains("<td>测试甲</td>", list);
        Assert.Contains("共 1 条", list);
        Assert.DoesNotContain("新增", list);
        Assert.Contains("<td>按时完成任务</td>", site.Get("WebDetailPage.aspx?Source=PersonKaopin&ID=900001"));
        // Insert, update and delete are all closed for own evaluations, so the posted score of 100
        // never reaches the row, which keeps its seeded 5.
        foreach (string page in new[] { "Insert", "Update", "Delete" })
            Assert.Contains("此功能已关闭", site.Post("Web" + page + "Page.aspx?Source=PersonKaopin&ID=900001", "SYS_KAOPIN.SK_FENZHI", "100"));
        Assert.Equal(5, WebSite.Sql("SELECT SK_FENZHI FROM SYS_KAOPIN WHERE SK_ID = 900001"));
    }

    [Fact]
    public void A_code_table_saves_changed_added_and_removed_rows()
    {
        var site = WebSite.LoggedIn("HQ", "admin", "admin");
        Assert.Contains("ID=91\">测试代码</a>", site.Get("WebListPage.aspx?Source=CodeTable"));
        Assert.Contains("<input name=\"CD_KCT_TEST.CODE_VALUE\" value=\"2\">", site.Get("WebUpdatePage.aspx?Source=CodeTable&ID=91"));

        // Rows post as repeated value/name pairs in order: row 1 is renamed to 甲一, row 2 is sent
        // with an empty value and so removed, row 3 is unchanged and row 4 is new.
        site.Post("WebUpdatePage.aspx?Source=CodeTable&ID=91", "CODE_TABLE_LIST.DTB_ID", "91",
            "CD_KCT_TEST.CODE_VALUE", "1", "CD_KCT_TEST.CODE_NAME", "甲一", "CD_KCT_TEST.CODE_VALUE", "", "CD_KCT_TEST.CODE_NAME", "乙",
            "CD_KCT_TEST.CODE_VALUE", "3", "CD_KCT_TEST.CODE_NAME", "丙", "CD_KCT_TEST.CODE_VALUE", "4", "CD_KCT_TEST.CODE_NAME", "丁");
        Assert.EndsWith("Source=CodeTable", site.Url.ToString());
        // GROUP_CONCAT ordered by value gives "1甲一,3丙,4丁", which shows that the change, the
        // removal and the addition were all saved.
        Assert.Equal("1甲一,3丙,4丁", WebSite.Sql("SELECT GROUP_CONCAT(CODE_VALUE, CODE_NAME ORDER BY CODE_VALUE) FROM CD_KCT_TEST"));

        // The code-table source refuses the insert, detail and delete pages.
        foreach (string page in new[] { "Insert", "Detail", "Delete" })
            Assert.Contains("此功能已关闭", site.Get("Web" + page + "Page.aspx?Source=CodeTable&ID=91"));
    }
}
