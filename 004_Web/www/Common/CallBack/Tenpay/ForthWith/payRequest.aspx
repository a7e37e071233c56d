<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Common.CallBack.Tenpay.ForthWith.payRequest" %>
