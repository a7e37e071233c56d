<%@ WebHandler Language="C#" Class="Web.Common.ashx.Mail" %>
