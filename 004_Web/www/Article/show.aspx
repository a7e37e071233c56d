<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Article.show" %>
