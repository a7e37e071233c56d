<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.SQL.show" %>
