// Stand-in for the Elderel.Library2 framework (the handler of /Library/*.aspx, alias lookup, XML and XSLT output):
// only what the module's pages and data sets need.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using System.Xml.Xsl;
using Elderel.Library2.Data;
using Elderel.Library2.Exceptions;
using Elderel.Library2.Web;

namespace Elderel.Library2.Xml
{
	public enum TransformPos { Clip = 1 }

	// Transforms the page's Source with its IeXslFile; the resource named for Clip replaces <!--Clip--> in the output.
	public class BaseTransformAll
	{
		internal WebBasePage Page;
		public string AssemblyFile { get; set; }
		public string AssemblySource { get; set; }

		protected virtual void InitializeData() { }
		protected virtual void GetResourceName(TransformPos flags, ref string resourceName) { }

		public string TransformAll(bool isIe, int style)
		{
			InitializeData();
			string html = Html.Render(HttpContext.Current, Page.Source, Page.IeXslFile, null, null);
			string name = null;
			GetResourceName(TransformPos.Clip, ref name);
			if (name == null) return html;
			Assembly asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.CodeBase == AssemblyFile)
				?? Assembly.LoadFrom(new Uri(AssemblyFile).LocalPath);
			return html.Replace("<!--Clip-->", new ResourceManager(AssemblySource, asm).GetString(name));
		}
	}
}

namespace Elderel.Library2.Web
{
	internal static class Aliases
	{
		static Dictionary<string, Type> types;

		// [WebPage] and [DataSet] classes of the site's assemblies, by alias ("page:" or "data:" in front).
		internal static Type Find(string kind, string alias)
		{
			if (types == null)
			{
				var found = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
				foreach (string file in Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll"))
				{
					Type[] all;
					try { all = Assembly.Load(AssemblyName.GetAssemblyName(file)).GetTypes(); }
					catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
					catch (BadImageFormatException) { continue; }
					foreach (Type t in all)
					{
						foreach (var a in t.GetCustomAttributes<WebPageAttribute>(false)) found["page:" + a.Alias] = t;
						foreach (var a in t.GetCustomAttributes<DataSetAttribute>(false)) found["data:" + a.Alias] = t;
					}
				}
				types = found;
			}
			types.TryGetValue(kind + ":" + alias, out Type type);
			return type;
		}

		internal static string Login
		{
			get
			{
				Find("page", "");
				return types.First(p => p.Key.StartsWith("page:") && typeof(WebBaseLoginPage).IsAssignableFrom(p.Value)).Key.Substring(5);
			}
		}
	}

	// Maps Library/*.aspx: WebInitPage (a [WebPage] class), WebMainPage (the frame around an inner page),
	// Web{List,Insert,Update,Detail,Delete}Page (a [DataSet] class) and WebSelectItemsPage (a SelectItemsBaseDataSet as XML).
	public class PageHandler : IHttpHandler, IRequiresSessionState
	{
		public bool IsReusable => true;

		public void ProcessRequest(HttpContext ctx)
		{
			string page = Path.GetFileNameWithoutExtension(ctx.Request.Path), source = ctx.Request.QueryString["Source"] ?? "";
			ctx.Response.ContentType = "text/html; charset=utf-8";
			BaseDataSet data = null;
			try
			{
				if (page == "WebInitPage")
				{
					Type type = Aliases.Find("page", source) ?? throw NotFound(source);
					var p = (WebBasePage)Activator.CreateInstance(type, new System.Web.UI.Page());
					try { p.Run(); }
					finally { p.Source?.Dispose(); }
					return;
				}
				if (!SessionGbl.Current.Info.IsLogin)
				{
					ctx.Response.Redirect("WebInitPage.aspx?Source=" + Aliases.Login);
					return;
				}
				if (page == "WebMainPage")
					Html.Write(ctx, new System.Data.DataSet(), "Library/Main.xslt", null, null);
				else if (page == "WebSelectItemsPage")
				{
					var items = (SelectItemsBaseDataSet)Activator.CreateInstance(Aliases.Find("data", source) ?? throw NotFound(source));
					data = items;
					items.SetData(ctx.Request.QueryString["Value"]);
					ctx.Response.ContentType = "text/xml; charset=utf-8";
					ctx.Response.Write(Html.ToXml(items));
				}
				else if (page.StartsWith("Web") && page.EndsWith("Page") && Enum.TryParse(page.Substring(3, page.Length - 7), out PageStyle style))
				{
					var ds = (XmlDataSet)Activator.CreateInstance(Aliases.Find("data", source) ?? throw NotFound(source));
					data = ds;
					ds.Serve(style, source, ctx);
				}
				else throw NotFound(page);
			}
			catch (ErrorPageException e)
			{
				ctx.Response.Clear();
				var t = new DataTable("Error");
				t.Columns.Add("PageTitle");
				t.Columns.Add("ErrorTitle");
				t.Columns.Add("ErrorBody");
				t.Rows.Add(e.PageTitle, e.ErrorTitle, e.ErrorBody);
				Html.Write(ctx, new System.Data.DataSet(), "Library/Error.xslt", null, t);
			}
			finally { data?.Dispose(); }
		}

		static ErrorPageException NotFound(string name) =>
			new ErrorPageException("页面不存在", "找不到页面 " + name + "。");
	}

	internal static class Html
	{
		static readonly Dictionary<string, (DateTime, XslCompiledTransform)> views = new Dictionary<string, (DateTime, XslCompiledTransform)>();

		internal static string Format(object v)
		{
			if (v is DateTime d) return d == DateTime.MinValue ? "" : d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
			if (v is bool b) return b ? "1" : "0";
			return v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(v);
		}

		// A return address is followed only when it is relative and inside the site; else null.
		internal static string LocalUrl(string url) =>
			url != null && Uri.IsWellFormedUriString(url, UriKind.Relative) && !url.StartsWith("/") && !url.StartsWith("\\") ? url : null;

		// <Data><TABLE><COLUMN>value</COLUMN>...</TABLE>...</Data>: one element per row, every column present.
		internal static string ToXml(System.Data.DataSet ds, params DataTable[] extra)
		{
			var sb = new StringBuilder();
			using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, CheckCharacters = false }))
			{
				w.WriteStartElement("Data");
				foreach (DataTable t in ds.Tables.Cast<DataTable>().Concat(extra.Where(t => t != null)))
					foreach (DataRow r in t.Rows)
					{
						if (r.RowState == DataRowState.Deleted) continue;
						w.WriteStartElement(XmlConvert.EncodeLocalName(t.TableName));
						foreach (DataColumn c in t.Columns) w.WriteElementString(XmlConvert.EncodeLocalName(c.ColumnName), Format(r[c]));
						w.WriteEndElement();
					}
				w.WriteEndElement();
			}
			return sb.ToString();
		}

		// One PageInfo row: every query-string value, PageName (file name), Url, UserName, and the page's own values.
		internal static DataTable PageInfo(HttpContext ctx, Dictionary<string, object> values)
		{
			var t = new DataTable("PageInfo");
			DataRow r = t.NewRow();
			void Add(string name, object value)
			{
				if (name == null) return;
				if (!t.Columns.Contains(name)) t.Columns.Add(name);
				r[name] = Format(value);
			}
			foreach (string k in ctx.Request.QueryString.AllKeys) Add(k, ctx.Request.QueryString[k]);
			Add("PageName", Path.GetFileNameWithoutExtension(ctx.Request.Path));
			Add("Url", ctx.Request.RawUrl);
			Add("UserName", SessionGbl.Current.Info.UserName);
			foreach (var v in values ?? new Dictionary<string, object>()) Add(v.Key, v.Value);
			t.Rows.Add(r);
			return t;
		}

		internal static string Transform(string xml, string xslFile)
		{
			string path = Path.Combine(HttpRuntime.AppDomainAppPath, xslFile.Replace('\\', '/'));
			DateTime stamp = File.GetLastWriteTimeUtc(path);
			XslCompiledTransform xslt;
			lock (views)
			{
				if (!views.TryGetValue(path, out var v) || v.Item1 != stamp)
				{
					xslt = new XslCompiledTransform();
					xslt.Load(path);
					views[path] = (stamp, xslt);
				}
				else xslt = v.Item2;
			}
			var sw = new Utf8Writer();
			xslt.Transform(XmlReader.Create(new StringReader(xml)), null, sw);
			return sw.ToString();
		}

		class Utf8Writer : StringWriter { public override Encoding Encoding => Encoding.UTF8; }

		internal static string Render(HttpContext ctx, System.Data.DataSet ds, string xslFile, Dictionary<string, object> values, DataTable extra) =>
			Transform(ToXml(ds, PageInfo(ctx, values), extra), xslFile);

		internal static void Write(HttpContext ctx, System.Data.DataSet ds, string xslFile, Dictionary<string, object> values, DataTable extra) =>
			ctx.Response.Write(Render(ctx, ds, xslFile, values, extra));

		// Form fields named TABLE.FIELD; the n-th value of a repeated name goes to row n.
		internal static System.Data.DataSet ReadPost(NameValueCollection form)
		{
			var ds = new System.Data.DataSet();
			foreach (string name in form.AllKeys.Where(k => k != null && k.Contains('.')))
			{
				string table = name.Substring(0, name.IndexOf('.')), column = name.Substring(name.IndexOf('.') + 1);
				DataTable t = ds.Tables[table] ?? ds.Tables.Add(table);
				if (!t.Columns.Contains(column)) t.Columns.Add(column);
				string[] values = form.GetValues(name);
				for (int i = 0; i < values.Length; i++)
				{
					while (t.Rows.Count <= i) t.Rows.Add(t.NewRow());
					t.Rows[i][column] = values[i];
				}
			}
			return ds;
		}
	}
}
