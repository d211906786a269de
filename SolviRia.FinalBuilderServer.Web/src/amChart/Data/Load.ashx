<%@ WebHandler Language="C#" Class="SolviRia.FinalBuilderServer.Web.amChart.Data.Load" %>
