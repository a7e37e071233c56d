<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage.Mail.logout" %>
