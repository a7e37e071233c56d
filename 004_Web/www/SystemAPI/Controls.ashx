<%@ WebHandler Language="C#" Class="Web.SystemAPI.Controls" %>
