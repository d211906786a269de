/*
 * Named project filter; IncludeProject returns true for each project the filter keeps.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public interface IProjectFilter
	{
		#region Methods
		bool IncludeProject(ProjectDef Project); 
		#endregion
		
		#region Properties
		string Name { get; } 
		#endregion
	}
}
