/*
 * Declares a class whose only method, CheckFileReady, has an empty body, so calling it has no
 * effect.
 */
namespace AjaxTreeView
{
	public class CheckContext
	{
		public CheckContext()
		{
		}
		public void CheckFileReady(string filePath)
		{
		}
	}
}
