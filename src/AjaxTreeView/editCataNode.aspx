<%@ Page Language="C#" %>
<%@ Register TagPrefix="lt" Namespace="AjaxTreeView" Assembly="AjaxTreeView" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>编辑类别</title></head>
<body>
<form id="form1" runat="server">
<lt:EditTreeNode ID="EditTreeNode1" runat="server" />
</form>
</body>
</html>
