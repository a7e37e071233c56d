<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Host.show" %>
