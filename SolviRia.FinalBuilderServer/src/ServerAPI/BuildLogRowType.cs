/*
 * Build log row kinds stored as int; Pseudo stands apart at 100, well after Message at 4.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public enum BuildLogRowType : int
	{
		Build		= 0,
		ActionList	= 1,
		Action		= 2,
		Messages  = 3, 
		Message	  =	4,
		Pseudo		= 100
	}
}
