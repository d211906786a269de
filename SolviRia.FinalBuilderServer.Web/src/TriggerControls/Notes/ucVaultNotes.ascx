<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerControls.Notes.ucVaultNotes" %>
<p>The path is the repository folder to watch, starting with $. The vault command line client must be installed on the build server.</p>
