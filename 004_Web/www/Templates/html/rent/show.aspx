<html><body>
<h1>$model.ProductName</h1>
<p>class: $class.ClassName</p>
<p>room: $homemodel.HomeName</p>
<p>config: $rentconfigs.RentName, BW $rentconfigs.BW, Ips $rentconfigs.Ips, Flow $rentconfigs.Flow</p>
<ul>#foreach($h in $ServerHomeList)<li>$h.id $h.HomeName</li>#end</ul>
<ul>#foreach($p in $PriceList)<li>$p.MonPrice $p.ThPrice $p.HfPrice $p.YearPrice</li>#end</ul>
<ul>#foreach($c in $childrenList)<li>$c.ClassName</li>#end</ul>
<ul>#foreach($a in $news)<li>$a.Title</li>#end</ul>
<ul>#foreach($c in $commentlist)<li>$c.CommentContent</li>#end</ul>
<form method="post">
<input name="BuyTimeLength"> <input name="isok" value="true" type="checkbox"> <input name="ServerHomeId"> <input name="DateType"> <input name="IsFree">
<input name="diyAPI"> <input name="diyBak"> <input name="OutOfBand">
<input type="submit">
</form>
</body></html>
