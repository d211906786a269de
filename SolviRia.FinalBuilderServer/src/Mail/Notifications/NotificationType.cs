/*
 * Notification bit flags. Each is a distinct power of two, so kinds combine with OR; for example
 * Success | Failure is 0x3, and None is 0.
 */
using System;

namespace SolviRia.FinalBuilderServer.Mail.Notifications
{
	[Flags]
	public enum NotificationType
	{
		None				= 0x00000000,
		Success				= 0x00000001,
		Failure				= 0x00000002,
		StartedManual		= 0x00000004,
		StartedAuto			= 0x00000008,
		Stopped				= 0x00000010,
		BuildError			= 0x00000020,
		BuildEdit			= 0x00000040,
        TimeOut             = 0x00000080,
        ResponsibleForBuild = 0x00000100
	}
}
