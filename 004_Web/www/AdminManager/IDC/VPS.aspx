<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.VPS" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=add">添加</a><table><%= ShowList %></table><script>function Edit(id){location.href="?Action=edit&Id="+id}function DelItem(id){location.href="?Action=del&Id="+id}</script><table></table></div>
<div id="UI_Edit" runat="server" visible="false">VPSName <input name="VPSName" value="<%= miv.VPSName %>"> Server <input name="Server" value="<%= miv.Server %>"> system <%= SystemTypeString %> BW <input name="BW" value="<%= miv.BW %>"> Flow <input name="Flow" value="<%= miv.Flow %>"> CPUNum <input name="CPUNum" value="<%= miv.CPUNum %>"> DDR <input name="DDR" value="<%= miv.DDR %>"> SATA <input name="SATA" value="<%= miv.SATA %>"> Ips <input name="Ips" value="<%= miv.Ips %>"> Diy <input name="Diy" value="<%= miv.Diy %>"> Memo <input name="Memo" value="<%= miv.Memo %>">
<% foreach (var at in new[] { Web.Lib.ArtType.VPSCPUPrice, Web.Lib.ArtType.VPSDDRPrice, Web.Lib.ArtType.VPSSATAPrice }) { var prices = GetLMPP(miv.id, at); foreach (var g in new BLL.AllClass().GetModelList("AgentUserId=" + AgentUserId + " and ClassType=" + (int)CommonLib.Enums.ClassType.UserGrade, true)) { var p = prices.Find(x => x.UserGrade == g.id) ?? new Model.ProductPrice(); %>
<%= at %> <%= g.ClassName %> Hf <input name="<%= at %>[3]<%= g.id %>" value="<%= p.HfPrice %>"> Mon <input name="<%= at %>[1]<%= g.id %>" value="<%= p.MonPrice %>"> Th <input name="<%= at %>[4]<%= g.id %>" value="<%= p.ThPrice %>"> Year <input name="<%= at %>[2]<%= g.id %>" value="<%= p.YearPrice %>"><br>
<% } } %>
<input type="submit" value="保存"></div>
</asp:Content>
