/*
 * Disposable connection between processes with an int native handle, Connect and Close, text and
 * byte reads and writes, and a state query.
 */
using System;

namespace SolviRia.FinalBuilderServer.Log.NamedPipes
{
	internal interface IInterProcessConnection : IDisposable
	{
		#region Properties

		int NativeHandle { get; }

		#endregion

		#region Methods

		void Connect();

		void Close();

		string Read();

		byte[] ReadBytes();

		void Write(string text);

		void WriteBytes(byte[] bytes);

		InterProcessConnectionState GetState();

		#endregion
	}
}
