/*
 * Clone option bits that combine with OR; for example CloneVariables | CloneTriggers is 0x6, and
 * None is 0.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
	[Flags]
	public enum ProjectCloneOptions : int
	{
		None				= 0,
		CloneNotifications  = 0x00000001,
		CloneVariables		= 0x00000002,
		CloneTriggers		= 0x00000004,
		CloneConditions		= 0x00000008
	}
}
