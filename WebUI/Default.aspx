<%@ Page Language="C#" AutoEventWireup="true" Codebehind="src/Default.aspx.cs" Inherits="WebUI._Default" %>
