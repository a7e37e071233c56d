<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage.Mail._default" %>
