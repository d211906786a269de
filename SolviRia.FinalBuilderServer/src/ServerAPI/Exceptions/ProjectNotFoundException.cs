/*
 * Exception for a project name that cannot be found. Its message quotes the name, so 'Build' gives
 * "The project 'Build' could not be found."
 */
using System;
using System.Runtime.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.ServerAPI.Exceptions
{
	[Serializable, DoNotObfuscateType]
	public class ProjectNotFoundException : ApplicationException
	{
		public ProjectNotFoundException(string projectName)
			: base(string.Format("The project '{0}' could not be found.", projectName))
		{
		}

		protected ProjectNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
