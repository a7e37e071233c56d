<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Mail._default" %>
