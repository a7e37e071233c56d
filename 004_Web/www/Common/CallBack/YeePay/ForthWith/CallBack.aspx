<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Common.CallBack.YeePay.ForthWith.CallBack" %>
