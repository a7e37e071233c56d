<%@ Page Language="C#" MasterPageFile="~/AdminManager/Global.master" AutoEventWireup="true" Inherits="Web.AdminManager.IDC.TTS" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<div id="UI_List" runat="server" visible="false"><a href="?Action=add">添加</a><table><%= ShowList %></table><script>function Edit(id){location.href="?Action=edit&Id="+id}function DelItem(id){location.href="?Action=del&Id="+id}</script><table></table></div>
<div id="UI_Edit" runat="server" visible="false">TTSName <input name="TTSName" value="<%= mit.TTSName %>"> Box <input name="Box" value="<%= mit.Box %>"> BW <input name="BW" value="<%= mit.BW %>"> MCT <input name="MCT" value="<%= mit.MCT %>"> Ips <input name="Ips" value="<%= mit.Ips %>"> Flow <input name="Flow" value="<%= mit.Flow %>"> Diy <input name="Diy" value="<%= mit.Diy %>"> Memo <input name="Memo" value="<%= mit.Memo %>"> <input type="submit" value="保存"></div>
</asp:Content>
