<%@ WebService Language="C#" Class="SolviRia.FinalBuilderServer.Web.Services.Variables" %>
