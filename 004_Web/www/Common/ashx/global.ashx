<%@ WebHandler Language="C#" Class="Web.Common.ashx.global" %>
