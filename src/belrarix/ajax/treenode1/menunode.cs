/*
 * Copies the attributes of one class element from the category XML into public string fields,
 * giving a flat view of a tree node. A null element yields a placeholder for the root above all
 * top-level categories, with node, parent and level set to -1 and url set to #.
 */
using System.Xml;

namespace belrarix.ajax.treenode1
{
    public class menunode
    {
        public string _node;
        public string _pnode;
        public string _nodelevel;
        public string _nodeTitle;
        public string _url;
        public XmlNode _xnode;
        private XmlNode _pxn;

        public menunode(XmlNode xn)
        {
            if (xn == null)
            {
                _node = "-1";
                _pnode = "-1";
                _nodelevel = "-1";
                _nodeTitle = "顶级大类";
                _xnode = null;
                _url = "#";
                _pxn = null;
            }
            else

            {
                // The node, pnode, title and url attributes must all be present, or the lookup
                // returns null and reading Value throws.
                _node = xn.Attributes["node"].Value;
                _pnode = xn.Attributes["pnode"].Value;
                // Level counts the dash-separated segments, e.g. 4-1 gives 2, unlike
                // treenode.getnodelevel, which gives 0 for the same id.
                _nodelevel = _node.Split('-').Length.ToString();
                _nodeTitle = xn.Attributes["title"].Value;
                _xnode = xn;
                _url = xn.Attributes["url"].Value;

            }
        }
    }
}
