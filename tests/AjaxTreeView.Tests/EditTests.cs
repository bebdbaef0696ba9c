/*
 * Tests drive editCataNode.aspx over HTTP through Site, mostly starting from fresh data via Open
 * and checking the saved category XML afterwards through Class. Each post-back is built from the
 * page text returned by the previous request, because Site.PostBack copies that page's inputs and
 * first option into the form. Several tests chain requests, so the result of one post-back (a
 * revealed form, a deleted node) sets up the next step.
 */
using System.Xml;
using Xunit;

namespace AjaxTreeView.Tests
{
	/// <summary>The EditTreeNode control on editCataNode.aspx, its buttons posted back as a browser does.</summary>
	public class EditTests
	{
		/// <summary>Fresh data, unpacked by the tree as the admin page does, then the edit page at url.</summary>
		static string Open(string url)
		{
			// Deleting the unpacked data and then requesting the tree page makes the handler write
			// the data again, so each test that calls Open starts from the same categories.
			Site.Reset();
			Site.Get("ltShowTreeView.aspx");
			return Site.Text(url);
		}

		/// <summary>
		/// The node id is put straight into the XPath, and a missing node gives null, which the
		/// delete tests rely on.
		/// </summary>
		static XmlElement Class(string node) => (XmlElement)Site.Data().SelectSingleNode("//class[@node='" + node + "']");

		[Fact]
		public void EditPageShowsTheCategoryAndItsParent()
		{
			string page = Open("editCataNode.aspx?num=1-1");
			Assert.Contains("value=\"笔记本\"", page);
			Assert.Contains("value=\"list.aspx?id=1-1\"", page);
			Assert.Contains("<option value=\"1\">电脑</option>", page);
			// Category 2 is top-level, so its parent option is the -1 entry; the num=9 request
			// shows the text an unknown id puts in the name box.
			Assert.Contains("<option value=\"-1\">顶级大类</option>", Site.Text("editCataNode.aspx?num=2"));
			Assert.Contains("value=\"没有该类别!\"", Site.Text("editCataNode.aspx?num=9"));
		}

		[Fact]
		public void UpdateSavesTitleAndUrlAndKeepsTheSubcategories()
		{
			const string url = "editCataNode.aspx?num=1";
			string done = Site.PostBack(url, Open(url), "editnode", "cata_name", "计算机", "url_box", "pc.aspx");
			Assert.Contains("alert('修改成功！'); reflushmenu();", done);
			XmlElement c = Class("1");
			Assert.Equal("计算机", c.GetAttribute("title"));
			Assert.Equal("pc.aspx", c.GetAttribute("url"));
			// The child flag and the two subcategory elements must survive an edit of the title
			// and url alone.
			Assert.Equal("1", c.GetAttribute("child"));
			Assert.Equal(2, c.SelectNodes("class").Count);
			Assert.Equal("1-1", ((XmlElement)Class("1-1-1").ParentNode).GetAttribute("node"));
		}

		static string AddChild(string url, string page, string name)
		{
			// Two posts are needed: the addnode post returns the page that holds Button1 and the
			// child fields, and that page is the form for the second post.
			return Site.PostBack(url, Site.PostBack(url, page, "addnode"), "Button1", "ChildName", name, "ChildURL", name + ".aspx");
		}

		[Fact]
		public void AddSubcategoryTakesTheNextIdAndMarksTheParent()
		{
			// With 3-1 deleted first, the expected new id is 3-3 rather than a reuse of the freed
			// 3-1.
			Site.PostBack("editCataNode.aspx?num=3-1", Open("editCataNode.aspx?num=3-1"), "delnode");
			const string url = "editCataNode.aspx?num=3";
			Assert.Contains("alert('添加成功！'); reflushmenu();", AddChild(url, Site.Text(url), "散文"));
			XmlElement c = Class("3-3");
			Assert.Equal("3", c.GetAttribute("pnode"));
			Assert.Equal("散文", c.GetAttribute("title"));
			Assert.Equal("3", ((XmlElement)c.ParentNode).GetAttribute("node"));
			// Category 2 starts with no children, so the first added child is 2-1 and the parent's
			// child flag turns to 1.
			AddChild("editCataNode.aspx?num=2", Site.Text("editCataNode.aspx?num=2"), "配件");
			Assert.Equal("配件", Class("2-1").GetAttribute("title"));
			Assert.Equal("1", Class("2").GetAttribute("child"));
		}

		[Fact]
		public void AddSubcategoryWithNoCategoryChosenSavesNothing()
		{
			// No num in the url means no category is chosen, so the whole document, compared by
			// OuterXml, must not change.
			const string url = "editCataNode.aspx";
			string page = Open(url);
			string xml = Site.Data().OuterXml;
			AddChild(url, page, "散文");
			Assert.Equal(xml, Site.Data().OuterXml);
		}

		[Fact]
		public void AddTopLevelCategoryTakesTheNextTopLevelIdNotOneStillInUse()
		{
			const string url = "editCataNode.aspx?num=1-1";
			// Pressing add_topnode returns the page with the top-level fields; the request starts
			// from a second-level page to show the new id ignores the current node.
			string shown = Site.PostBack(url, Open(url), "add_topnode");
			Assert.Contains("添加成功！", Site.PostBack(url, shown, "add_node_button", "nodename", "家电", "nodeurl", "home.aspx"));
			XmlElement c = Class("4");
			Assert.Equal("0", c.GetAttribute("pnode"));
			Assert.Equal("家电", c.GetAttribute("title"));
			Assert.Equal("shopclass", c.ParentNode.Name);
			Site.PostBack("editCataNode.aspx?num=2", Site.Text("editCataNode.aspx?num=2"), "delnode");
			// After 2 is deleted the top-level ids are 1, 3 and 4, so an id taken from a count
			// would give 4, already held by the first addition; 5 is expected instead.
			Site.PostBack(url, Site.PostBack(url, Site.Text(url), "add_topnode"), "add_node_button", "nodename", "玩具", "nodeurl", "toy.aspx");
			Assert.Equal("家电", Class("4").GetAttribute("title"));
			Assert.Equal("玩具", Class("5").GetAttribute("title"));
		}

		[Fact]
		public void DeleteRemovesTheBranchAndClearsTheParentFlagWhenItIsEmpty()
		{
			string url = "editCataNode.aspx?num=1-1";
			Assert.Contains("alert('删除成功！'); reflushmenu();", Site.PostBack(url, Open(url), "delnode"));
			Assert.Null(Class("1-1"));
			Assert.Null(Class("1-1-1"));
			// The flag stays 1 because 1-2 still remains under 1; deleting 1-2 next leaves 1 empty
			// and clears it.
			Assert.Equal("1", Class("1").GetAttribute("child"));
			url = "editCataNode.aspx?num=1-2";
			Site.PostBack(url, Site.Text(url), "delnode");
			Assert.Equal("0", Class("1").GetAttribute("child"));
			url = "editCataNode.aspx?num=3";
			Site.PostBack(url, Site.Text(url), "delnode");
			Assert.Null(Class("3"));
			Assert.Null(Class("3-1"));
		}

		[Fact]
		public void AdminPageFramesTheTreeBesideTheEditPage()
		{
			// The frame names match the target="main" links the tree writes.
			string page = Site.Text("index.htm");
			Assert.Contains("<frame name=\"menu\" src=\"ltShowTreeView.aspx\">", page);
			Assert.Contains("<frame name=\"main\" src=\"editCataNode.aspx\">", page);
		}
	}
}
