using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SolviRia.FinalBuilderServer.ProcessRunner
{
    /// <summary>
    /// Represents a coupling of a read and write pipe. This class is <b>abstract</b>.
    /// </summary>
    internal abstract class Pipe : IDisposable
    {
        /// <summary>
        /// Both handles are owned, so disposing a SafeFileHandle closes the native pipe end.
        /// </summary>
        protected Microsoft.Win32.SafeHandles.SafeFileHandle _hRead;

        protected Microsoft.Win32.SafeHandles.SafeFileHandle _hWrite;

        /// <summary>
        /// Flag indicating whether the class has been disposed of.
        /// </summary>
        protected bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Pipe"/> class, opening the pipes for reading or writing based
        /// upon the supplied parameter. If isReading is true then only the write handle stays inheritable,
        /// otherwise the reverse occurs.
        /// </summary>
        /// <param name="isReading">if set to <c>true</c> [is reading].</param>
        public Pipe(bool isReading)
        {
            Structs.SECURITY_ATTRIBUTES pSec;
            pSec = new Structs.SECURITY_ATTRIBUTES();
            pSec.nLength = Marshal.SizeOf(typeof(Structs.SECURITY_ATTRIBUTES));
            // Both ends are created inheritable. The constructor then replaces the end kept by
            // this process with a non-inheritable copy.
            pSec.bInheritHandle = 1;
            IntPtr h1, h2;

            // A buffer size of 0 lets the system choose its default pipe buffer size.
            if (!NativeMethods.CreatePipe(out h1, out h2, ref pSec, 0))
            {
                // There was an error so throw an exception to allow the user to deal with it.
                throw ProcessException.FromLastError("Could not create output pipe");
            }

            // When reading, this process keeps the read end, so only the write end stays
            // inheritable for the child. Otherwise the reverse applies.
            if (isReading)
            {
                _hRead = new Microsoft.Win32.SafeHandles.SafeFileHandle(DupeThenCloseOriginal(h1), true);
                _hWrite = new Microsoft.Win32.SafeHandles.SafeFileHandle(h2, true);
            }
            else
            {
                _hRead = new Microsoft.Win32.SafeHandles.SafeFileHandle(h1, true);
                _hWrite = new Microsoft.Win32.SafeHandles.SafeFileHandle(DupeThenCloseOriginal(h2), true);
            }
        }

        /// <summary>
        /// Duplicates the supplied handle creating a new handle, then closes the old one.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <returns></returns>
        private static IntPtr DupeThenCloseOriginal(IntPtr original)
        {
            Process pProcess = Process.GetCurrentProcess();
            IntPtr hTemp;

            // The copy is made non-inheritable with the same access. The original is then closed,
            // so only the copy stays open.
            if (!NativeMethods.DuplicateHandle(pProcess.Handle, original, pProcess.Handle, out hTemp, 0, false, NativeConstants.DUPLICATE_SAME_ACCESS))
            {
                throw ProcessException.FromLastError("Could not duplicate handle for pipe");
            }

            if (!NativeMethods.CloseHandle(original))
            {
                throw ProcessException.FromLastError("Could not close handle");
            }

            return hTemp;
        }

        /// <summary>
        /// Checks the status of the supplied handle, throwing an exception if it is closed or invalid,
        /// otherwise returning the handle's pointer value.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns></returns>
        private static IntPtr CheckAndGetHandle(Microsoft.Win32.SafeHandles.SafeFileHandle handle)
        {
            if (handle.IsClosed || handle.IsInvalid)
            {
                throw new Exception("The handle is no longer valid or is closed.");
            }

            // DangerousGetHandle adds no reference. The returned value is valid only while this
            // Pipe is not disposed.
            return handle.DangerousGetHandle();
        }

        /// <summary>
        /// Gets the pointer to the writable pipe's handle.
        /// </summary>
        /// <value>The write handle.</value>
        public IntPtr WriteHandle
        {
            get
            {
                return CheckAndGetHandle(_hWrite);
            }
        }

        /// <summary>
        /// Gets the pointer to the readable pipe's handle.
        /// </summary>
        /// <value>The read handle.</value>
        public IntPtr ReadHandle
        {
            get
            {
                return CheckAndGetHandle(_hRead);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Allows the user to dispose of the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor for the <see cref="T:Pipe"/> class.
        /// </summary>
        ~Pipe()
        {
            // Dispose implicitly.
            Dispose(false);
        }

        /// <summary>
        /// Clears the disposable handles of this class.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from <see cref="Dispose()"/>; <c>false</c> when called from the finalizer.</param>
        public void Dispose(bool disposing)
        {
            // The flag is set first, so repeated calls do nothing and handles are never disposed
            // twice.
            if (!disposed)
            {
                disposed = true;

                if (_hRead != null)
                {
                    _hRead.Dispose();
                    _hRead = null;
                }

                if (_hWrite != null)
                {
                    _hWrite.Dispose();
                    _hWrite = null;
                }
            }
        }

        #endregion
    }
}
