/*
 * Gives typed access to the images embedded with the assembly. One ResourceManager, made on first
 * use, looks up each image by name, and each property casts the result to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace FinalBuilderServer.Notification.Properties
{
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must equal the namespace-qualified name of the embedded resources. The
        /// manager is kept in the static field after the first read and reused by every property.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("FinalBuilderServer.Notification.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Each getter asks the manager again on every read. A name that the resources lack gives
        /// null, which the cast passes through as a null Bitmap.
        /// </summary>
        internal static Bitmap Error
        {
            get { return (Bitmap)ResourceManager.GetObject("Error"); }
        }

        internal static Bitmap Failure
        {
            get { return (Bitmap)ResourceManager.GetObject("Failure"); }
        }

        internal static Bitmap FailureQueued
        {
            get { return (Bitmap)ResourceManager.GetObject("FailureQueued"); }
        }

        internal static Bitmap Group
        {
            get { return (Bitmap)ResourceManager.GetObject("Group"); }
        }

        internal static Bitmap NeverRun
        {
            get { return (Bitmap)ResourceManager.GetObject("NeverRun"); }
        }

        internal static Bitmap PreviewAudio
        {
            get { return (Bitmap)ResourceManager.GetObject("PreviewAudio"); }
        }

        internal static Bitmap Queued
        {
            get { return (Bitmap)ResourceManager.GetObject("Queued"); }
        }

        /// <summary>
        /// The resource key is spelled exactly as the property, so renaming one means changing the
        /// other too.
        /// </summary>
        internal static Bitmap Responsiblity
        {
            get { return (Bitmap)ResourceManager.GetObject("Responsiblity"); }
        }

        internal static Bitmap RunProject
        {
            get { return (Bitmap)ResourceManager.GetObject("RunProject"); }
        }

        internal static Bitmap StopProject
        {
            get { return (Bitmap)ResourceManager.GetObject("StopProject"); }
        }

        internal static Bitmap Stopping
        {
            get { return (Bitmap)ResourceManager.GetObject("Stopping"); }
        }

        internal static Bitmap Success
        {
            get { return (Bitmap)ResourceManager.GetObject("Success"); }
        }

        internal static Bitmap SuccessQueued
        {
            get { return (Bitmap)ResourceManager.GetObject("SuccessQueued"); }
        }

        internal static Bitmap Terminating
        {
            get { return (Bitmap)ResourceManager.GetObject("Terminating"); }
        }
    }
}
