using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// Utility class that implements termination of an entire process tree.
    /// </summary>
    /// <remarks>
    /// Process.Kill only terminates a single process, so this class also terminates all of its descendants.
    /// </remarks>
    static class ProcessTreeTerminator
    {
        /// <summary>
        /// Terminates an entire process tree, starting with the given process ID and all of its immediate child processes, recursively.
        /// </summary>
        /// <param name="processId">The process ID.</param>
        public static void TerminateProcessTree(int processId)
        {
            // The snapshot is taken once, so processes started after this point are not seen and
            // are not terminated.
            var hSnapshot = NativeMethods.CreateToolhelp32Snapshot(SnapshotFlags.Process, 0);
            try
            {
                //recursively terminate process tree
                RecursiveTerminateProcessTree(hSnapshot, processId);
            }
            finally
            {
                // Creating the snapshot can fail and return INVALID_HANDLE_VALUE; that value must
                // not be passed to CloseHandle.
                if (hSnapshot != NativeMethods.INVALID_HANDLE_VALUE)
                {
                    //clean up the snapshot object
                    global::SolviRia.FinalBuilderServer.ProcessRunner.NativeMethods.CloseHandle(hSnapshot);
                }
            }
        }

        /// <summary>
        /// Recursively terminates a process and all of its immediate child processes in top-down fashion.
        /// </summary>
        /// <param name="hSnapshot">A handle to a snapshot of all running processes.</param>
        /// <param name="processId">The ID of the process to recursively terminate.</param>
        private static void RecursiveTerminateProcessTree(IntPtr hSnapshot, int processId)
        {
            //call self
            if (hSnapshot != NativeMethods.INVALID_HANDLE_VALUE)
            {
                // Children are listed before the parent is killed, so each child's parent ID in
                // the snapshot still points at the parent being walked.
                var childProcesses = GetChildProcesses(hSnapshot, processId);
                foreach (var childProcess in childProcesses)
                {
                    // Depth-first: each child's subtree is terminated before the child itself, and
                    // the parent is terminated last. With an invalid snapshot no children are
                    // found and only the given process is killed.
                    RecursiveTerminateProcessTree(hSnapshot, childProcess);
                }
            }

            //until reaching base case: no children
            TerminateProcess(processId);
        }

        /// <summary>
        /// Gets an enumerable collection of all of the immediate child processes for the given process.
        /// </summary>
        /// <param name="hSnapshot">A handle to a snapshot of all running processes.</param>
        /// <param name="processId">The ID of the process for which to get immediate child processes.</param>
        /// <returns>A collection of all of the immediate child processes of the given process.</returns>
        private static IEnumerable<int> GetChildProcesses(IntPtr hSnapshot, int processId)
        {
            // A process with no children yields an empty list, which is the base case that ends
            // the recursion.
            var childProcesses = new List<int>();

            //snapshot has been taken of the running processes; iterate all process entries to get children of the
            //process we wish to terminate.
            var procEntry = new PROCESSENTRY32
            {
                dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32))
            };

            // dwSize must be set before Process32First is called, because the API reads it to size
            // the structure it fills. A false return, for example from an invalid handle, leaves
            // the list empty.
            if (NativeMethods.Process32First(hSnapshot, ref procEntry))
            {
                //get first process entry
                do
                {
                    //process entries with matching parent process ID are child processes.
                    //capture the child process ID
                    if (procEntry.th32ParentProcessID == processId)
                    {
                        //child process (immediate child)
                        childProcesses.Add((int)procEntry.th32ProcessID);
                    }
                }
                while (NativeMethods.Process32Next(hSnapshot, ref procEntry));
                //during process entry iteration, each subsequent process entry gets placed into the buffer
            }

            // Every call to Process32First rewinds to the start of the shared snapshot, so each
            // recursion level walks the full list again.
            return childProcesses;
        }

        /// <summary>
        /// Terminates the process associated with the given process ID.
        /// </summary>
        /// <param name="processId">A process ID.</param>
        private static void TerminateProcess(int processId)
        {
            // GetProcessById throws ArgumentException when no process has this ID, for example
            // when it has already exited. Such a process is skipped so the rest of the tree is still terminated.
            try
            {
                using (var process = Process.GetProcessById(processId))
                {
                    if (process != null)
                    {
                        //terminate the process
                        process.Kill();
                    }
                }
            }
            catch (ArgumentException)
            {
                //process has already exited
            }
            catch (InvalidOperationException)
            {
                //process exited before it could be killed
            }
        }

        #region Native Implementation Structs

        /// <summary>
        /// Native struct used in <see cref="NativeMethods.Process32First" /> and <see cref="NativeMethods.Process32Next" />
        /// to hold process information.
        /// </summary>
        private struct PROCESSENTRY32
        {
            /// <summary>
            /// The field order and types must follow the native PROCESSENTRY32 layout, or the
            /// marshalled offsets will not line up.
            /// </summary>
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            /// <summary>
            /// IntPtr makes this field pointer-sized, so the structure size differs between 32-bit
            /// and 64-bit processes.
            /// </summary>
            public IntPtr th32DefaultHeapID;
            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public int pcPriClassBase;
            public uint dwFlags;

            /// <summary>
            /// A fixed-length buffer of 260 characters, to match the native structure. ByValTStr
            /// depends on the struct's CharSet.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string sz;
        }

        #endregion

        #region Native Implementation Using P/Invoke

        /// <summary>
        /// Only Process is used here. Values may be combined because the enum is marked Flags.
        /// </summary>
        [Flags]
        private enum SnapshotFlags : uint
        {
            HeapList = 0x00000001,
            Process = 0x00000002,
            Thread = 0x00000004,
            Module = 0x00000008,
            Module32 = 0x00000010,
            Inherit = 0x80000000,
            All = 0x0000001F
        }

        /// <summary>
        /// Native kernel32.dll method imports.
        /// </summary>
        /// <remarks>
        /// msdn reference: http://msdn.microsoft.com/en-us/library/ms682489(v=vs.85).aspx
        /// Managed code reference: http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.dllimportattribute.aspx
        /// </remarks>
        private static class NativeMethods
        {
            /// <summary>
            /// Creates a snapshot handle to the list of processes currently running, including the heaps, modules, and threads
            /// used by each process.
            /// </summary>
            /// <param name="dwFlags">Specifies portions of the system to be included in the snapshot.</param>
            /// <param name="th32ProcessID">The process identifier of the process to be included in the snapshot.</param>
            /// <returns>
            /// If the function succeeds, it returns an open handle to the specified snapshot
            /// </returns>
            /// <remarks>
            /// If the function fails, it returns INVALID_HANDLE_VALUE (i.e. -1)
            /// </remarks>
            [DllImport("kernel32.dll", EntryPoint = "CreateToolhelp32Snapshot", SetLastError = true)]
            public static extern IntPtr CreateToolhelp32Snapshot(SnapshotFlags dwFlags, uint th32ProcessID);

            /// <summary>
            /// Gets information about the first process encountered in a system snapshot.
            /// </summary>
            /// <param name="hSnapshot">A handle to the snapshot returned from <see cref="NativeMethods.CreateToolhelp32Snapshot(SnapshotFlags, uint)"/>.</param>
            /// <param name="lppe">A pointer to a <see cref="PROCESSENTRY32" /> structure.</param>
            /// <returns>
            /// Returns TRUE if the first entry of the process list has been copied to the buffer or FALSE
            /// otherwise. The ERROR_NO_MORE_FILES error value is returned by the
            /// GetLastError function if no processes exist or the snapshot does not contain
            /// process information.
            /// </returns>
            [DllImport("kernel32.dll", EntryPoint = "Process32First")]
            public static extern bool Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

            /// <summary>
            /// Gets information about the next process recorded in a system snapshot.
            /// </summary>
            /// <param name="hSnapshot">A handle to the snapshot returned from <see cref="NativeMethods.CreateToolhelp32Snapshot(SnapshotFlags, uint)"/>.</param>
            /// <param name="lppe">A pointer to a <see cref="PROCESSENTRY32" /> structure.</param>
            /// <returns>
            /// Returns TRUE if the next entry of the process list has been copied to the buffer or FALSE
            /// otherwise. The ERROR_NO_MORE_FILES error value is returned by the
            /// GetLastError function if no processes exist or the snapshot does not contain
            /// process information.
            /// </returns>
            [DllImport("kernel32.dll", EntryPoint = "Process32Next")]
            public static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

            /// <summary>
            /// A special return value used to indicate invalid handle.
            /// </summary>
            public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        }

        #endregion
    }
}
