<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.shop.show" %>
