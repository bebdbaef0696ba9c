using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;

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

		/// <summary>Posts the page's form back as a browser does: its hidden and text fields, the given fields and the clicked button.</summary>
		public static string PostBack(string url, string page, string button, params string[] fields)
		{
			var form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(page, "<input type=\"(?:hidden|text)\" name=\"([^\"]+)\" id=\"[^\"]*\" (?:value=\"([^\"]*)\")?"))
				form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
			Match sel = Regex.Match(page, "<option (?:selected=\"selected\" )?value=\"([^\"]*)\"");
			if (sel.Success) form["parnetCata"] = sel.Groups[1].Value;
			for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
			form[button] = Regex.Match(page, "name=\"" + button + "\" value=\"([^\"]*)\"").Groups[1].Value;
			return client.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
		}
	}
}
