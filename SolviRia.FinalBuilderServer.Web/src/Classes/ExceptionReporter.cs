/*
 * Builds a plain-text diagnostic report once, inside the constructor: host details (local time,
 * OS, uptime, processor count, free memory, system-drive space, assembly file version) come first,
 * then the given exception and each inner exception in turn. Every probed value goes through
 * SafeExecute, so a probe that throws prints "Not Available" and the rest of the report is still
 * written. GetReport only returns the text built during construction.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    /// <summary>
    /// Contains method that return information to help in diagnosing an exception.
    /// </summary>
    public class ExceptionReporter
    {
        /// <summary>
        /// Filled completely by the constructor and not changed afterwards, so repeated GetReport
        /// calls return the same text.
        /// </summary>
        private readonly StringBuilder _output;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ExceptionReporter"/> class.
        /// </summary>
        /// <param name="exception">
        /// The exception that will be used for reporting purposes.
        /// </param>
        public ExceptionReporter(Exception exception)
        {
            _output = new StringBuilder();

            WriteGeneralInformation(_output);
            _output.AppendLine();
            // Passing false gives the outermost exception the plain "Exception" heading; a null
            // exception leaves only the general section and a blank line.
            WriteExceptionInformation(_output, exception, false);                   
        }

        private void WriteExceptionInformation(StringBuilder output, Exception exception, bool isInnerException)
        {
            // A null here ends the recursion at the innermost exception of the chain.
            if (exception != null)
            {
                output.AppendLine();
                output.AppendLine(string.Format("{0}Exception",isInnerException ? "Inner " : string.Empty));
                // The underline grows with the heading: "------" plus "---------" is 15
                // characters, the length of "Inner Exception"; "Exception" alone gets 9.
                output.AppendLine(string.Format("{0}---------", isInnerException ? "------" : string.Empty));
                output.AppendLine();
                // Each property is read through SafeExecute, so a getter that throws yields "Not
                // Available" on that line only.
                output.AppendLine(string.Format("Type:\t\t\t{0}", SafeExecute(() => exception.GetType().FullName)));
                output.AppendLine(string.Format("Message:\t\t{0}", SafeExecute(() => exception.Message)));
                output.AppendLine(string.Format("Stack Trace:\t\t{0}", SafeExecute(() => exception.StackTrace)));

                // Recurses once per level of the InnerException chain; every level after the first
                // gets the "Inner" heading.
                WriteExceptionInformation(output, exception.InnerException, true);
            }
        }

        private static void WriteGeneralInformation(StringBuilder output)
        {                      
            output.AppendLine(string.Format("Date & Time:\t\t{0}", SafeExecute(()=>DateTime.Now.ToString())));     
            output.AppendLine(string.Format("Operating System:\t{0}", SafeExecute(() => Environment.OSVersion.ToString())));
            // Environment.TickCount is milliseconds since system start; for example, 90,061,000 ms
            // is shown as 1.01:01:01.
            output.AppendLine(string.Format("System Up-time:\t\t{0}", SafeExecute(() => TimeSpan.FromMilliseconds(Environment.TickCount).ToString())));
            output.AppendLine(string.Format("Processor Count:\t{0}", SafeExecute(() => Environment.ProcessorCount.ToString())));
            // Any failure creating or reading the counter is caught by SafeExecute and reported as
            // "Not Available".
            output.AppendLine(string.Format("Available Memory:\t{0}", SafeExecute(() => new PerformanceCounter("Memory", "Available MBytes", true).NextValue() + " MB")));
            output.AppendLine(string.Format("Disk Usage:\t\t{0}", SafeExecute(() => GetSystemDriveInfo())));
            output.AppendLine(string.Format("Version:\t\t{0}", SafeExecute(() => GetAssemblyVersion())));           
        }

        /// <summary>
        /// Returns the entire report.
        /// </summary>
        /// <returns>
        /// A report of the exception.
        /// </returns>
        public string GetReport()
        {
            return _output.ToString();
        }

        /// <summary>
        /// Catches every exception from the probe, so no part of the report can abort the
        /// constructor.
        /// </summary>
        private static string SafeExecute(ExecutionMethod method)
        {
            try
            {
                return method();
            }
            catch
            {
                return "Not Available";
            }
        }

        private static string GetSystemDriveInfo()
        {
            // Takes the first character of the system directory as the drive name, for example "C"
            // from a path under C:\.
            DriveInfo driveInfo = new DriveInfo(Environment.SystemDirectory.Substring(0, 1));

            // Bytes become gigabytes by three divisions by 1024, giving text such as "50 GB/465.76
            // GB (NTFS)".
            return String.Format("{0} GB/{1} GB ({2})", driveInfo.AvailableFreeSpace / 1024 / 1024f / 1024f, driveInfo.TotalSize / 1024 / 1024f / 1024f, driveInfo.DriveFormat);            
        }

        /// <summary>
        /// Signature of the parameterless string-returning lambdas that SafeExecute runs.
        /// </summary>
        private delegate string ExecutionMethod();

        private static string GetAssemblyVersion()
        {
            // Reads the file version of the assembly that contains this class.
            Assembly assembly = Assembly.GetAssembly(typeof(ExceptionReporter));

            object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (customAttributes.Length>0)
            {
                AssemblyFileVersionAttribute attribute = customAttributes[0] as AssemblyFileVersionAttribute;
                return attribute.Version;
            }

            // When the attribute is missing, the Version line is blank rather than "Not
            // Available".
            return string.Empty;
        }

    }
}
