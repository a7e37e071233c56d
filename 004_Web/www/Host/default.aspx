<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Host._default" %>
