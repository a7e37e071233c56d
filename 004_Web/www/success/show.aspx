<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.success.show" %>
