<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.manage._default" %>
