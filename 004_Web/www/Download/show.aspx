<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Download.show" %>
