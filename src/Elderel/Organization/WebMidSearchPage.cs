/*
 * Search dialog page. The search type comes from the SearchType query parameter, and posted form
 * data is reloaded into the generator. Searches are passed to Generator.Search, and the result is
 * written out through the transformer.
 */
using Elderel.Library2.Data;
using Elderel.Library2.Web;
using Elderel.Library2.Xml;

namespace Elderel.Organization
{
	/// <summary>
	/// 定义搜索对话框。
	/// </summary>
	[WebPageAttribute("MidSearchPage", Description="MidSearch的弹出对话框", Author="张三", CreateDate="2002-10-16")]
	public class WebMidSearchPage : WebBaseMidSearchPage
	{
		public const string ALIAS_NAME = "MidSearchPage";

		public WebMidSearchPage(System.Web.UI.Page webPage)
			: base(webPage)
		{
		}

		protected override void InitializeData()
		{
			//设置缺省模板。
			base.InitializeData();
			IeXslFile = "Library/MidSearch.xslt";
		}

		#region 获取查询类型
		/// <summary>
		/// 获取查询类型
		/// </summary>
		protected override string MidType
		{
			get
			{
				// Null when the query string has no SearchType.
				return Request.QueryString["SearchType"]; 
			}
		}
		#endregion
		
		/// <summary>
		/// 处理post表单操作
		/// </summary>
		protected override void SetData()
		{
			//进行POST数据重载
			Generator.SetParamData();
		}

		/// <summary>
		/// 查询结果值
		/// </summary>
		/// <param name="value"></param>
		protected override void Search(string value)
		{
			Generator.Search(value);
		}

		/// <summary>
		/// 输出客户端页面。
		/// </summary>
		protected override void WritePage()
		{
			Response.Write(Transform.TransformAll(IsIe, 0));
		}
	}

}
