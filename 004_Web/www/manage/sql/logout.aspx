<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage.sql.logout" %>
