<%@ WebHandler Language="C#" Class="Web.Common.ashx.Product" %>
