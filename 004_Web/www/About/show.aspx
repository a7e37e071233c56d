<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.About.show" %>
