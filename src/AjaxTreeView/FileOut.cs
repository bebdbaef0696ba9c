/*
 * Serves the tree's stylesheet and script straight from resources embedded in the AjaxTreeView
 * assembly. The file query value picks which one: css returns brand.css, js returns lttreeview.js,
 * and any other value leaves the response empty.
 */
using System.Web;
using System.Reflection;
using System.IO;

namespace AjaxTreeView
{
	public class FileOut:IHttpHandler
	{
		public FileOut()
		{
		}
        #region IHttpHandler 成员

         public void ProcessRequest(HttpContext context)
        {
            // Both tests run, but the two values exclude each other, so at most one resource is
            // written.
            if (context.Request.QueryString["file"] == "css") RequesCSS(context);
            if (context.Request.QueryString["file"] == "js") RequesJS(context);

        }

        public bool IsReusable => true;

        #endregion

        #region 自定义方法
        /// <summary>
        /// 请求处理
        /// </summary>
        private void RequesCSS(HttpContext context)
		{
			Assembly asm    = Assembly.Load("AjaxTreeView");
			Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.File.brand.css");
			int count = (int) s.Length;
			byte[] buffer = new byte[count];
			s.Read(buffer,0,count);
			s.Close();
			// ClearContent drops anything already buffered, so the response holds only the
			// resource bytes.
			context.Response.ClearContent();
			context.Response.ContentType = "text/css";
			context.Response.BinaryWrite(buffer);
		}
		/// <summary>
		/// JS请求处理
		/// </summary>
		private void RequesJS(HttpContext context)
		{
			Assembly asm    = Assembly.Load("AjaxTreeView");
			Stream s1 = asm.GetManifestResourceStream("AjaxTreeView.res.File.lttreeview.js");
			int count = (int) s1.Length;
			byte[] buffer = new byte[count];
			s1.Read(buffer,0,count);
			s1.Close();
			context.Response.ClearContent();
			context.Response.ContentType = "text/javascript";
			context.Response.BinaryWrite(buffer);
		}
        #endregion
    }
}
