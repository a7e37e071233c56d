<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage.domain._default" %>
