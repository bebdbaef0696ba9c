/*
 * Builds an editing form for one category node of an XML tree stored at xml\xml\shopclass.xml
 * under the application's physical path, and writes edits back to that file. The constructor lays
 * out the form on every request and fills it from the node named by the num query string. The
 * hidden nodeid label then carries that node number into each button handler. Two hidden
 * sub-panels hold the inputs for adding a top-level node or a child node; two buttons toggle which
 * one is visible, and each panel's own confirm button performs the add. Each data handler opens
 * the file through treenode with the node number, makes one change, calls saveTreenode and queues
 * an alert plus a reflushmenu() call for the browser.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using belrarix.ajax.treenode1;
using System.Xml;
using System.Xml.Xsl;

namespace AjaxTreeView
{
	/// <summary>
	/// Every control created below becomes a child of this panel, and the handlers find controls
	/// again by these IDs through FindControl, so the IDs must stay unique and unchanged.
	/// </summary>
	public class EditTreeNode : System.Web.UI.WebControls.Panel
	{
        /// <summary>
        /// Controls are created in the constructor, so on a postback they exist again with the same
        /// IDs before ASP.NET loads posted values and raises Click events; without this rebuild the
        /// button handlers would not run.
        /// </summary>
        public EditTreeNode()
        {

            string opt;
           
            // op is read, but the switch below sends every value, including null, to EditRootNode,
            // so the form is built the same way for all requests.
            opt=HttpContext.Current.Request.QueryString["op"];
            if (opt!=null)
            {
              
                switch (opt)
                {
                    case "editnode":
                        EditRootNode();
                        break;
                    default:
                        EditRootNode();
                        break;
                }
            }
            else
            {
                EditRootNode();
            }
            
        }
        /// <summary>
        /// Creates the whole form, adds it to this panel in display order, binds the current node
        /// into it, and writes the stylesheet and script tags straight to the response.
        /// </summary>
        private void EditRootNode()
        {           
            #region 定义控件
            DropDownList drop1 = new DropDownList();
            drop1.ID = "parnetCata";
            Label nodeID = new Label();
            nodeID.ID = "nodeid";
            // nodeid is not rendered; it only carries the node number from BindCurrNode to the
            // handlers within the same request.
            nodeID.Visible = false;
            // This button and childtag only switch panels; deltag and editerTag change the file
            // directly, using the top fields.
            Button b = new Button();
            b.Text = "编辑顶级标签";
            b.ID = "add_topnode";
            b.Click += new EventHandler(this.Edit_b_Click);
            Button childtag = new Button();
            childtag.Text = "添加子类别";
            childtag.ID = "addnode";
            childtag.Click += new EventHandler(this.Edit_ChildTag_Click);
            Button deltag = new Button();
            deltag.Text = "删除当前类别";
            deltag.ID = "delnode";
            deltag.Click += new EventHandler(this.Del_RootTag_Click);
            Button editerTag = new Button();
            editerTag.Text = "更新类别信息";
            editerTag.ID = "editnode";
            editerTag.Click += new EventHandler(this.Edit_ChildNode_Click);
            // Confirm button inside RootPanel; its handler reads nodename and nodeurl.
            Button add_rootT_b = new Button();
            add_rootT_b.ID = "add_node_button";
            add_rootT_b.Text = "确定";
            add_rootT_b.Click += new EventHandler(this.Edit_RootTag_Click);
            // Confirm button inside ChildNodePanel; its handler reads ChildName and ChildURL.
            Button editChild = new Button();
            editChild.ID = "Button1";
            editChild.Text = "确定";
            editChild.Click += new EventHandler(this.Add_ChildNode_Click);

            Literal lt = new Literal();
            lt.Text = "<br><strong><font color='red'>[注意]1、以下所有操作是以你当前选择的类别做为参照；<br/>2、当你删除一个类别，属于它的子类别也会自动删除；</font></strong>";
            Literal lt1 = new Literal();
            lt1.Text = "类别名称";
            Literal lt2 = new Literal();
            lt2.Text = "所属类别";
            Literal lt3 = new Literal();
            lt3.Text = "<br/>";
            Literal lt4 = new Literal();
            lt4.Text = "URL";
            Literal lt5 = new Literal();
            lt5.Text = "<br/>";
            Literal lt6 = new Literal();
            lt6.Text = "<br/>";
            Literal lt7 = new Literal();
            lt7.Text = "联接 url";
            Literal lt8 = new Literal();
            lt8.Text = "<hr/>";
            Literal lt9 = new Literal();
            lt9.Text = "<br/>";
            Literal lt10 = new Literal();
            lt10.Text = "<br/>";
            Literal lt11 = new Literal();
            lt11.Text = "类别名称";
            Literal lt12 = new Literal();
            lt12.Text = "子节点名称";
            Literal lt13 = new Literal();
            lt13.Text = "子节点URL";
            Literal lt14 = new Literal();
            lt14.Text = "<br/>";
            Literal lt15 = new Literal();
            lt15.Text = "<br/>";
            Literal lt16 = new Literal();
            lt16.Text = "<br/>";
            Literal lt17 = new Literal();
            lt17.Text = "<hr/>";
          
            TextBox curName = new TextBox();
            curName.ID = "cata_name";
            TextBox curUrl = new TextBox();
            curUrl.ID = "url_box";
            TextBox ModifyUrl = new TextBox();
            ModifyUrl.ID = "nodeurl";
            TextBox ModifyName = new TextBox();
            ModifyName.ID = "nodename";
            TextBox cname = new TextBox();
            cname.ID = "ChildName";
            TextBox cUrl = new TextBox();
            cUrl.ID = "ChildURL";
            
            // Both sub-panels start hidden on every construction; only Edit_b_Click and
            // Edit_ChildTag_Click make one of them visible, and each hides the other.
            Panel rootP = new Panel();
            rootP.ID = "RootPanel";
            rootP.Visible = false;

            Panel childP = new Panel();
            childP.ID = "ChildNodePanel";
            childP.Visible = false;
            #endregion
            #region 添加控件
            this.Controls.Add(nodeID);
            this.Controls.Add(lt1);
            this.Controls.Add(curName);
            this.Controls.Add(lt3);
            this.Controls.Add(lt2);
            this.Controls.Add(drop1);
            this.Controls.Add(lt5);
            this.Controls.Add(lt4);
            this.Controls.Add(curUrl);
            this.Controls.Add(lt);
            this.Controls.Add(lt6);
            this.Controls.Add(b);
            this.Controls.Add(childtag);
            this.Controls.Add(deltag);
            this.Controls.Add(editerTag);

            rootP.Controls.Add(lt8);
            rootP.Controls.Add(lt11);
            rootP.Controls.Add(ModifyName);
            rootP.Controls.Add(lt10);
            rootP.Controls.Add(lt7);
            rootP.Controls.Add(ModifyUrl);
            rootP.Controls.Add(lt9);
            rootP.Controls.Add(add_rootT_b);

            childP.Controls.Add(lt17);
            childP.Controls.Add(lt12);
            childP.Controls.Add(cname);
            childP.Controls.Add(lt15);
            childP.Controls.Add(lt13);
            childP.Controls.Add(cUrl);
            childP.Controls.Add(lt16);
            childP.Controls.Add(editChild);

            // The order of adding sets the render order, so the child panel is placed before the
            // root panel.
            this.Controls.Add(childP);
            this.Controls.Add(rootP);
            #endregion

            // Runs after the controls are added; posted values are loaded later in the page life
            // cycle, so on a postback the text the user typed, not the stored text, reaches the
            // handlers.
            BindCurrNode(curName, drop1, curUrl, nodeID);
          
            // Response.Write during construction emits these tags ahead of the page's rendered
            // markup; both request ltFileOut.aspx, one with file=css and one with file=js.
            HttpContext.Current.Response.Write("<LINK href=\"ltFileOut.aspx?file=css\" type=\"text/css\" rel=\"stylesheet\">");
            HttpContext.Current.Response.Write("<script language=\"javascript\" src=\"ltFileOut.aspx?file=js\"></script>");
        }
        /// <summary>
        /// Fills the top fields from the node whose number is in num: its name and URL go into the
        /// text boxes, the number goes into nodeid, and the parent becomes the only dropdown item,
        /// with the parent's title as text and its node value as value. With no num, every field
        /// stays empty; with a num that matches no node, only the name box gets a message and
        /// nodeid stays empty.
        /// </summary>
        private void BindCurrNode(TextBox curName, DropDownList drop1, TextBox curUrl, Label nodeid)
        {
            #region 读取当前节点
            string loc;
            loc = HttpContext.Current.Request.PhysicalApplicationPath;

            string xmlpath = loc + "\\xml\\xml\\shopclass.xml";            
            if (HttpContext.Current.Request.QueryString["num"] != null)
            {
               
                string numStr =HttpContext.Current.Request.QueryString["num"];
                treenode tn = new treenode(xmlpath, numStr);
                XmlNode currN = tn.getNodeContext(numStr);
                
                    if (currN != null)
                    {
                        menunode n = new menunode(currN);
                        // The current node's _pnode is looked up as a second node to get the
                        // parent's title and value for the dropdown.
                        XmlNode pN = tn.getNodeContext(n._pnode);//父节点
                        menunode npn = new menunode(pN);
                      
                        curName.Text = n._nodeTitle;
                        curUrl.Text = n._url;
                        ListItem LI = new ListItem(npn._nodeTitle, npn._node);                      

                        nodeid.Text = numStr;

                        drop1.Items.Add(LI);
                        drop1.DataBind();
                    }
                    else
                        curName.Text = "没有该类别!";
                
            }
            #endregion          

        }
        /// <summary>
        /// Shows the child-node form and hides the top-level form; the file is not touched here.
        /// </summary>
        private void Edit_ChildTag_Click(object sender, System.EventArgs e)
		{
            Panel rootP= (Panel)this.FindControl("RootPanel");
            rootP.Visible = false;
            Panel childP= (Panel)this.FindControl("ChildNodePanel");
            childP.Visible = true;
		}
        /// <summary>
        /// Deletes the node numbered in nodeid through del_node, then calls saveTreenode.
        /// </summary>
        private void Del_RootTag_Click(object sender, System.EventArgs e)
        {
            string loc;
            loc = HttpContext.Current.Request.PhysicalApplicationPath;
            string xmlpath = loc + "\\xml\\xml\\shopclass.xml";
            Label nodeID= (Label)this.FindControl("nodeid");
            treenode tn = new treenode(xmlpath, nodeID.Text);
            tn.del_node(nodeID.Text);//删除改类别

            tn.saveTreenode();
            // Every handler registers under the same key Startup, so at most one such script is
            // queued per request; the script calls a reflushmenu function, which must exist on the
            // page.
            this.Page.RegisterStartupScript("Startup", "<script language='javascript'>alert('删除成功！'); reflushmenu();</script>");
        }
        /// <summary>
        /// Updates the current node's name and URL from the top boxes cata_name and url_box, which
        /// by now hold the user's posted edits.
        /// </summary>
        private void Edit_ChildNode_Click(object sender, System.EventArgs e)
        {

            string loc;
            loc = HttpContext.Current.Request.PhysicalApplicationPath;
            string xmlpath = loc + "\\xml\\xml\\shopclass.xml";
            Label nodeID= (Label)this.FindControl("nodeid");
            TextBox cName= (TextBox)this.FindControl("cata_name");
            TextBox curUrl = (TextBox)this.FindControl("url_box");
            treenode n = new treenode(xmlpath, nodeID.Text);          
            n.editNode(nodeID.Text,cName.Text, curUrl.Text);            
            n.saveTreenode();
            this.Page.RegisterStartupScript("Startup", "<script language='javascript'>alert('修改成功！'); reflushmenu();</script>");
        }
        /// <summary>
        /// Confirm action of RootPanel: calls add_topnode with the values of nodename and nodeurl;
        /// nodeID.Text is passed only to the treenode constructor.
        /// </summary>
        private void Edit_RootTag_Click(object sender, System.EventArgs e)
		{
			string loc;
			loc= HttpContext.Current.Request.PhysicalApplicationPath;
			string xmlpath = loc + "\\xml\\xml\\shopclass.xml";
            Label nodeID = (Label)this.FindControl("nodeid");
            TextBox cName = (TextBox)this.FindControl("nodename");
            TextBox curUrl = (TextBox)this.FindControl("nodeurl");
            treenode n = new treenode( xmlpath,nodeID.Text);
            n.add_topnode(cName.Text, curUrl.Text);
		
			n.saveTreenode();
            this.Page.RegisterStartupScript("Startup", "<script language='javascript'>alert('添加成功！'); reflushmenu();</script>");
		}
        /// <summary>
        /// Shows the top-level form and hides the child form, the reverse of Edit_ChildTag_Click.
        /// </summary>
        private void Edit_b_Click(object sender, System.EventArgs e)
        {
            Panel childP = (Panel)this.FindControl("ChildNodePanel");
            childP.Visible = false;
            Panel rootP = (Panel)this.FindControl("RootPanel");
            rootP.Visible = true;
        }
		/// <summary>
		/// Adds a child under the current node. get_maxChileNumber supplies the new child's node
		/// number, and addNewsNode receives the parent's _node, its node attribute, that number,
		/// "0", and the typed name and URL.
		/// </summary>
		private void Add_ChildNode_Click(object sender, System.EventArgs e)
		{
			
			string loc;
			loc= HttpContext.Current.Request.PhysicalApplicationPath;
			string strSiteMap = loc + "\\xml\\xml\\shopclass.xml";
            Label nodeID= (Label)this.FindControl("nodeid");
            TextBox cName = (TextBox)this.FindControl("ChildName");
            TextBox curUrl = (TextBox)this.FindControl("ChildURL");
            // Without a node number there is no parent to add under, so the handler stops before
            // touching the file and no alert is queued.
            if (nodeID.Text == "") return;

            treenode n = new treenode(strSiteMap, nodeID.Text);
            // The target node is fetched with the treenode's own _node rather than with
            // nodeID.Text.
            XmlNode curNode = n.getNodeContext(n._node);//目标类别节点
            string  mSubInfo = n.get_maxChileNumber(curNode);//创建子节点的节点号
            n.addNewsNode(n._node, curNode.Attributes["node"].Value, mSubInfo, "0", cName.Text, curUrl.Text);
			
			n.saveTreenode();
            this.Page.RegisterStartupScript("Startup", "<script language='javascript'>alert('添加成功！'); reflushmenu();</script>");
		}


	}
}
