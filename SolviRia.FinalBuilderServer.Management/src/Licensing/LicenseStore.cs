/*
 * Holds a single pool of User-type licenses, which XML serialization writes as a Users array.
 */
using System;
using System.Xml.Serialization;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
	[Serializable]
	public class LicenseStore
	{
		
		private LicensePool _Users;
		
		public LicenseStore()
		{
			_Users = new LicensePool(LicenseType.User);
		}
		
		[XmlArray("Users")]
		public LicensePool Users
		{
			get
			{
				return _Users;
			}
		}
	}
}
