<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.sqljson.TimeOut" %>
