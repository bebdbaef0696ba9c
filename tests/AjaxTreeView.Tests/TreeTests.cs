/*
 * Tests the tree handlers over HTTP, usually after Site.Reset so that each request also unpacks
 * the data, stylesheets and images. The default mode links rows to the edit page, while mode=show
 * links each category to its own url. ltAjaxAccess returns only the direct children of the node
 * given in para, and it returns an empty body for a childless node or an unknown cs value.
 * ltFileOut serves the stylesheet and the script, chosen by the file parameter.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace AjaxTreeView.Tests
{
	/// <summary>The tree handlers: ShowTreeView, AjaxAccess and FileOut.</summary>
	public class TreeTests
	{
		[Fact]
		public void EditingTreeShowsTopLevelRowsLinkingToTheEditPage()
		{
			Site.Reset();
			string page = Site.Text("ltShowTreeView.aspx");
			Assert.Contains("href=\"ltFileOut.aspx?file=css\"", page);
			Assert.Contains("src=\"ltFileOut.aspx?file=js\"", page);
			// Node 1 has children and gets NodeImg1, while node 2 has none and gets NodeImg0.
			Assert.Contains("images/NodeImg1.gif\" onclick=\"changeimage(this,'1')\"", page);
			Assert.Contains("images/NodeImg0.gif\" onclick=\"changeimage(this,'2')\"", page);
			Assert.Contains("href=\"editCataNode.aspx?num=1\" target=\"main\">电脑</a>", page);
			// Only nodes with children get a placeholder div, and no deeper ids appear until a
			// branch is requested.
			Assert.Contains("<div class=\"treenode\" id=\"l_1\">", page);
			Assert.DoesNotContain("id=\"l_2\"", page);
			Assert.DoesNotContain("1-1", page);
		}

		[Fact]
		public void BrowsingTreeLinksEachCategoryToItsUrl()
		{
			Site.Reset();
			string page = Site.Text("ltShowTreeView.aspx?mode=show");
			Assert.Contains("href=\"list.aspx?id=3\" target=\"main\">图书</a>", page);
			Assert.DoesNotContain("editCataNode.aspx", page);
		}

		[Fact]
		public void EditingBranchListsTheDirectChildren()
		{
			Site.Reset();
			string rows = Site.Text("ltAjaxAccess.aspx?cs=tn&para=1");
			Assert.Contains("T.gif'/><a href='#' ><img src='http://127.0.0.1/LTTreeView/images/NodeImg1.gif'onclick='changeimage(this,\"1-1\")'", rows);
			Assert.Contains("href='editCataNode.aspx?num=1-1' target=\"main\">笔记本</a><br><div class='treenode' id='l_1-1'></div>", rows);
			Assert.Contains("href='editCataNode.aspx?num=1-2' target=\"main\">台式机</a><br>", rows);
			Assert.DoesNotContain("1-1-1", rows);
			// At depth two a white.gif spacer comes before T.gif, one spacer for each level above.
			Assert.StartsWith("<img src='http://127.0.0.1/LTTreeView/images/white.gif'/><img src='http://127.0.0.1/LTTreeView/images/T.gif'/>", Site.Text("ltAjaxAccess.aspx?cs=tn&para=1-1"));
			Assert.Equal("", Site.Text("ltAjaxAccess.aspx?cs=tn&para=2"));
			Assert.Equal("", Site.Text("ltAjaxAccess.aspx?cs=xx&para=1"));
		}

		[Fact]
		public void BrowsingBranchLinksEachChildToItsUrlWithEveryToggleInALink()
		{
			Site.Reset();
			string rows = Site.Text("ltAjaxAccess.aspx?cs=sn&para=1");
			Assert.Contains("href='list.aspx?id=1-1' target=\"main\">笔记本</a>", rows);
			Assert.Contains("href='list.aspx?id=1-2' target=\"main\">台式机</a>", rows);
			// Equal counts of opening and closing anchors show that every toggle image sits inside
			// a complete link.
			Assert.Equal(Regex.Matches(rows, "<a ").Count, Regex.Matches(rows, "</a>").Count);
		}

		[Theory]
		[InlineData("ltAjaxAccess.aspx?cs=tn&para=1")]
		[InlineData("ltShowTreeView.aspx")]
		public void EachHandlerUnpacksDataStylesheetsAndImagesIntoTheSite(string url)
		{
			Site.Reset();
			// Removing the images as well makes the test show that the handler writes them back.
			if (Directory.Exists(Site.Root + "/images")) Directory.Delete(Site.Root + "/images", true);
			Site.Get(url);
			Assert.True(File.Exists(Site.Root + "/xml/xml/shopclass.xml"));
			Assert.True(File.Exists(Site.Root + "/xml/xslt/shopclass.xsl"));
			Assert.True(File.Exists(Site.Root + "/xml/xslt/shopclass1.xsl"));
			foreach (string gif in new[] { "NodeImg0", "NodeImg1", "NodeImg2", "NodeImg3", "T", "white" })
				Assert.Equal("image/gif", Site.Get("images/" + gif + ".gif").Content.Headers.ContentType.MediaType);
		}

		[Fact]
		public void FirstBrowsingRequestOnANewSiteWritesEachStylesheetFromItsOwnResource()
		{
			Site.Reset();
			// The first request after a reset is in browsing mode, and the editing request after
			// it must still carry edit links, so the two stylesheets are not written from one
			// resource.
			Assert.DoesNotContain("editCataNode.aspx", Site.Text("ltShowTreeView.aspx?cs=sn&mode=show"));
			Assert.Contains("editCataNode.aspx?num=1", Site.Text("ltShowTreeView.aspx"));
		}

		[Fact]
		public void FileOutServesTheStylesheetAndTheScriptAndNothingElse()
		{
			var css = Site.Get("ltFileOut.aspx?file=css");
			Assert.Equal("text/css", css.Content.Headers.ContentType.MediaType);
			Assert.Contains(".treenode", css.Content.ReadAsStringAsync().Result);
			var js = Site.Get("ltFileOut.aspx?file=js");
			Assert.Equal("text/javascript", js.Content.Headers.ContentType.MediaType);
			Assert.Contains("function changeimage(img, id)", js.Content.ReadAsStringAsync().Result);
			// Any other file value gives an empty body.
			Assert.Equal("", Site.Text("ltFileOut.aspx?file=html"));
		}
	}
}
