<%@ WebHandler Language="C#" Class="Web.Common.Ueditor.net.getRemoteImage" %>
