<html><body>
<h1>$model.ClassName</h1>
<p>page size: $pageSize</p>
<ul>#foreach($c in $typeList)<li>$c.ClassName</li>#end</ul>
<ul>#foreach($l in $productList)<li><ul>#foreach($p in $l)<li>$p.ProductName $p.MonPrice</li>#end</ul></li>#end</ul>
<ul>#foreach($s in $productPageList)<li>$s</li>#end</ul>
<ul>#foreach($c in $childrenList)<li>$c.ClassName</li>#end</ul>
<ul>#foreach($a in $news)<li>$a.Title</li>#end</ul>
<form method="get"><input name="pageSize"> <input name="id"> <input type="submit"></form>
</body></html>
