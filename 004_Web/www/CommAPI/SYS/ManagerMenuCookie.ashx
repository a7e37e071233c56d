<%@ WebHandler Language="C#" Class="Web.CommAPI.SYS.ManagerMenuCookie" %>
