namespace SolviRia.FinalBuilderServer.ProjectRunner
{
	/// <summary>
	/// Manual is 0 here, but the matching StartedByType.User is 1, so do not cast between the two.
	/// </summary>
	public enum ProjectStartMode
	{
        /// <summary>
        /// Start was manually invoked from a interface
        /// </summary>
		Manual	= 0,
        /// <summary>
        /// Start was invoked by a trigger
        /// </summary>
		Trigger	= 1
	}
}
