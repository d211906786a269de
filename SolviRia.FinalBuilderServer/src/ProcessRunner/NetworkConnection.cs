/*
 * Connects and disconnects Windows network shares as lettered drives by calling the Mpr.dll WNet
 * functions through platform invoke. Map builds a NetResource that describes a disk connection
 * from a local name such as "Z:" to the share, and passes it with the password and username.
 * Disconnect cancels the connection for the same drive-letter name. Both methods are static, hold
 * no state and turn any nonzero native result into a Win32Exception, so a caller pairs them by
 * drive letter.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// A utility class for connecting to network shares.
    /// </summary>
    public class NetworkConnection
    {

        /// <summary>
        /// Holds the P/Invoke declarations together with the enums and the structure layout that
        /// the WNet calls expect.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("Mpr.dll")]
            public static extern int WNetAddConnection2(NetResource netResource, String password, String username, int flags);

            [DllImport("Mpr.dll")]
            public static extern int WNetCancelConnection2(String localName, int flags, Boolean force);

            /// <summary>
            /// Only the first member is given a value, so the others follow on from it: GLOBALNET
            /// is 2, REMEMBERED is 3, RECENT is 4 and CONTEXT is 5.
            /// </summary>
            public enum ResourceScope : int
            {
                RESOURCE_CONNECTED = 1,
                RESOURCE_GLOBALNET,
                RESOURCE_REMEMBERED,
                RESOURCE_RECENT,
                RESOURCE_CONTEXT
            }

            public enum ResourceType : int
            {
                RESOURCETYPE_ANY = 0,
                RESOURCETYPE_DISK = 1,
                RESOURCETYPE_PRINT = 2,
                RESOURCETYPE_RESERVED = 3
            }

            public enum ResourceDisplayType : int
            {
                RESOURCEDISPLAYTYPE_GENERIC = 0,
                RESOURCEDISPLAYTYPE_DOMAIN = 1,
                RESOURCEDISPLAYTYPE_SERVER = 2,
                RESOURCEDISPLAYTYPE_SHARE = 3,
                RESOURCEDISPLAYTYPE_FILE = 4,
                RESOURCEDISPLAYTYPE_GROUP = 5,
                RESOURCEDISPLAYTYPE_NETWORK = 6,
                RESOURCEDISPLAYTYPE_ROOT = 7,
                RESOURCEDISPLAYTYPE_SHAREADMIN = 8,
                RESOURCEDISPLAYTYPE_DIRECTORY = 9,
                RESOURCEDISPLAYTYPE_TREE = 10,
                RESOURCEDISPLAYTYPE_NDSCONTAINER = 11
            }

            public enum ResourceUsage
            {
                RESOURCEUSAGE_NONE = 0x00000000,
                RESOURCEUSAGE_CONNECTABLE = 0x00000001,
                RESOURCEUSAGE_CONTAINER = 0x00000002,
                RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
                RESOURCEUSAGE_SIBLING = 0x00000008,
                RESOURCEUSAGE_ATTACHED = 0x00000010,
                /// <summary>
                /// Combines 0x1, 0x2 and 0x10 to give 0x13, so NOLOCALDEVICE and SIBLING are not
                /// part of ALL.
                /// </summary>
                RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED),
            }

            /// <summary>
            /// Sequential layout keeps the eight fields in declaration order, so they are
            /// marshalled as the native NETRESOURCE structure; reordering or adding fields would
            /// change what the native call reads.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class NetResource
            {
                public ResourceScope dwScope;
                public ResourceType dwType;
                public ResourceDisplayType dwDisplayType;
                public ResourceUsage dwUsage;
                public String lpLocalName;
                public String lpRemoteName;
                public String lpComment;
                public String lpProvider;

                public NetResource() { }

                public NetResource(ResourceScope scope, ResourceType type, ResourceDisplayType displayType, ResourceUsage usage, String localName, String remoteName, String comment, String provider)
                {
                    dwScope = scope;
                    dwType = type;
                    dwDisplayType = displayType;
                    dwUsage = usage;
                    lpLocalName = localName;
                    lpRemoteName = remoteName;
                    lpComment = comment;
                    lpProvider = provider;
                }
            }
        }

        /// <summary>
        /// Maps the network drive to the supplied drive property.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="share">The share.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        public static void Map(Char drive, String share, String username, String password)
        {
            // The password is kept out of this debug message, which logs only the share, the drive
            // and the username.
            Logging.Log.Write.Debug("Process Runner", String.Format("Mapping network share '{0}' to drive '{1}:' using '{2}' as the username.", share, drive, username));

            // The local name is the drive letter followed by a colon, so 'Z' becomes "Z:". The
            // flags argument of 0 asks for no extra connection options.
            int result = NativeMethods.WNetAddConnection2(new NativeMethods.NetResource(
                NativeMethods.ResourceScope.RESOURCE_CONNECTED,
                NativeMethods.ResourceType.RESOURCETYPE_DISK,
                NativeMethods.ResourceDisplayType.RESOURCEDISPLAYTYPE_GENERIC,
                NativeMethods.ResourceUsage.RESOURCEUSAGE_NONE, 
                String.Format("{0}:", drive), share, null, null), password, username, 0);

            // Zero means success. Any other value is a Win32 error code, and Win32Exception
            // supplies the system message for it.
            if (result != 0)
            {
                throw new Win32Exception(result);
            }
        }

        /// <summary>
        /// Disconnects the network drive from the supplied drive property.
        /// </summary>
        /// <param name="drive">The drive.</param>
        public static void Disconnect(Char drive)
        {
            // The name is built the same way as in Map, so Disconnect('Z') releases the "Z:"
            // connection. With force set to false, a connection that has open files is not
            // cancelled, and the resulting error code is thrown below.
            int result = NativeMethods.WNetCancelConnection2(String.Format("{0}:", drive), 0, false);

            if (result != 0)
            {
                throw new Win32Exception(result);
            }
        }
    }
}
