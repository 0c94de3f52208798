using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using MySqlConnector;
using Xunit;

// The site's login keeps the last user's id in a static field, so test classes log in one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One browser session on the started site: log in, get pages and post forms (redirects are followed, cookies kept).
public class WebSite
{
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    { BaseAddress = new Uri("http://127.0.0.1:8088/Library/") };

    // The address the last request ended at, after redirects.
    public Uri Url { get; private set; }

    // Answers "OK<next page>" or the login error's text.
    public string Login(string unit, string loginName, string password) =>
        Post("WebInitPage.aspx?Source=LoginPage", "Login.ORG_CODE", unit, "Login.LoginName", loginName, "Login.LoginPass", password);

    public static WebSite LoggedIn(string unit, string loginName, string password)
    {
        var site = new WebSite();
        Assert.StartsWith("OK", site.Login(unit, loginName, password));
        return site;
    }

    public string Get(string url) => Read(client.GetAsync(url).Result);

    // Form fields as name, value, name, value ...
    public string Post(string url, params string[] fields) =>
        Read(client.PostAsync(url, new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2)
            .Select(i => new System.Collections.Generic.KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1])))).Result);

    string Read(HttpResponseMessage response)
    {
        Url = response.RequestMessage.RequestUri;
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return response.Content.ReadAsStringAsync().Result;
    }

    // Runs SQL on the site's database; values are @p0, @p1 ...
    public static object Sql(string sql, params object[] values)
    {
        using (var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["Elderel"].ConnectionString))
        using (var cmd = new MySqlCommand(sql, conn))
        {
            conn.Open();
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd.ExecuteScalar();
        }
    }
}
