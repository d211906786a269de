/*
 * Project filter with a settable ComparableValue; GetValues returns strings for a given
 * ProjectCollection.
 */
namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public interface IComparableProjectFilter : IProjectFilter
	{
		#region Properties
		string ComparableValue { get; set; }
		#endregion

		#region Methods
		string[] GetValues(ProjectCollection projects);
		#endregion
	}
}
