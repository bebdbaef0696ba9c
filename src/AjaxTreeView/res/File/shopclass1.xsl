<?xml version="1.0" encoding="gb2312"?>
<!-- The browsing tree: one row per top-level category, titles open the category's own url in the frame "main". -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
<xsl:output method="html" encoding="gb2312" />
<xsl:param name="urlpath" />
<xsl:template match="/">
<html>
<head>
<link href="ltFileOut.aspx?file=css" type="text/css" rel="stylesheet" />
<script language="javascript" src="ltFileOut.aspx?file=js"></script>
<script language="javascript">var treecs='sn';</script>
</head>
<body>
<xsl:for-each select="shopclass/class">
<a href="#"><img src="{$urlpath}NodeImg{@child}.gif" onclick="changeimage(this,'{@node}')" border="0" /></a><a onmouseout="oldStyle(this)" onmouseover="changeNodestyle(this)" href="{@url}" target="main"><xsl:value-of select="@title" /></a><br />
<xsl:if test="@child='1'"><div class="treenode" id="l_{@node}"></div></xsl:if>
</xsl:for-each>
</body>
</html>
</xsl:template>
</xsl:stylesheet>
