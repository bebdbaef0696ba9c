/*
 * Checks that WebControl.aspx renders exactly one form and exactly one submit input with value
 * sdfsf.
 */
using Xunit;

namespace AjaxTreeView.Tests
{
	public class WebControlTests
	{
		[Fact]
		public void PageHoldsOneFormWithTheButton()
		{
			string page = Site.Text("WebControl.aspx");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(page, "<form "));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(page, "<input type=\"submit\" name=\"\\w+\" value=\"sdfsf\" />"));
		}
	}
}
