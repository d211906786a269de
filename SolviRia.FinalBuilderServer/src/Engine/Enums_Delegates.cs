/*
 * Handler signature for events that pass a sender and a ConditionEventArgs.
 */
using SolviRia.FinalBuilderServer.ServerAPI;
using SolviRia.FinalBuilderServer.Conditions;

namespace SolviRia.FinalBuilderServer.Engine
{
	internal delegate void ConditionEventHandler(object sender, ConditionEventArgs e);
}
