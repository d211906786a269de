/*
 * Serializable special variable kinds; None is 0 and so is the default value.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
	[Serializable]
	public enum SpecialVariableType
	{
		None = 0,
        CurrentBuildID = 1,
        LastBuildSucceeded = 2,
        LastBuildFailed = 3,
        BuildStartedBy = 4,
        TriggerFileNames = 5
	}
}
