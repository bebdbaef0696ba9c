/*
 * Renders the whole category tree in one response by running an XSLT stylesheet over
 * shopclass.xml. Before that, it extracts the embedded data file, both stylesheets and the node
 * images into the application folder when they are missing, exactly as the asynchronous handler
 * does. Either handler can therefore be the first one called. The mode query value picks the
 * stylesheet, the images base path is handed in as the urlpath parameter, and the result is
 * streamed straight into the response writer.
 */
using System.Web;
using System.Xml;
using System.Xml.Xsl;
using System.IO;
using System.Text;
using System.Reflection;
using System.Drawing;

namespace AjaxTreeView
{
	/// <summary>
	/// Has no fields, so the reuse that IsReusable permits shares no per-request state.
	/// </summary>
	public class ShowTreeView:IHttpHandler
	{
		public ShowTreeView()
		{
		}


        #region IHttpHandler 成员

        public void ProcessRequest(HttpContext context) =>TNRequesHandle(context);

        public bool IsReusable => true;

        #endregion
        #region 自定义方法
        /// <summary>
        /// 请求处理
        /// </summary>
        private void TNRequesHandle(HttpContext context)
		{
			// These paths match the ones in AjaxAccess, so both handlers read and extract the same
			// files.
			string  url_pkey=context.Request.PhysicalApplicationPath;
			string url="",url1="";
			string xml_dir=url_pkey+@"\xml\xml";
            url = url_pkey + @"\xml\xml\shopclass.xml";
            string xsl_path = url_pkey + @"\xml\xslt\shopclass.xsl";
			string xslt_dir=url_pkey+@"\xml\xslt";
            url1 = url_pkey + @"\xml\xslt\shopclass1.xsl";
			
			Assembly asm    = Assembly.Load("AjaxTreeView");
			// As in AjaxAccess, shopclass.xml is written only when the xml folder itself is
			// missing; an existing folder without the file makes the Load below throw.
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
			// shopclass1.xsl is checked by file rather than by folder, so it is restored even when
			// the xslt folder already exists.
			if(!File.Exists(url1))
			{
				Directory.CreateDirectory(xslt_dir);
				Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.File.shopclass1.xsl");
				FileStream fs = File.Create(url1);
				StreamWriter sw = new StreamWriter(fs,Encoding.GetEncoding("gb2312"));
				StreamReader sr = new StreamReader(s,Encoding.GetEncoding("gb2312"));
				sw.Write(sr.ReadToEnd());
				sr.Close();
				sw.Close();
				fs.Close();
			}
			// The six images are written only when NodeImg0.gif is absent; its presence stands for
			// the whole set.
			if(!File.Exists(context.Request.PhysicalApplicationPath+@"\images\NodeImg0.gif"))
			{
				if(!Directory.Exists(context.Request.PhysicalApplicationPath+@"\images"))Directory.CreateDirectory(context.Request.PhysicalApplicationPath+@"\images");
				Stream s = asm.GetManifestResourceStream("AjaxTreeView.res.img.NodeImg0.gif");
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

			XmlDocument xd = new XmlDocument();
			// Only the data document gets a null resolver; the stylesheet document below keeps the
			// default one.
			xd.XmlResolver = null;
			XmlDocument xdxsl = new XmlDocument();
			XsltArgumentList argsList = new XsltArgumentList();
			// The images base path reaches the stylesheet as parameter urlpath in the empty
			// namespace, chosen by the same local-host rule as in AjaxAccess.
			if(HttpContext.Current.Request.Url.Host=="local"||HttpContext.Current.Request.UserHostAddress=="127.0.0.1") argsList.AddParam("urlpath","",@"http://"+HttpContext.Current.Request.Url.Host+@"/LTTreeView/images/");
			else argsList.AddParam("urlpath","",@"http://"+HttpContext.Current.Request.Url.Host+@"/images/");
			
			string path=context.Request.PhysicalApplicationPath+@"\xml\xml\shopclass.xml";
			xd.Load(path);
			// mode=show selects shopclass1.xsl; any other value, or none, selects shopclass.xsl.
			if(context.Request.QueryString["mode"]=="show")xdxsl.Load(context.Request.PhysicalApplicationPath+"\\xml\\xslt\\shopclass1.xsl");
			else xdxsl.Load(context.Request.PhysicalApplicationPath+"\\xml\\xslt\\shopclass.xsl");
			XslTransform xslt = new XslTransform();
			xslt.Load(xdxsl);        
			// No content type is set and there is no catch here, so an exception goes to ASP.NET's
			// own error handling.
			xslt.Transform(xd,argsList,context.Response.Output);
		}
        #endregion
    }
}
