<%@ Application Language="C#" Inherits="SolviRia.FinalBuilderServer.Web.Global" %>
