<%@ Application Codebehind="src/Global.asax.cs" Inherits="WebUI.MvcApplication" Language="C#" %>
