/*
 * Contract for pooled objects: Initialise takes any number of untyped values, alongside Reset and
 * an IsInitialised flag.
 */
namespace SolviRia.FinalBuilderServer.Log
{
	interface IPooledObject
	{
		bool IsInitialised { get;}
		void Initialise(params object[] values);
		void Reset();
	}
}
