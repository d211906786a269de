/*
 * Connection lifecycle states with explicit values from 0 to 17. Most come in pairs of an ongoing
 * state and a finished one, such as Reading 8 and ReadData 9.
 */
namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
	internal enum InterProcessConnectionState
	{
		NotSet = 0,
		Error = 1,
		Creating = 2,
		Created = 3,
		WaitingForClient = 4,
		ConnectedToClient = 5,
		ConnectingToServer = 6,
		ConnectedToServer = 7,
		Reading = 8,
		ReadData = 9,
		Writing = 10,
		WroteData = 11,
		Flushing = 12,
		FlushedData = 13,
		Disconnecting = 14,
		Disconnected = 15,
		Closing = 16,
		Closed = 17
	}
}
