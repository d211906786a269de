/*
 * Represents a named role with a description, a default flag, a read-only flag and a list of
 * permissions. Equality and hash code use the name, the description and the permissions taken
 * without regard to order, and leave out both flags. XML reading and writing are hand-written and
 * share a fixed child order: Name, Description, Default, IsReadOnly, Permissions. On read, a
 * leading ID element is tolerated, and permission names that the Permission enum does not define
 * are dropped.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace SolviRia.FinalBuilderServer.Management.Roles
{
    [Serializable]
    public class Role : IEquatable<Role>, IXmlSerializable
    {
        private string _Name;
        private string _Description;
        private List<Permission> _Permissions;
        private bool _Default;
        private bool _IsReadOnly;

        /// <summary>
        /// Parameterless form for the serializer; name and description stay null until ReadXml
        /// fills them.
        /// </summary>
        public Role()
        {
            this._Permissions = new List<Permission>();
        }

        public Role(string name, string description)
            : this(name, description, false, false)
        {
        }

        public Role(string name, string description, bool isDefault, bool isReadOnly)
        {
            this._Name = name;
            this._Description = description;
            this._Default = isDefault;
            this._IsReadOnly = isReadOnly;
            this._Permissions = new List<Permission>();
        }

        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        public string Description
        {
            get { return this._Description; }
            set { this._Description = value; }
        }

        public bool Default
        {
            get { return this._Default; }
            set { this._Default = value; }
        }

        public bool IsReadOnly
        {
            get { return this._IsReadOnly; }
            set { this._IsReadOnly = value; }
        }

        /// <summary>
        /// Gets a collection of the permissions this role contains
        /// </summary>
        public List<Permission> Permissions
        {
            get { return this._Permissions; }
        }

        #region IEquatable<Role> Members
        public bool Equals(Role other)
        {
            if (other == null)
            {
                return false;
            }

            // String.Compare with ignoreCase false makes name and description matches
            // case-sensitive.
            if (String.Compare(this._Name, other.Name, false) != 0)
            {
                return false;
            }

            if (String.Compare(this._Description, other.Description, false) != 0)
            {
                return false;
            }

            // Requires equal counts and then checks that each permission of this role appears in
            // the other, so [A, B] equals [B, A].
            if (this._Permissions.Count != other.Permissions.Count)
            {
                return false;
            }

            foreach (Permission perm in this._Permissions)
            {
                if (!other.Permissions.Contains(perm))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        public override bool Equals(object obj)
        {
            Role target = obj as Role;
            if (target == null)
            {
                return false;
            }

            return this.Equals(target);
        }


        public override int GetHashCode()
        {
            // Combines with XOR so permission order does not affect the hash, which keeps it
            // consistent with Equals.
            int hashcode = this._Name.GetHashCode() ^ this._Description.GetHashCode();

            foreach (Permission perm in this._Permissions)
            {
                hashcode ^= perm.GetHashCode();
            }
            return hashcode;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the role's own start element; the first Read steps inside it.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            this._Permissions = new List<Permission>();

            // Move past the role start tag and ignore the old ID element during deserialization
            reader.Read();
            if (reader.IsStartElement("ID"))
            {
                reader.Skip();
            }

            // Deserialize the name
            reader.ReadStartElement("Name");
            this._Name = reader.ReadString();
            reader.ReadEndElement();

            // Deserialize the description
            reader.ReadStartElement("Description");
            // Text content leaves the reader on a text node. For <Description/>, ReadStartElement
            // has already consumed the whole element, so the reader sits on <Default> and nothing
            // more is read. For <Description></Description> it sits on the end tag, which the
            // inner branch consumes.
            if (reader.HasValue)
            {
                this._Description = reader.ReadString();
                reader.ReadEndElement();
            }
            else
            {
                this._Description = String.Empty;
                if (!reader.IsStartElement())
                {
                    // If we're not at EOF, and we don't have another element
                    // after the <Description/> element, then skip the end element
                    reader.ReadEndElement();
                }
            }

            // Deserialize default status
            reader.ReadStartElement("Default");
            // Convert.ToBoolean accepts "true" or "false" in any case, matching what
            // WriteValue(bool) writes; any other text throws FormatException.
            this._Default = Convert.ToBoolean(reader.ReadString());
            reader.ReadEndElement();

            // Deserialize read-only status
            reader.ReadStartElement("IsReadOnly");
            this._IsReadOnly = Convert.ToBoolean(reader.ReadString());
            reader.ReadEndElement();

            // Get the permissions as a string
            bool notEmpty = !reader.IsEmptyElement;
            reader.ReadStartElement("Permissions");
            if (notEmpty)
            {
                do
                {
                    string permission = reader.ReadString();
                    // Enum.IsDefined with a string is a case-sensitive name match, so an
                    // unrecognised name is skipped and the role loads without it.
                    if (Enum.IsDefined(typeof(Permission), permission))
                    {
                        // Cast to a permission
                        Permission perm = (Permission)Enum.Parse(typeof(Permission), permission);

                        // Add the permission to the colleciton
                        this._Permissions.Add(perm);
                    }
                }
                while (reader.ReadToNextSibling("Permission"));
                reader.ReadEndElement();
            }
            // Consumes the role's own end tag, so the reader is left past this role for the next
            // item.
            reader.ReadEndElement();
        }

        /// <summary>
        /// The serializer writes the surrounding role element itself, so only the child elements
        /// are written here, in the order ReadXml reads them; no ID element is written.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Save the name
            writer.WriteStartElement("Name");
            writer.WriteValue(this._Name);
            writer.WriteEndElement();

            // Save the description
            writer.WriteStartElement("Description");
            writer.WriteValue(this._Description);
            writer.WriteEndElement();

            // Save the default status
            writer.WriteStartElement("Default");
            writer.WriteValue(this._Default);
            writer.WriteEndElement();

            // Write the read-only
            writer.WriteStartElement("IsReadOnly");
            writer.WriteValue(this._IsReadOnly);
            writer.WriteEndElement();

            // Write out the permissions
            writer.WriteStartElement("Permissions");
            foreach (Permission perm in this._Permissions)
            {
                writer.WriteStartElement("Permission");
                writer.WriteValue(Enum.GetName(typeof(Permission), perm));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
