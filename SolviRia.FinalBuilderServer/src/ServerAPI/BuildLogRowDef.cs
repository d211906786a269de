/*
 * One row of a build log (text, timing, result, type, tag and status), read and written as XML by
 * hand through IXmlSerializable. Message rows can also mark group boundaries: text of the form
 * @STARTGROUP@digit@name opens a group and @ENDGROUP closes one, and IsStartGroupMessage and
 * IsEndGroupMessage recognise these. ReadXml expects the child elements in exactly the order
 * WriteXml emits them. The result is stored under the element name TheResult, and enums are
 * written as integers.
 */
#region Using Directives

using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

#endregion

namespace SolviRia.FinalBuilderServer.ServerAPI
{
	[Serializable]
	public class BuildLogRowDef : IXmlSerializable
	{
		private const string StartGroupMessage = "STARTGROUP";
		private const string EndGroupMessage = "ENDGROUP";

		/// <summary>
		/// Singleline lets Name run across line breaks. GroupType is a single digit only, so a
		/// group type above 9 cannot be expressed in this text.
		/// </summary>
		private static readonly Regex _startGroupMessageExpression = new Regex("^@(?<Type>" + StartGroupMessage + ")@(?<GroupType>\\d)@(?<Name>.*)$", RegexOptions.Singleline | RegexOptions.Compiled);
		private static readonly Regex _endGroupMessageExpression = new Regex("^@" + EndGroupMessage + "$", RegexOptions.Singleline | RegexOptions.Compiled);

		#region public BuildLogRowDef()

		public BuildLogRowDef()
		{
		}

		#endregion // public BuildLogRowDef()

		#region public BuildLogRowDef(string logId, string text, bool hasKids, BuildLogRowType type, bool result, DateTime startTime, DateTime endTime, BuildLogRowTagType tagType)

		public BuildLogRowDef(string logId, string text, bool hasKids, BuildLogRowType type, bool result, DateTime startTime, DateTime endTime, BuildLogRowTagType tagType)
		{
			LogID = logId;
			Text = text;
			HasKids = hasKids;
			RowType = type;
			Result = result;
			StartTime = startTime;
			EndTime = endTime;
			TagType = tagType;
		}

		#endregion // public BuildLogRowDef(string logId, string text, bool hasKids, BuildLogRowType type, bool result, DateTime startTime, DateTime endTime, BuildLogRowTagType tagType)

		#region public string LogID

		private string _logId;
		/// <summary>
		/// Gets and sets the LogID.
		/// </summary>
		public string LogID
		{
			get { return _logId; }
			set { _logId = value; }
		}

		#endregion // public string LogID

		#region public string Text

		private string _text;
		/// <summary>
		/// Gets and sets the Text.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		#endregion // public string Text

		#region public bool HasKids

		private bool _hasKids;
		/// <summary>
		/// Gets and sets the HasKids.
		/// </summary>
		public bool HasKids
		{
			get { return _hasKids; }
			set { _hasKids = value; }
		}

		#endregion // public bool HasKids

		#region public BuildLogRowType RowType

		private BuildLogRowType _type;
		/// <summary>
		/// Gets and sets the RowType.
		/// </summary>
		public BuildLogRowType RowType
		{
			get { return _type; }
			set { _type = value; }
		}

		#endregion // public BuildLogRowType RowType

		#region public bool Result

		private bool _result;
		/// <summary>
		/// Gets and sets the Result.
		/// </summary>
		public bool Result
		{
			get { return _result; }
			set { _result = value; }
		}

		#endregion // public bool Result

		#region public DateTime StartTime

		private DateTime _startTime;
		/// <summary>
		/// Gets and sets the StartTime.
		/// </summary>
		public DateTime StartTime
		{
			get { return _startTime; }
			set { _startTime = value; }
		}

		#endregion // public DateTime StartTime

		#region public DateTime EndTime

		private DateTime _endTime;
		/// <summary>
		/// Gets and sets the EndTime.
		/// </summary>
		public DateTime EndTime
		{
			get { return _endTime; }
			set { _endTime = value; }
		}

		#endregion // public DateTime EndTime

		#region public BuildLogRowTagType TagType

		private BuildLogRowTagType _tagType;
		/// <summary>
		/// Gets and sets the TagType.
		/// </summary>
		public BuildLogRowTagType TagType
		{
			get { return _tagType; }
			set { _tagType = value; }
		}

		#endregion // public BuildLogRowTagType TagType

		#region public BuildLogRowStatus Status

		/// <summary>
		/// The full constructor does not set Status, so a row built that way keeps the enum's
		/// default until it is assigned or read from XML.
		/// </summary>
		private BuildLogRowStatus _status;
		/// <summary>
		/// Gets and sets the Status.
		/// </summary>
		public BuildLogRowStatus Status
		{
			get { return _status; }
			set { _status = value; }
		}

		#endregion // public BuildLogRowStatus Status

		#region public override string ToString()

		public override string ToString()
		{
			return Text;
		}

		#endregion // public override string ToString()

		#region public bool IsStartGroupMessage(out string name, out BuildLogRowGroupType messageType)

		public bool IsStartGroupMessage(out string name, out BuildLogRowGroupType messageType)
		{
			name = String.Empty;
			messageType = BuildLogRowGroupType.Messages;

			if (RowType == BuildLogRowType.Message)
			{
				Match match = _startGroupMessageExpression.Match(Text);

				if (match.Success)
				{
					name = match.Groups["Name"].Value;
					messageType = (BuildLogRowGroupType)Enum.Parse(typeof(BuildLogRowGroupType), match.Groups["GroupType"].Value);
					return true;
				}
			}

			return false;
		}

		#endregion // public bool IsStartGroupMessage(out string name, out BuildLogRowGroupType messageType)

		#region public bool IsEndGroupMessage()

		public bool IsEndGroupMessage()
		{
			// Non-message rows are rejected before the regex runs, so their text is never
			// inspected.
			return (RowType == BuildLogRowType.Message) && _endGroupMessageExpression.IsMatch(Text);
		}

		#endregion // public bool IsEndGroupMessage()

		#region public bool HasCompleted

		/// <summary>
		/// DateTime.FromOADate(0) is the OLE Automation base date. An EndTime at or before it,
		/// including the default DateTime.MinValue, means the row has not finished.
		/// </summary>
		public bool HasCompleted
		{
			get { return (EndTime > DateTime.FromOADate(0)); }
		}

		#endregion

		#region GetSchema()

		/// <summary>
		/// No schema is supplied; reading and writing rely only on ReadXml and WriteXml.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		#endregion // GetSchema()

		#region ReadXml(XmlReader reader)

		public void ReadXml(XmlReader reader)

		{

			// Steps past the wrapping start element so the reader sits on the first child, LogID.
			reader.Read();

			// Each pass reads the nine fields in a fixed order, and ReadStartElement throws if an
			// element name differs. Any further full set before the closing tag overwrites the
			// earlier values.
			while (reader.NodeType != XmlNodeType.EndElement)

			{

				reader.ReadStartElement("LogID");

				this.LogID = reader.ReadContentAsString();

				reader.ReadEndElement();



				reader.ReadStartElement("Text");

				// Text is expected as Base64 of UTF-8 bytes and is decoded back to a string here.
				// Invalid Base64 makes Convert.FromBase64String throw.
				this.Text = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(reader.ReadContentAsString()));

				reader.ReadEndElement();



				reader.ReadStartElement("HasKids");

				this.HasKids = reader.ReadContentAsBoolean();

				reader.ReadEndElement();



				reader.ReadStartElement("TheResult");

				this.Result = reader.ReadContentAsBoolean();

				reader.ReadEndElement();



				reader.ReadStartElement("RowType");

				// Enums arrive as their integer values and are cast without checking that the
				// number is a defined member.
				this.RowType = (BuildLogRowType)reader.ReadContentAsInt();

				reader.ReadEndElement();



				reader.ReadStartElement("TagType");

				this.TagType = (BuildLogRowTagType)reader.ReadContentAsInt();

				reader.ReadEndElement();



				reader.ReadStartElement("Status");

				this.Status = (BuildLogRowStatus)reader.ReadContentAsInt();

				reader.ReadEndElement();



				reader.ReadStartElement("StartTime");

				this.StartTime = reader.ReadContentAsDateTime();

				reader.ReadEndElement();



				reader.ReadStartElement("EndTime");

				this.EndTime = reader.ReadContentAsDateTime();

				reader.ReadEndElement();
			}

			// Consumes the wrapping end element so the caller's reader continues after this row.
			reader.ReadEndElement();
		}
	

		#endregion // ReadXml(XmlReader reader)

		#region WriteXml(XmlWriter writer)

		/// <summary>
		/// Writes only the child elements. The caller opens and closes the wrapping element around
		/// them, which matches the Read and ReadEndElement that ReadXml performs around its loop.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{

			writer.WriteStartElement("LogID");
			writer.WriteValue(this.LogID);
			writer.WriteEndElement();




			writer.WriteStartElement("Text");
			writer.WriteValue(this.Text);
			writer.WriteEndElement();




			writer.WriteStartElement("HasKids");
			writer.WriteValue(this.HasKids);
			writer.WriteEndElement();




			writer.WriteStartElement("TheResult");
			writer.WriteValue(this.Result);
			writer.WriteEndElement();




			// Enums are written as integers, the form ReadXml casts back.
			writer.WriteStartElement("RowType");
			writer.WriteValue((int)this.RowType);
			writer.WriteEndElement();
			
			
			

			writer.WriteStartElement("TagType");
			writer.WriteValue((int)this.TagType);
			writer.WriteEndElement();

			



			writer.WriteStartElement("Status");
			writer.WriteValue((int)this.Status);
			writer.WriteEndElement();

			



			writer.WriteStartElement("StartTime");
			writer.WriteValue(this.StartTime);
			writer.WriteEndElement();

			



			writer.WriteStartElement("EndTime");
			writer.WriteValue(this.EndTime);
			writer.WriteEndElement();

			
		}
	

		#endregion // WriteXml(XmlWriter writer)
	}
}
