<%@ Application Codebehind="Global.asax.cs" Inherits="dyscalculia_api_f4.WebApiApplication" Language="C#" %>
