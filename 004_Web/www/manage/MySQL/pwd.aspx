<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage.MySQL.pwd" %>
