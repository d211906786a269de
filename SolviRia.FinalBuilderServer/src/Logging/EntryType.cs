/*
 * Serializable log entry categories numbered from 1, so the default value 0 names no member.
 */
using System;

namespace SolviRia.FinalBuilderServer.Logging
{
    [Serializable]
    public enum EntryType : int
    {
        Information = 1,
        Warning = 2,
        Error = 3,
        Configuration = 4
    }
}
