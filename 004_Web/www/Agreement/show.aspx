<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Agreement.show" %>
