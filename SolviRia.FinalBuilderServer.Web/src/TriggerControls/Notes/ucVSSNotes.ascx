<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.Notes.ucVSSNotes" %>
<p>The SourceSafe database folder is the one holding srcsafe.ini; leave it empty to use the SSDIR environment variable. The user must exist in that database.</p>
