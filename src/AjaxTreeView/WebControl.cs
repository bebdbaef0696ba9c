/*
 * Code-behind page that builds its content at run time: on load it creates a form with id f1, puts
 * one button in it and adds the form to the page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace AjaxTreeView
{
	public class WebControl : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			HtmlForm f=new HtmlForm();
			f.ID="f1";
			Button bt=new Button();
			bt.Text="sdfsf";
			f.Controls.Add(bt);
			this.Controls.Add(f);
		
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load to Load; without that call the form and
			// button are never built.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
