using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml;

namespace AjaxTreeView.Tests
{
	/// <summary>
	/// The site as host/site starts it, reached over HTTP on loopback.
	/// </summary>
	static class Site
	{
		public static readonly string Root = Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../src/AjaxTreeView"));
		static readonly HttpClient client = new HttpClient { BaseAddress = new System.Uri("http://127.0.0.1/LTTreeView/") };

		/// <summary>Deletes the unpacked data, so the next handler request writes it afresh.</summary>
		public static void Reset()
		{
			if (Directory.Exists(Root + "/xml")) Directory.Delete(Root + "/xml", true);
		}

		public static HttpResponseMessage Get(string url) => client.GetAsync(url).Result;

		public static string Text(string url) => Get(url).Content.ReadAsStringAsync().Result;

		/// <summary>Posts the page's form back as a browser does: its hidden and text fields, its selected option, the given fields and the clicked button.</summary>
		public static string PostBack(string url, string page, string button, params string[] fields)
		{
			var form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(page, "<input [^>]*>"))
				if (Attr(m.Value, "type") != "submit") form[Attr(m.Value, "name")] = Attr(m.Value, "value") ?? "";
			Match option = Regex.Match(page, "<select name=\"(\\w+)\"[^>]*>\\s*<option value=\"([^\"]*)\"");
			if (option.Success) form[option.Groups[1].Value] = option.Groups[2].Value;
			for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
			form[button] = Attr(Regex.Match(page, "<input [^>]*name=\"" + button + "\"[^>]*>").Value, "value");
			return client.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
		}

		static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		/// <summary>The site's category data as the handlers and the edit page left it.</summary>
		public static XmlDocument Data()
		{
			var xd = new XmlDocument();
			xd.Load(Root + "/xml/xml/shopclass.xml");
			return xd;
		}
	}
}
