// Stand-in for the Elderel.Library2 framework (page base classes, session and rights): only the members the module calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Xml;
using MySqlConnector;

namespace Elderel.Library2.Web
{
	[AttributeUsage(AttributeTargets.Class)]
	public class WebPageAttribute : Attribute
	{
		public WebPageAttribute(string alias) { Alias = alias; }
		public string Alias { get; }
		public string Description { get; set; }
		public string Author { get; set; }
		public string CreateDate { get; set; }
	}

	public class AppGbl
	{
		internal AppGbl(Assembly appAssembly) { AppAssembly = appAssembly; }
		public Assembly AppAssembly { get; }
	}

	public class SessionGbl
	{
		internal int LoginAttempts;
		public LoginInfo Info { get; } = new LoginInfo();
		public Rights Rights { get; } = new Rights();

		internal static SessionGbl Current
		{
			get
			{
				var session = HttpContext.Current.Session;
				if (!(session["SessionGbl"] is SessionGbl g)) session["SessionGbl"] = g = new SessionGbl();
				return g;
			}
		}
	}

	public class Rights
	{
		public FunctionRight FunctionRight { get; } = new FunctionRight();
		public DataRight DataRight { get; } = new DataRight();
	}

	// The functions (SYS_PART_FUNC) and sub-functions (SYS_PART_SUB_FUNC) of the user's roles.
	public class FunctionRight
	{
		readonly HashSet<string> functions = new HashSet<string>(), subFunctions = new HashSet<string>();

		public void Initialize(object userId)
		{
			functions.Clear();
			subFunctions.Clear();
			const string parts = "(SELECT UP_PART_ID FROM UR_USERS_PART WHERE UP_USER_ID = @p0)";
			using (MySqlConnection conn = Db.Open())
			{
				var ds = new System.Data.DataSet();
				foreach (DataRow r in Db.Load(ds, "F", Db.Cmd(conn, "SELECT PF_FN_ID FROM SYS_PART_FUNC WHERE PF_PART_ID IN " + parts, userId)).Rows)
					functions.Add(r[0].ToString());
				foreach (DataRow r in Db.Load(ds, "S", Db.Cmd(conn, "SELECT SF_FN_ID, SF_NAME_ID FROM SYS_SUB_FUNC JOIN SYS_PART_SUB_FUNC ON PSF_SF_ID = SF_ID " +
					"WHERE PSF_PART_ID IN " + parts, userId)).Rows)
					subFunctions.Add(r[0] + "/" + r[1]);
			}
		}

		internal bool Has(string functionKey) => functions.Contains(functionKey);

		public void CheckSubFunction(string fnId, string nameId)
		{
			if (!subFunctions.Contains(fnId + "/" + nameId))
				throw new ErrorPageException("无权操作", "您没有执行此操作的权限。");
		}
	}

	// The module reads no data rights, so there is nothing to load.
	public class DataRight
	{
		public void Initialize(object userId) { }
	}

	public abstract class WebBasePage
	{
		BaseTransformAll transform;

		protected WebBasePage(Page webPage) { }

		public HttpRequest Request => HttpContext.Current.Request;
		public HttpResponse Response => HttpContext.Current.Response;
		public BaseDataSet Source { get; set; }
		public string IeXslFile { get; set; }
		// Pages need a logged-in visitor unless they switch this off.
		public bool SupportLogin { get; set; } = true;
		public bool IsIe => (Request.UserAgent ?? "").Contains("MSIE");
		public SessionGbl SessionGbl => SessionGbl.Current;
		public AppGbl AppGbl => new AppGbl(GetType().Assembly);
		public BaseTransformAll Transform
		{
			get => transform ?? (Transform = new BaseTransformAll());
			set { transform = value; value.Page = this; }
		}

		protected virtual void InitializeData() { }
		protected virtual void SetData() { }
		protected virtual void WritePage() => Response.Write(Transform.TransformAll(IsIe, 0));

		internal abstract void Run();

		internal bool SendToLogin()
		{
			if (!SupportLogin || SessionGbl.Info.IsLogin) return false;
			Response.Redirect("WebInitPage.aspx?Source=" + Aliases.Login);
			return true;
		}

		internal bool IsPost => Request.HttpMethod == "POST";
	}

	public class WebBaseXmlPage : WebBasePage
	{
		public WebBaseXmlPage(Page webPage) : base(webPage) { }

		protected virtual void ProcessPage()
		{
			SetData();
			WritePage();
		}

		internal override void Run()
		{
			InitializeData();
			if (!SendToLogin()) ProcessPage();
		}
	}

	public class XmlHttpGenerator
	{
		readonly WebBasePage page;
		internal XmlHttpGenerator(WebBasePage page) { this.page = page; }
		public void CommitData() => ((XmlDataSet)page.Source).CommitWork();
	}

	// GET runs SetData and shows the page; a post (form fields TABLE.FIELD in Source.PostDataSet) runs ProcessPostPage,
	// and an InformationException from it shows the page again.
	public class WebXmlHttpPage : WebBasePage
	{
		public WebXmlHttpPage(Page webPage) : base(webPage) { Generator = new XmlHttpGenerator(this); }

		public XmlHttpGenerator Generator { get; }
		protected virtual void ProcessPostPage() { }
		protected void RedirectRetURL() => Response.Redirect(Html.LocalUrl(Request.QueryString["RetURL"]) ?? "WebInitPage.aspx?Source=HomePage");

		internal override void Run()
		{
			InitializeData();
			if (SendToLogin()) return;
			if (IsPost)
			{
				((XmlDataSet)Source).PostDataSet = Html.ReadPost(Request.Form);
				try { ProcessPostPage(); return; }
				catch (InformationException) { }
			}
			else SetData();
			WritePage();
		}
	}

	public class WebUpdatePage : WebXmlHttpPage
	{
		public WebUpdatePage(Page webPage) : base(webPage) { }
	}

	public class MidSearchGenerator
	{
		readonly WebBaseMidSearchPage page;
		internal MidSearchGenerator(WebBaseMidSearchPage page) { this.page = page; }
		internal string Value = HttpContext.Current.Request.QueryString["SearchValue"] ?? "";

		public void SetParamData() { Value = page.Request.Form["SearchValue"] ?? ""; }

		// Fills MID_SEARCH (VALUE, NAME) with the items of the page's code whose name contains the value.
		public void Search(string value)
		{
			DataTable t = ResetTable(page.Source);
			foreach (DataRow r in MidSearchItem.Items(page.Type, page.Source.DbConnection).Rows)
				if (r[1].ToString().IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0) t.Rows.Add(r[0].ToString(), r[1].ToString());
		}

		static DataTable ResetTable(BaseDataSet ds)
		{
			DataTable t = ds.Tables["MID_SEARCH"] ?? ds.Tables.Add("MID_SEARCH");
			t.Reset();
			t.Columns.Add("VALUE");
			t.Columns.Add("NAME");
			return t;
		}
	}

	// The picker dialog: ?SearchType=<code>&Field=<TABLE.FIELD of the opener>&SearchValue=<text>.
	public abstract class WebBaseMidSearchPage : WebBasePage
	{
		protected WebBaseMidSearchPage(Page webPage) : base(webPage) { }

		public MidSearchGenerator Generator { get; private set; }
		protected abstract string MidType { get; }
		internal string Type => MidType;

		protected override void InitializeData()
		{
			Source = new EmptyXmlDataSet();
			Generator = new MidSearchGenerator(this);
		}

		protected virtual void Search(string value) => Generator.Search(value);

		internal override void Run()
		{
			InitializeData();
			if (SendToLogin()) return;
			if (IsPost) SetData();
			Search(Generator.Value);
			WritePage();
		}
	}

	// GET shows the login form; a post of Login.* fields runs CheckLogin and answers "OK<url>" or the error's text.
	public class WebBaseLoginPage : WebBasePage
	{
		public WebBaseLoginPage(Page webPage) : base(webPage) { SupportLogin = false; }

		public string DefaultPage { get; set; }
		protected string RedirectPath() => DefaultPage;
		protected virtual void InitPageData() { }
		protected virtual void SucceedCommit() { }

		internal override void Run()
		{
			InitializeData();
			if (!IsPost)
			{
				SetData();
				InitPageData();
				WritePage();
				return;
			}
			DataTable login = Source.Tables["Login"];
			DataRow row = login.NewRow();
			foreach (DataColumn c in login.Columns)
				row[c] = Request.Form["Login." + c.ColumnName] ?? "";
			row["LoginAttempts"] = SessionGbl.LoginAttempts;
			login.Rows.Add(row);
			try
			{
				((LoginDataSet)Source).Login(row);
				SessionGbl.LoginAttempts = 0;
				SucceedCommit();
			}
			catch (LoginException e)
			{
				SessionGbl.LoginAttempts++;
				Response.Write(e.Message);
			}
		}
	}

	public class WebBaseLogoutPage : WebBasePage
	{
		public WebBaseLogoutPage(Page webPage) : base(webPage) { SupportLogin = false; }

		public string LoginPage { get; set; }

		internal override void Run()
		{
			InitializeData();
			HttpContext.Current.Session.Abandon();
			Response.Redirect(LoginPage);
		}
	}
}
