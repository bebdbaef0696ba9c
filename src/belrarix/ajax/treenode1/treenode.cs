/*
 * Edits and renders a category tree stored as nested class elements under a shopclass element;
 * each element carries node, pnode, child, title and url attributes. Node ids are dash-separated
 * numbers whose last segment numbers a child under its parent. The child attribute is a 1 or 0
 * flag that the rendering methods read instead of counting elements. Lookups scan every class
 * element in the document, so each id is expected to be unique. Edits change only the in-memory
 * document until saveTreenode writes it back, and getchildByNode and getchildByNode1 return one
 * level of children as HTML for the Ajax handler.
 */
using System;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace belrarix.ajax.treenode1
{
    public class treenode
    {
        public XmlDocument _xd;
        public string _node;
        /// <summary>
        /// Set only by the path constructor; saveTreenode writes to it, so an instance built from
        /// an XmlDocument has no file to save to.
        /// </summary>
        private string _path;
        /// <summary>
        /// 提供给外部程序使用的构造函数
        /// </summary>
        public treenode(string path, string node)
        {
            // The resolver is cleared before loading so that external references in the file are
            // not fetched.
            var xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(path);
            _path = path;
            _xd = xd;
            _node = node;
        }
        /// <summary>
        /// 提供给Ajax异步请求使用的构造函数
        /// </summary>

        public treenode(XmlDocument xd, string node)
        {
            // The document is used as given, without reloading, and _path is left unset.
            _xd = xd;
            _node = node;
        }
        /// <summary>
        /// 无条件的向顶层大类添加一个节点
        /// </summary>        
        public void add_topnode(string title, string url)
        {
            // The new node is appended to the first shopclass element, alongside the existing
            // top-level nodes.
            var xn = _xd.SelectSingleNode("//shopclass");
            // The new id is the top-level count plus one, e.g. with 3 top-level nodes it becomes
            // "4", raised past any id still in use after a deletion; its pnode is "0" and child "0".
            var number = get_topItemNumber();
            while (hasNode(number.ToString())) number++;
            var xln = MakeInNode("", "0", number.ToString(), "0", title, url);
            xn.AppendChild(xln);
        }
        /// <summary>
        /// 得到顶级节点的数量
        /// </summary>
        /// <returns></returns>

        public int get_topItemNumber()
        {
            // Returns one more than the number of direct children of shopclass.
            var xn = _xd.SelectSingleNode("//shopclass");
            return xn.ChildNodes.Count + 1;
        }
        /// <summary>
        /// 删除指定node的节点
        /// </summary>        
        public void del_node(string theNode)
        {
            // The parent is found through pnode; a top-level node has pnode 0, which no element
            // carries, so xnp is null, RemoveChild throws and control moves to the catch. An id
            // that matches no element fails again inside the catch, and that exception leaves the
            // method.
            try
            {
                var xn = getNodeContext(theNode);
                var xnp = getNodeContext(xn.Attributes["pnode"].Value);
                xnp.RemoveChild(xn);
                // The parent's child flag drops to 0 only once its last child is gone, so hasChild
                // stops treating it as expandable.
                if (!hasNodeChild(xn.Attributes["pnode"].Value))
                    xnp.Attributes["child"].Value = "0";
            }
            catch
            {
                //是顶级大类
                var xn = getNodeContext(theNode);
                // Top-level nodes are removed from their XML parent directly; shopclass has no
                // child flag to update.
                xn.ParentNode.RemoveChild(xn);
            }
        }
        /// <summary>
        /// 编辑指定node的节点
        /// </summary>        
        public void editNode(string theNode, string title, string url)
        {
            // The replacement is rebuilt from the old attributes and takes over the old element's
            // children.
            var xn = getNodeContext(theNode);
            var xdf = _xd.CreateDocumentFragment();
            var xln = MakeInNode(theNode, xn.Attributes["pnode"].Value, xn.Attributes["node"].Value, xn.Attributes["child"].Value, title, url);
            // AppendChild moves each child out of xn, so HasChildNodes turns false after the last
            // one and the loop ends.
            while (xn.HasChildNodes)
                xln.AppendChild(xn.FirstChild);
            xdf.AppendChild(xln);
            var xnp = xn.ParentNode;
            // The new element takes xn's place among its siblings, so its position in the tree is
            // kept.
            xnp.ReplaceChild(xdf.FirstChild, xn);
        }
        /// <summary>
        /// 在节点下添加一个新的节点
        /// </summary>
        public void addNewsNode(string theNode, string pnode, string node, string child, string title, string url)
        {
            // theNode is the parent: the new element is appended to it and its flag set to 1.
            // pnode and node are stored exactly as given, so the caller must pass a matching
            // parent id and a fresh id, for example one from get_maxChileNumber.
            var xln = MakeInNode(theNode, pnode, node, child, title, url);
            var xn = getNodeContext(theNode);
            xn.Attributes["child"].Value = "1";
            xn.AppendChild(xln);
        }
        /// <summary>
        /// 构建节点
        /// </summary>
        public XmlNode MakeInNode(string theNode, string pnode, string node, string child, string title, string url)
        {
            // Creates a class element owned by _xd but not attached to it, with attributes pnode,
            // node, child, title and url; it joins the tree only once a caller appends it.
            var xln = _xd.CreateNode(XmlNodeType.Element, "class", "");
            var xa = _xd.CreateAttribute("", "pnode", "");
            xa.Value = pnode;
            xln.Attributes.Append(xa);
            xa = _xd.CreateAttribute("", "node", "");
            xa.Value = node;
            xln.Attributes.Append(xa);
            xa = _xd.CreateAttribute("", "child", "");
            xa.Value = child;
            xln.Attributes.Append(xa);
            xa = _xd.CreateAttribute("", "title", "");
            xa.Value = title;
            xln.Attributes.Append(xa);
            xa = _xd.CreateAttribute("", "url", "");
            xa.Value = url;
            xln.Attributes.Append(xa);
            return xln;
        }
        /// <summary>
        /// 保存节点信息
        /// </summary>
        public void saveTreenode()
        {
            // Overwrites the file with the whole current document.
            _xd.Save(_path);
        }
        /// <summary>
        /// 得到某个node节点下子节点的最大编号
        /// </summary>        
        public string get_maxChileNumber(XmlNode pNode)
        {
            // Takes the last dash segment of each child's id as a number, keeps the highest one
            // along with that child's pnode, and returns pnode-(max+1). For example, children 4-1
            // and 4-5 under pnode 4 give 4-6, and a childless parent with id 4 gives 4-1. A
            // segment that is not a number makes int.Parse throw.
            var maxNumber = -1;
            var maxNodenumber = "";
            var childNode = pNode.ChildNodes;
            if (childNode.Count > 0)
            {
                string[] cuarr;
                foreach (XmlNode cuNode in childNode)
                {
                    cuarr = cuNode.Attributes["node"].Value.Split('-');
                    if (maxNumber < int.Parse(cuarr[cuarr.Length - 1]))
                    {
                        maxNumber = int.Parse(cuarr[cuarr.Length - 1]);
                        maxNodenumber = cuNode.Attributes["pnode"].Value;
                    }
                }
                if (maxNumber == -1) return "-1";
                maxNumber++;
                maxNodenumber = maxNodenumber + "-" + maxNumber.ToString();
                return maxNodenumber;
            }
            else
            {
                return pNode.Attributes["node"].Value + "-1";
            }
        }
        /// <summary>
        /// 返回一个节点(node结合的唯一性,由于我们自己设计代码，不会发生逻辑错误的，所以默认为node相同的节点为唯一节点)
        /// </summary>        
        public XmlNode getNode(XmlNode xn, string node)
        {
            if (xn.Attributes["node"].Value == node)
                return xn;
            if (xn.HasChildNodes)
            {
                var cxnr = xn.ChildNodes;
                foreach (XmlNode cxn in cxnr)
                    getNode(cxn, node);
            }
            return null;
        }
        /// <summary>
        /// Walks every class element in document order and returns the first whose own node
        /// attribute equals the id, or null when none does; callers that dereference the result
        /// throw on an unknown id.
        /// </summary>
        public XmlNode getNodeContext(string node)
        {
            XmlNode getnn = null;
            var cxnr = _xd.SelectNodes("//class");
            foreach (XmlNode cxn in cxnr)
            {
                getnn = getNode(cxn, node);
                if (getnn != null) break;

            }
            return getnn;
        }
        /// <summary>
        /// 判断某个节点是否存在
        /// </summary>      
        public bool hasNode(string node)
        {
            // Compares the id with every class element at any depth; add_topnode relies on it to
            // skip ids that are still taken.
            var cxnr = _xd.SelectNodes("//class");
            foreach (XmlNode cxn in cxnr)
                if (cxn.Attributes["node"].Value == node) return true;
            return false;
        }
        /// <summary>
        /// 判断某个节点是否含有子节点
        /// </summary>
        public bool hasNodeChild(string node)
        {
            // Counts actual child nodes, unlike hasChild, which reads the flag; an unknown id
            // gives null here and this line throws.
            var cxn = getNodeContext(node);
            return cxn.ChildNodes.Count > 0;
        }
        /// <summary>
        /// 判断某个节点下是否有子节点
        /// </summary>        
        public bool hasChild(string node)
        {
            // True when an element with this id has its child attribute set to 1. The flag is read
            // instead of real children, so the result depends on addNewsNode and del_node keeping
            // it current.
            var m = false;
            var cxnr = _xd.SelectNodes("//class");
            foreach (XmlNode cxn in cxnr)
            {
                if (cxn.Attributes["node"].Value == node)//这个节点
                {
                    if (cxn.Attributes["child"].Value == "1") //含有子节点
                    {
                        m = true;
                        break;
                    }
                }
                else if (cxn.HasChildNodes)//不是这个节点,查分枝节点
                {
                    // For elements with another id, checknode searches their descendants for the
                    // id.
                    foreach (XmlNode zcxn in cxn.ChildNodes)
                        if (checknode(zcxn, node))
                        {
                            m = true;
                            break;
                        }
                }
            }
            return m;
        }
        /// <summary>
        /// 检测node节点及其子节点中是否有要查找的节点，并且返回该节点的子节点是否为空
        /// </summary>        
        public bool checknode(XmlNode xn, string node)
        {
            // Depth-first: true if xn or any descendant has the id with child 1. A match whose
            // flag is 0 ends that branch with false.
            var m = false;
            if (xn.Attributes["node"].Value == node)//检测父节点
            {
                if (xn.Attributes["child"].Value == "1")
                    m = true;
            }
            else if (xn.HasChildNodes)//检测子节点
            {
                foreach (XmlNode cxn in xn.ChildNodes)
                    if (checknode(cxn, node))
                    {
                        m = true;
                        break;
                    }
            }
            return m;
        }
        /// <summary>
        /// 获得节点的深度（节点的级别）
        /// </summary>
        public int getnodelevel(string node)
        {
            // Level is the segment count minus two: top-level 4 gives -1, its child 4-1 gives 0
            // and grandchild 4-1-3 gives 1; the renderers draw this many spacer images.
            var nodels = node.Split('-');
            return nodels.Length - 2;
        }
        /// <summary>
        /// Returns count copies of the &amp;nbsp; entity, e.g. 3 gives three of them; zero or a
        /// negative count gives an empty string.
        /// </summary>
        public string getsj(int count)
        {
            var kg = "";
            for (var i = 0; i < count; i++)
                kg = kg + "&nbsp;";
            return kg;
        }
        /// <summary>
        /// Replaces &lt;, &gt;, &amp;, double quote and apostrophe with XML entities, for HTML text
        /// and attribute values.
        /// </summary>
        private static string HtmlText(string s) => SecurityElement.Escape(s);
        /// <summary>
        /// Escapes backslash and double quote for a JavaScript string first, then entity-encodes
        /// the result for the attribute. For a"b this gives a\"b and then a\&amp;quot;b, which the
        /// browser decodes back to a\"b inside the script.
        /// </summary>
        private static string JsArg(string s) => s == null ? null : SecurityElement.Escape(s.Replace("\\", "\\\\").Replace("\"", "\\\""));
        /// <summary>
        /// 查找某个节点的深度
        /// </summary>        
        public bool seach_node(XmlNode xn, XmlNode xn1, string node, ref int count)
        {
            // Depth-first search for the id; count rises by one for each visited element equal to
            // xn1, which recursive calls set to the last child of the list being walked. It also
            // rises by one for the match itself, unless the match was already counted that way.
            // The search stops at the first match and returns true.
            var t = false;
            var k = 0;
            if (Equals(xn, xn1))   //检测父节点
            {
                k = 1;
                count = count + 1;
            }
            if (xn.Attributes["node"].Value == node)
            {
                if (k != 1)
                    count = count + 1;
                t = true;
                return t;
            }
            //没有找到
            if (xn.HasChildNodes) //检测子节点
            {
                var cxnr = xn.ChildNodes;
                foreach (XmlNode cxn in cxnr) //深度查询
                    if (seach_node(cxn, cxnr[cxnr.Count - 1], node, ref count)) return true;
            }
            return t;
        }
        /// <summary>
        /// 构建某个节点下的直代子节点的表现层序列（Ajax请求）
        /// </summary>      
        public string getchildByNode(string node, string urlpath)
        {
            // urlpath is escaped once here because it is pasted into every src attribute below.
            urlpath = HtmlText(urlpath);
            string showcode;
            var st = new StringBuilder();
            st.Append("");
            // Nothing is emitted unless the node's child flag is 1, so a node flagged 0 returns an
            // empty string even if it has child elements.
            if (hasChild(node))
            {
                var cxnr = _xd.SelectNodes("//class");
                // Each element that carries the id is expanded, not only the first one.
                foreach (XmlNode cxn in cxnr)
                    if (cxn.Attributes["node"].Value == node) //是否在这个节点下查找
                    {
                        // Only direct class children are rendered; deeper levels are not produced
                        // here.
                        var cxnr1 = cxn.SelectNodes("class"); //查找其有的节点
                        foreach (XmlNode cxn1 in cxnr1)
                            if (hasChild(cxn1.Attributes["node"].Value)) //如果含有节点
                            {
                                // A child with its own children gets NodeImg1 and an empty div
                                // whose id is l_ plus its node id, as a slot for its children. A
                                // child at level 1 gets one white.gif spacer before T.gif.
                                var level = getnodelevel(cxn1.Attributes["node"].Value);
                                var kg = "";
                                for (var i = 0; i < level; i++)
                                    kg = kg + "<img src='" + urlpath + "white.gif'/>";
                                showcode = kg + "<img src='" + urlpath + "T.gif'/><a href='#' ><img src='" + urlpath + "NodeImg1.gif'onclick='changeimage(this,\"" + JsArg(cxn1.Attributes["node"].Value) + "\")' border='0'></img></a><a onmouseout='oldStyle(this)' onmouseover='changeNodestyle(this)' href='editCataNode.aspx?num=" + HtmlText(cxn1.Attributes["node"].Value) + "' target=\"main\">";
                                st.Append(showcode);
                                st.Append(HtmlText(cxn1.Attributes["title"].Value) + "</a><br><div class='treenode' id='l_" + HtmlText(cxn1.Attributes["node"].Value) + "'></div>");
                            }
                            else
                            {
                                // Leaf children get NodeImg0 and no div; both kinds link to
                                // editCataNode.aspx with the id as num, targeting the main frame.
                                var level = getnodelevel(cxn1.Attributes["node"].Value);
                                var kg = "";
                                for (var i = 0; i < level; i++)
                                    kg = kg + "<img src='" + urlpath + "white.gif'/>";
                                showcode = kg + "<img src='" + urlpath + "T.gif'/><a href='#' ><img src='" + urlpath + "NodeImg0.gif' onclick='changeimage(this,\"" + JsArg(cxn1.Attributes["node"].Value) + "\")' border='0'></img></a><a onmouseout='oldStyle(this)' onmouseover='changeNodestyle(this)' href='editCataNode.aspx?num=" + HtmlText(cxn1.Attributes["node"].Value) + "' target=\"main\">";
                                st.Append(showcode);
                                st.Append(HtmlText(cxn1.Attributes["title"].Value) + "</a><br>");
                            }

                    }
            }
            return st.ToString();
        }
        /// <summary>
        /// Builds the same markup as getchildByNode, except that each title links to the node's own
        /// url attribute instead of the edit page; AjaxAccess calls it for cs=sn.
        /// </summary>
        public string getchildByNode1(string node, string urlpath)
        {
            urlpath = HtmlText(urlpath);
            string showcode;
            var st = new StringBuilder();
            st.Append("");
            // As in getchildByNode, the requested node's child flag decides whether anything is
            // rendered.
            if (hasChild(node))
            {
                var cxnr = _xd.SelectNodes("//class");
                foreach (XmlNode cxn in cxnr)
                    if (cxn.Attributes["node"].Value == node) //是否在这个节点下查找
                    {
                        var cxnr1 = cxn.SelectNodes("class"); //查找其有的节点
                        foreach (XmlNode cxn1 in cxnr1)
                            if (hasChild(cxn1.Attributes["node"].Value)) //如果含有节点
                            {
                                var level = getnodelevel(cxn1.Attributes["node"].Value);
                                var kg = "";
                                for (var i = 0; i < level; i++)
                                    kg = kg + "<img src='" + urlpath + "white.gif'/>";
                                showcode = kg + "<img src='" + urlpath + "T.gif'/><a href='#' ><img src='" + urlpath + "NodeImg1.gif'onclick='changeimage(this,\"" + JsArg(cxn1.Attributes["node"].Value) + "\")' border='0'></img></a><a onmouseout='oldStyle(this)' onmouseover='changeNodestyle(this)' href='" + HtmlText(cxn1.Attributes["url"].Value) + "' target=\"main\">";
                                st.Append(showcode);
                                st.Append(HtmlText(cxn1.Attributes["title"].Value) + "</a><br><div class='treenode' id='l_" + HtmlText(cxn1.Attributes["node"].Value) + "'></div>");
                            }
                            else
                            {
                                var level = getnodelevel(cxn1.Attributes["node"].Value);
                                var kg = "";
                                for (var i = 0; i < level; i++)
                                    kg = kg + "<img src='" + urlpath + "white.gif'/>";
                                showcode = kg + "<img src='" + urlpath + "T.gif'/><a href='#' ><img src='" + urlpath + "NodeImg0.gif' onclick='changeimage(this,\"" + JsArg(cxn1.Attributes["node"].Value) + "\")' border='0'></img></a><a onmouseout='oldStyle(this)' onmouseover='changeNodestyle(this)' href='" + HtmlText(cxn1.Attributes["url"].Value) + "' target=\"main\">";
                                st.Append(showcode);
                                st.Append(HtmlText(cxn1.Attributes["title"].Value) + "</a><br>");
                            }
                    }
            }
            return st.ToString();
        }
    }
}
