<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Domain._default" %>
