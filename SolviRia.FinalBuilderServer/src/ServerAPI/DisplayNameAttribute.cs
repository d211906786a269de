/*
 * Gives a type a friendly name through an attribute, and finds that name for any type, falling
 * back to the type's own name.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
	public class DisplayNameAttribute : System.Attribute
	{
		private readonly string name;

		public DisplayNameAttribute(string displayName)
		{
			name = displayName;
		}

		public string Name
		{
			get { return name; }
		}

		#region GetDisplayName Method

		public static string GetDisplayName(Type aType)
		{
			// The false argument ignores inherited attributes, so a subclass without its own
			// attribute gets its type name.
			object[] attributes = aType.GetCustomAttributes(typeof (DisplayNameAttribute), false);
			// Returns on the first attribute found. If none is found, the loop does not run.
			foreach(Attribute attribute in attributes)
				return ((DisplayNameAttribute) attribute).Name;
			return aType.Name;
		}

		#endregion // GetDisplayName Method

	}
}
