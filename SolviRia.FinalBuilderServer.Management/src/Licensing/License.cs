/*
 * Represents one signed license: its fields, how it is written to and read from XML, and the exact
 * byte string its signature covers. WriteXml and ReadXml walk the same sequence of child elements,
 * so the two must change together; the optional subscription expiry and the SKU block for IDE
 * licenses appear on both sides under matching conditions. GetSignatureData turns the signed
 * fields into colon-separated text, which a validator checks against Signature using an RSA public
 * key. Ordering uses only the license id, while equality compares most of the identifying fields.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;
using SmartAssembly.Attributes;

namespace SolviRia.FinalBuilderServer.Management.Licensing
{
	[DoNotObfuscate]
	[Serializable]
	public class License : IComparable, IComparable<License>, IEquatable<License>, ICloneable, IXmlSerializable
	{
		
		private LicenseIdentifier _LicenseId;
		private int _Quantity;
		private DateTime? _ExpirationDate;
		private DateTime? _SubscriptionExpiryDate;
		private LicenseType _Type;
		private string _VersionId;
		private string _LicenseeName;
		private string _LicenseeDescription;
		/// <summary>
		/// Raw signature bytes. They are decoded from base64 in ReadXml and encoded again in
		/// WriteXml, and they stay null until read or set internally; a null signature fails
		/// validation.
		/// </summary>
		private byte[] _signature = null;

		/// <summary>
		/// SKU and Edition are only written, read and signed when the license type is IDE.
		/// </summary>
		public string SKU { get; set; }
		
		
		public string Product { get; set; }
		
		public string Edition { get; set; }
		

		
		/// <summary>
		/// Licensee name and description start as empty strings. SKU, Edition, subscription expiry
		/// and signature stay unset until assigned.
		/// </summary>
		public License(LicenseIdentifier licenseId, LicenseType type, string product, string versionId, int quantity, DateTime? expirationDate)
		{
			_LicenseId = licenseId;
			_Type = type;
			this.Product = product;
			_Quantity = quantity;
			_ExpirationDate = expirationDate;
			_VersionId = versionId;
			_LicenseeName = string.Empty;
			_LicenseeDescription = string.Empty;
		}

        /// <summary>
        /// Chains to the full constructor with a null expiration date, so the license never
        /// expires.
        /// </summary>
        public License(LicenseIdentifier licenseId, LicenseType type, string product, string versionId, int quantity) : this(licenseId, type, product, versionId, quantity, null)
        {
        }

        /// <summary>
        /// Leaves every field at its default, so ReadXml or the setters must fill them in.
        /// </summary>
        internal License()
		{
		}
		

		
		public int Quantity
		{
			get
			{
				return _Quantity;
			}
			set
			{
				_Quantity = value;
			}
		}

		public DateTime? ExpirationDate
		{
			get
			{
				return _ExpirationDate;
			}
			set
			{
				_ExpirationDate = value;
			}
		}


        public DateTime? SubscriptionExpirationDate
        {
            get
            {
                return _SubscriptionExpiryDate;
            }
            set
            {
                _SubscriptionExpiryDate = value;
            }
        }

        public  bool Expires
		{
			get
			{
				// Reports only whether a date is set; IsExpired decides whether that date has
				// passed.
				return ExpirationDate.HasValue;
			}
		}
		

		
		public LicenseIdentifier LicenseId
		{
			get
			{
				return _LicenseId;
			}
			set
			{
				_LicenseId = value;
			}
		}
		
		public LicenseType Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
			}
		}
		
		public string VersionId
		{
			get
			{
				return _VersionId;
			}
			set
			{
				_VersionId = value;
			}
		}
		
		public string LicenseeName
		{
			get
			{
				return _LicenseeName;
			}
			set
			{
				_LicenseeName = value;
			}
		}
		
		public string LicenseeDescription
		{
			get
			{
				return _LicenseeDescription;
			}
			set
			{
				// Null is stored as an empty string, so this setter never leaves the description
				// null.
				_LicenseeDescription = value ?? string.Empty;
			}
		}
		
		public byte[] Signature
		{
			get
			{
				return _signature;
			}
			// The internal setter means only code in this assembly can attach a signature.
			internal set
			{
				_signature = value;
			}
		}
		

		
		/// <summary>
		/// The comparison is strict. A date parsed from XML has a midnight time, so with an expiry
		/// day D, a comparison at 00:00 on D is not expired, but any later moment on D is.
		/// </summary>
		public bool IsExpired(DateTime comparisonDate)
		{
			if (_ExpirationDate == null) {
				return false;
			}
			return (_ExpirationDate < comparisonDate);
		}
		
		public bool CompareVersionId(string versionId)
		{
			// string.Equals on two strings is ordinal and case-sensitive, and it treats two nulls
			// as equal.
			return string.Equals(_VersionId, versionId);
		}

        /// <summary>
        /// Returns the exact bytes the signature was made over, so the field order, the colon
        /// separators and the ddMMyyyy date text must not change, or every existing signature stops
        /// verifying.
        /// </summary>
        internal byte[] GetSignatureData()
        {
	        string data;
	        // With a subscription date the text has eight fields; without one it keeps the
	        // seven-field form. An unset expiry still leaves its slot, e.g. quantity 5, type User
	        // and no expiry end in ":5:<version>:User:".
	        if (SubscriptionExpirationDate.HasValue)
	        {
		        data = string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}",
		                                     _LicenseId,
		                                     _LicenseeName,
		                                     _LicenseeDescription,
		                                     _Quantity,
		                                     _VersionId,
		                                     _Type,
		                                     _ExpirationDate.HasValue ? _ExpirationDate.Value.ToString("ddMMyyyy") : string.Empty,
		                                     _SubscriptionExpiryDate.HasValue ? _SubscriptionExpiryDate.Value.ToString("ddMMyyyy") : string.Empty);
	        }
	        else
	        {
		        data = string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}",
		                                     _LicenseId,
		                                     _LicenseeName,
		                                     _LicenseeDescription,
		                                     _Quantity,
		                                     _VersionId,
		                                     _Type,
		                                    _ExpirationDate.HasValue ? _ExpirationDate.Value.ToString("ddMMyyyy") : string.Empty);
	        }

	        // IDE licenses add two more fields, SKU and Edition; a null value for either formats
	        // as an empty string.
	        if (Type == LicenseType.IDE)
	        {
                data += string.Format(":{0}:{1}", SKU, Edition);
	        }
	        
			return Encoding.UTF8.GetBytes(data);
		}
		
		// IComparable Members
		public int CompareTo(object obj)
		{
			// Null sorts before any license, matching CompareTo(License).
			if (obj == null) {
				return 1;
			}
			
			License license = obj as License;
			
			if (license == null) {
				throw new ArgumentException("The object to compare against must be a license");
			}
			
			
			// Non-license objects have already thrown above, so only real licenses reach the typed
			// comparison.
			return CompareTo(license);
		}

		// IComparable<T> Members
		public int CompareTo(License other)
		{
			if (other == null) {
				return 1;
			}
			
			// Only the id is compared, so two licenses with the same id compare as 0 even when
			// their other fields differ.
			return _LicenseId.CompareTo(other.LicenseId);
		}
		
		// Comparison Operators
		public static bool operator <(License leftAssociaton, License rightAssociation)
		{
			// True whenever the left side is null; otherwise it defers to CompareTo.
			return (leftAssociaton == null || leftAssociaton.CompareTo(rightAssociation) < 0);
		}
		
		public static bool operator >(License leftAssocation, License rightAssociation)
		{
			// Mirror of the < operator: true whenever the right side is null.
			return (rightAssociation == null || rightAssociation.CompareTo(leftAssocation) < 0);
		}
		
		// IEquatable<T> Members
		public bool Equals(License other)
		{
			// The comparison covers id, quantity, expiry, type, version, licensee name and
			// description; signature, SKU, Edition, product and subscription expiry play no part.
			if (other == null) {
				return false;
			}
			
			if (_LicenseId != other.LicenseId) {
				return false;
			}
			
			if (_Quantity != other.Quantity) {
				return false;
			}
			
			if (_ExpirationDate != other.ExpirationDate) {
				return false;
			}
			
			if (_Type != other.Type) {
				return false;
			}
			
			if (string.Compare(_VersionId, other.VersionId) != 0) {
				return false;
			}
			
			if (string.Compare(_LicenseeName, other.LicenseeName) != 0) {
				return false;
			}
			
			if (string.Compare(_LicenseeDescription, other.LicenseeDescription) != 0) {
				return false;
			}
			
			return true;
		}
		
		// ICloneable Members
		public object Clone()
		{
			// The copy carries the constructor fields plus the licensee text; SKU, Edition,
			// subscription expiry and signature are left unset on it.
			return new License(_LicenseId, _Type, this.Product, _VersionId, _Quantity, _ExpirationDate) {
				LicenseeName = _LicenseeName, LicenseeDescription = _LicenseeDescription
			};
		}
		
		// IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			// Returns null, as IXmlSerializable implementations normally do.
			return null;
		}
		
		/// <summary>
		/// Expects the reader on the License start element, and leaves it after the matching end
		/// element.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Read the product
			var isWorkerLicense = !reader.HasAttributes;
			// A License element without attributes uses a layout in which Product is fixed and
			// VersionId comes from a VersionId child element after Type; otherwise both come from
			// attributes.
			if (isWorkerLicense)
			{
				// The first Worker license did not have a product field
				this.Product = "FinalBuilder Server";
			}
			else
			{
				this.Product = reader["Product"];
				VersionId = reader["Version"];
			}
			
			// Attributes have to be read before this call, because it moves the reader inside the
			// element.
			reader.ReadStartElement(); // License
			
			// Read in the quantity
			reader.ReadStartElement("Quantity");
			// Throws if the content is not an integer.
			_Quantity = reader.ReadContentAsInt();
			reader.ReadEndElement();
			
			// Read in the expiry date
			reader.ReadStartElement("ExpirationDate");
			// An element with no text is handled in both forms. For a self-closing tag,
			// ReadStartElement has already consumed it; for an empty start/end pair, the reader
			// sits on the end tag, which is then read.
			if (reader.HasValue) {
				var strDate = reader.ReadContentAsString();
				// The time part comes out as midnight. Text not in exact day-month-year form
				// throws FormatException.
				_ExpirationDate = DateTime.ParseExact(strDate, "ddMMyyyy", CultureInfo.InvariantCulture.DateTimeFormat);
				reader.ReadEndElement();
			}
			else {
				_ExpirationDate = null;
				// If we don't have a value, the element will be self closing
				if (reader.NodeType == XmlNodeType.EndElement) {
					reader.ReadEndElement();
				}
			}

			// The element is optional, so it is only read when the next element has this name;
			// otherwise the reader moves straight to LicenseId.
			if (string.Equals(reader.Name, "SubscriptionExpirationDate", StringComparison.InvariantCulture))
			{
				reader.ReadStartElement("SubscriptionExpirationDate");
				if (reader.HasValue) {
					var strDate = reader.ReadContentAsString();
					_SubscriptionExpiryDate = DateTime.ParseExact(strDate, "ddMMyyyy", CultureInfo.InvariantCulture.DateTimeFormat);
					reader.ReadEndElement();
				}
				else {
					_SubscriptionExpiryDate = null;
					// If we don't have a value, the element will be self closing
					if (reader.NodeType == XmlNodeType.EndElement) {
						reader.ReadEndElement();
					}
				}
			}
			
			// Read in the license id
			reader.ReadStartElement("LicenseId");
			_LicenseId = new LicenseIdentifier(reader.ReadContentAsString());
			reader.ReadEndElement();
			
			// Read in the license type
			reader.ReadStartElement("Type");
			// Enum.Parse is case-sensitive here and throws on an unknown name.
			_Type = (LicenseType)Enum.Parse(typeof(LicenseType), reader.ReadContentAsString());
			reader.ReadEndElement();

			if (isWorkerLicense)
			{
				// Read in the version
				reader.ReadStartElement("VersionId");
				VersionId = reader.ReadContentAsString();
				reader.ReadEndElement();					
			}
			else if (_Type == LicenseType.IDE)
			{
				// The Edition attribute belongs to the SKU element, so it has to be read while the
				// reader is still on that start tag.
				this.Edition = reader["Edition"];
				// Read in the SKU
				reader.ReadStartElement("SKU");
				this.SKU = reader.ReadContentAsString();
				reader.ReadEndElement();
			}
			// Read in the license name
			reader.ReadStartElement("LicenseeName");
			_LicenseeName = reader.ReadContentAsString();
			reader.ReadEndElement();
			
			// Read in the license description
			reader.ReadStartElement("LicenseeDescription");
			if (reader.HasValue) {
				_LicenseeDescription = reader.ReadContentAsString();
				reader.ReadEndElement();
			}
			else {
				_LicenseeDescription = string.Empty;
				// If we don't have a value, the element will be self closing
				if (reader.NodeType == XmlNodeType.EndElement) {
					reader.ReadEndElement();
				}
			}
			
			// Read in the license signature
			reader.ReadStartElement("Signature");
			// Throws FormatException if the text is not valid base64.
			_signature = Convert.FromBase64String(reader.ReadContentAsString());
			reader.ReadEndElement();
			
			// Closes the License element opened above.
			reader.ReadEndElement(); // License
		}
		
		/// <summary>
		/// The caller has already opened the License element, so attributes must be written first,
		/// before any child content.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Product", Product);
			writer.WriteAttributeString("Version", VersionId);
			
			writer.WriteComment("Changing the contents of this license will cause it to be invalid.");
			
			// Write the quantity
			writer.WriteStartElement("Quantity");
			writer.WriteValue(_Quantity);
			writer.WriteEndElement();
			
			// Write the expiry date
			writer.WriteStartElement("ExpirationDate");
			// The invariant culture is used here, so the text matches the format ReadXml parses.
			writer.WriteValue(_ExpirationDate.HasValue ? _ExpirationDate.Value.ToString("ddMMyyyy", CultureInfo.InvariantCulture.DateTimeFormat) : string.Empty);
			writer.WriteEndElement();

			// The element is left out entirely when there is no subscription date, and ReadXml
			// then skips it by name.
			if (SubscriptionExpirationDate.HasValue)
            {
				writer.WriteStartElement("SubscriptionExpirationDate");
				writer.WriteValue(_SubscriptionExpiryDate.HasValue ? _SubscriptionExpiryDate.Value.ToString("ddMMyyyy", CultureInfo.InvariantCulture.DateTimeFormat) : string.Empty);
				writer.WriteEndElement();
			}

			// Write the license id
			writer.WriteStartElement("LicenseId");
			writer.WriteValue(_LicenseId.ToString());
			writer.WriteEndElement();
			
			// Write the License type
			writer.WriteStartElement("Type");
			writer.WriteValue(Enum.GetName(typeof(LicenseType), _Type));
			writer.WriteEndElement();
			
			if (Type == LicenseType.IDE)
			{
				// Write the SKU
				writer.WriteStartElement("SKU");
				// Edition goes on SKU as an attribute, which ReadXml reads before entering the
				// element.
				writer.WriteAttributeString("Edition", this.Edition);
				writer.WriteValue(this.SKU);
				writer.WriteEndElement();
			}
			
			// Write the license name
			writer.WriteStartElement("LicenseeName");
			writer.WriteValue(this.LicenseeName);
			writer.WriteEndElement();
			
			// Write the license description
			writer.WriteStartElement("LicenseeDescription");
			writer.WriteValue(this.LicenseeDescription);
			writer.WriteEndElement();
			
			// Write the license signature
			writer.WriteStartElement("Signature");
			writer.WriteValue(Convert.ToBase64String(_signature));
			writer.WriteEndElement();
		}
		
		public static bool operator ==(License leftLicense, License rightLicense)
		{
			// ReferenceEquals is used here because == would call back into this operator.
			if (object.ReferenceEquals(leftLicense, null)) {
				return object.ReferenceEquals(rightLicense, null);
			}
			
			// Calls Equals(License), which returns false when the right side is null.
			return leftLicense.Equals(rightLicense);
		}
		
		public static bool operator !=(License leftLicense, License rightLicense)
		{
			return !(leftLicense == rightLicense);
		}
		
		public override bool Equals(object obj)
		{
			License license = obj as License;
			
			if (license == null) {
				return false;
			}
			
			return Equals(license);
		}
		
		/// <summary>
		/// Every field hashed here is also compared by Equals, so equal licenses get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = _LicenseId.GetHashCode();
			hash = hash ^ _Quantity.GetHashCode();
			hash = hash ^ _ExpirationDate.GetHashCode();
			hash = hash ^ _Type.GetHashCode();
			hash = hash ^ _VersionId.GetHashCode();
			return hash;
		}
		
		public override string ToString()
		{
			return LicenseId.ToString();
		}
	}
}
