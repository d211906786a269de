/*
 * Day-of-week bit flags with one bit per day, so days combine with OR; for example Saturday |
 * Sunday is 0x60.
 */
using System;

namespace SolviRia.FinalBuilderServer.Triggers
{
    [Flags]
    public enum IntervalExceptDay
    {
        None = 0,
        Monday = 0x00000001,
        Tuesday = 0x00000002,
        Wednesday = 0x00000004,
        Thursday = 0x00000008,
        Friday = 0x00000010,
        Saturday = 0x00000020,
        Sunday = 0x00000040
    }
}
