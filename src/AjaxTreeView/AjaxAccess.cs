/*
 * Answers asynchronous tree requests by returning the HTML for the direct children of one category
 * node. A request whose cs query value is tn or sn passes its para value to getchildnode.
 * getchildnode first copies the embedded XML data, stylesheets and images into the application
 * folder when they are absent. It then loads shopclass.xml into a treenode and writes back the
 * child markup that treenode builds. Mode sn links each child to its own url attribute, while tn
 * links it to the edit page; any exception becomes a 500 response carrying the exception message.
 */
using System;
using System.Web;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using System.Reflection;
using System.Drawing;
using belrarix.ajax.treenode1;

namespace AjaxTreeView
{
	/// <summary>
	/// Has no fields, so reusing one instance across requests, as IsReusable allows, shares no
	/// per-request state.
	/// </summary>
	public class AjaxAccess:IHttpHandler
	{
		public AjaxAccess()
		{
		}

        #region IHttpHandler 成员

        public void ProcessRequest(HttpContext context) => TNRequesHandle(context);

        public bool IsReusable => true;

        #endregion
        #region 自定义方法
        /// <summary>
        /// 请求处理
        /// </summary>
        private void TNRequesHandle(HttpContext context)
		{
			// Any other cs value, including a missing one, falls through and leaves the response
			// empty with the default status.
			if((context.Request.QueryString["cs"]=="tn")||(context.Request.QueryString["cs"]=="sn")) getchildnode(context,context.Request.QueryString["para"]);
		}
		/// <summary>
		/// 获取指定节点的下级
		/// </summary>
		private void getchildnode(HttpContext context,string p)
		{
			// All file locations hang off the application's physical root; ShowTreeView uses the
			// same layout, so files extracted by either handler serve both.
			string url_pkey=context.Request.PhysicalApplicationPath;
			string url=url_pkey+@"\xml\xml\shopclass.xml";
			string xml_dir=url_pkey+@"\xml\xml";
			string xsl_path=url_pkey+@"\xml\xslt\shopclass.xsl";
			string xslt_dir=url_pkey+@"\xml\xslt";
			string xsl1_path=url_pkey+@"\xml\xslt\shopclass1.xsl";
			try
			{
				// Resources are read from the assembly loaded by name, so the names below must
				// match the resource names built into AjaxTreeView.
				Assembly asm    = Assembly.Load("AjaxTreeView");
				// Only the folder is tested, so shopclass.xml is extracted just when the xml
				// folder is created; if the folder exists without the file, the Load below throws
				// and the catch returns a 500.
				if(!Directory.Exists(xml_dir))
				{
					Directory.CreateDirectory(xml_dir);
					Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.File.shopclass.xml");
					FileStream fs = File.Create(url);
					StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("gb2312"));
					StreamReader sr = new StreamReader(s,Encoding.GetEncoding("gb2312"));
					sw.Write(sr.ReadToEnd());
					sr.Close();
					sw.Close();
					fs.Close();
				}
				// shopclass.xsl is likewise copied only when the xslt folder is new, while
				// shopclass1.xsl below is checked by its own file.
				if(!Directory.Exists(xslt_dir))
				{
					Directory.CreateDirectory(xslt_dir);
					Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.File.shopclass.xsl");
					FileStream fs = File.Create(xsl_path);
					StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("gb2312"));
					StreamReader sr = new StreamReader(s,Encoding.GetEncoding("gb2312"));
					sw.Write(sr.ReadToEnd());
					sr.Close();
					sw.Close();
					fs.Close();
				}
                if (!File.Exists(xsl1_path))
                {
                    // CreateDirectory does nothing when the folder already exists, so calling it
                    // after the block above is a no-op.
                    Directory.CreateDirectory(xslt_dir);
                    Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.File.shopclass1.xsl");
                    FileStream fs = File.Create(xsl1_path);
                    StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding("gb2312"));
                    StreamReader sr = new StreamReader(s, Encoding.GetEncoding("gb2312"));
                    sw.Write(sr.ReadToEnd());
                    sr.Close();
                    sw.Close();
                    fs.Close();
                }
				// NodeImg0.gif stands for the whole set: if it exists, none of the six images is
				// written, even when another one is missing.
				if(!File.Exists(context.Request.PhysicalApplicationPath+@"\images\NodeImg0.gif"))
				{
					if(!Directory.Exists(context.Request.PhysicalApplicationPath+@"\images"))Directory.CreateDirectory(context.Request.PhysicalApplicationPath+@"\images");
					Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.img.NodeImg0.gif");
					// Each image is decoded into a Bitmap and saved rather than copied byte for
					// byte; stream and bitmap are closed before the next resource is opened.
					Bitmap bm = new Bitmap(s);
					bm.Save(context.Request.PhysicalApplicationPath+"images/NodeImg0.gif");
					s.Close(); bm.Dispose();

					s = asm.GetManifestResourceStream("AjaxTreeView.res.img.NodeImg1.gif");
					bm = new Bitmap(s);
					bm.Save(context.Request.PhysicalApplicationPath+"images/NodeImg1.gif");
					s.Close(); bm.Dispose();

					s = asm.GetManifestResourceStream("AjaxTreeView.res.img.NodeImg2.gif");
					bm = new Bitmap(s);
					bm.Save(context.Request.PhysicalApplicationPath+"images/NodeImg2.gif");
					s.Close(); bm.Dispose();

					s = asm.GetManifestResourceStream("AjaxTreeView.res.img.NodeImg3.gif");
					bm = new Bitmap(s);
					bm.Save(context.Request.PhysicalApplicationPath+"images/NodeImg3.gif");
					s.Close(); bm.Dispose();

					s = asm.GetManifestResourceStream("AjaxTreeView.res.img.T.gif");
					bm = new Bitmap(s);
					bm.Save(context.Request.PhysicalApplicationPath+"images/T.gif");
					s.Close(); bm.Dispose();

					s = asm.GetManifestResourceStream("AjaxTreeView.res.img.white.gif");
					bm = new Bitmap(s);
					bm.Save(context.Request.PhysicalApplicationPath+"images/white.gif");

					s.Close();
					bm.Dispose();
				}
				XmlDocument xd=new XmlDocument();
				// With a null resolver the loader fetches no external resources that the XML
				// refers to.
				xd.XmlResolver=null;
				xd.Load(url);
				// p is the id of the node whose children are wanted; treenode works on the
				// document already loaded here instead of opening the file again.
				treenode tn=new treenode(xd,p);
				string urlpath="";
				if(HttpContext.Current.Request.Url.Host=="local"||HttpContext.Current.Request.UserHostAddress=="127.0.0.1") urlpath="http://"+HttpContext.Current.Request.Url.Host+"/LTTreeView/images/";
				else urlpath="http://"+HttpContext.Current.Request.Url.Host+"/images/";
				string nn="";
				// sn renders children whose links point to each node's url attribute; tn renders
				// links to the edit page.
				if(context.Request.QueryString["cs"]=="sn")nn=tn.getchildByNode1(p,urlpath);
				else nn=tn.getchildByNode(p,urlpath);
				// no-cache keeps browsers from reusing an old child list after the tree changes.
				context.Response.AddHeader("Cache-Control","no-cache");
				context.Response.ContentType="text/xml";

				context.Response.Write(nn);
			}
			catch(Exception ex_tn)
			{	
				// A failure anywhere above, from extraction to rendering, becomes a 500 whose body
				// is only the exception message, sent as text/xml.
				context.Response.StatusCode=500;
				context.Response.AddHeader("Cache-Control","no-cache");
				context.Response.ContentType="text/xml";
				context.Response.Write(ex_tn.Message);
			}
		}
        #endregion
    }
}
