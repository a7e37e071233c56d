<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.SQL._default" %>
