<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Mysql._default" %>
