<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Product.List" %>
