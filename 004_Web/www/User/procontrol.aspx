<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.procontrol" %>
