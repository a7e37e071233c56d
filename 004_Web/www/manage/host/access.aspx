<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage.host.access" %>
