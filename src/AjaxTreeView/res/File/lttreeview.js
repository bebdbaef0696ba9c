// The category tree's script: expands and folds branches, highlights titles, reloads the tree frame.
// treecs ("tn" editing, "sn" browsing) is set by the tree page.
function changeimage(img, id)
{
	var div = document.getElementById('l_' + id);
	if (div == null) return;
	if (img.src.indexOf('NodeImg2.gif') >= 0)
	{
		div.innerHTML = '';
		img.src = img.src.replace('NodeImg2.gif', 'NodeImg1.gif');
		return;
	}
	var xh = new XMLHttpRequest();
	xh.open('GET', 'ltAjaxAccess.aspx?cs=' + treecs + '&para=' + encodeURIComponent(id), true);
	xh.onreadystatechange = function()
	{
		if (xh.readyState == 4 && xh.status == 200) div.innerHTML = xh.responseText;
	};
	xh.send(null);
	img.src = img.src.replace('NodeImg1.gif', 'NodeImg2.gif');
}
function changeNodestyle(a)
{
	a.className = 'nodeover';
}
function oldStyle(a)
{
	a.className = '';
}
function reflushmenu()
{
	if (parent.frames['menu']) parent.frames['menu'].location.reload();
}
