<%@ Control Language="C#" AutoEventWireup="true" Inherits="SolviRia.FinalBuilderServer.Web.TriggerConditionControls.ucProjectQueuedCondition" %>
The build is discarded or queued while the project already has a build in the queue.
