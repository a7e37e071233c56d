<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.VPS.Show" %>
