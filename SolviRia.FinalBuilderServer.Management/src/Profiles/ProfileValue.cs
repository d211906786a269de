/*
 * Pairs a ProfileProperty with a string value, written as an XML attribute and as element text.
 * Two values are equal when both property and value match. ProfileValueCollection keys items by
 * property, so it holds at most one value for each property, and adding a second value for the
 * same property throws ArgumentException.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Profiles
{
	[DoNotObfuscateType]
    [Serializable]
    public class ProfileValue : IEquatable<ProfileValue>
	{
		
		private ProfileProperty _Property;
		private string _Value;
		
		internal ProfileValue()
		{
		}
		
		/// <summary>
		/// Starts with an empty-string value rather than null.
		/// </summary>
		public ProfileValue(ProfileProperty property)
			: this(property, string.Empty)
		{
			_Property = property;
		}
		
		public ProfileValue(ProfileProperty property, string value)
		{
			_Property = property;
			_Value = value;
		}
		
		public override bool Equals(object obj)
		{
			return Equals(obj as ProfileValue);
		}
		
		public override int GetHashCode()
		{
			int result = _Property.GetHashCode();
			
			// A null value adds nothing to the hash, so only the property's hash is used.
			if (Value != null) {
				result = result ^ _Value.GetHashCode();
			}
			
			return result;
		}
		
		[XmlAttribute("Property")]
		public ProfileProperty Property
		{
			get
			{
				return _Property;
			}
			set
			{
				_Property = value;
			}
		}
		
		[XmlText()]
		public string Value
		{
			get
			{
				return _Value;
			}
			set
			{
				_Value = value;
			}
		}

        public bool Equals(ProfileValue other)
        {
            if (other == null)
            {
                return false;
            }

            // string.Compare is case-sensitive here, and two null values count as equal.
            return _Property == other.Property && string.Compare(_Value, other.Value) == 0;
        }
	}
    [DoNotObfuscateType]
    [Serializable]
    public class ProfileValueCollection : KeyedCollection<ProfileProperty, ProfileValue> {
		
		/// <summary>
		/// The key is read from Property, so changing Property on an item already in the collection
		/// leaves it under its old key.
		/// </summary>
		protected override ProfileProperty GetKeyForItem(ProfileValue item)
		{
			return item.Property;
		}
    }
}
