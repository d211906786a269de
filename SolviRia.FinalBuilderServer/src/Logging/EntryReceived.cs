/*
 * Handler signature for events that deliver an EntryReceivedEventArgs.
 */
namespace SolviRia.FinalBuilderServer.Logging
{
	internal delegate void EntryReceived(object sender, EntryReceivedEventArgs e);
}
