<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.TTS.Default" %>
