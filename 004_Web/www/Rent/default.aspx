<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Rent._default" %>
