/*
 * Groups a build log row can fall under, numbered 0 to 3.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public enum BuildLogRowGroupType
	{
		Messages				=  0,
		Console					=  1,
		ActionProperties		=  2,
		Other					=  3
	}
}
