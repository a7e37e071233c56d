<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.TTS.Show" %>
