/*
 * Component-model helpers: a description provider that answers type queries as if for T, and a
 * converter between comma-separated text and Permission arrays.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using SolviRia.FinalBuilderServer.Management.Roles;

namespace SolviRia.FinalBuilderServer.Web.Classes
{
    public class PluginTypeDescriptionProvider<T> : TypeDescriptionProvider
    {
        /// <summary>
        /// The provider already registered for T becomes the parent, so the results come from it.
        /// </summary>
        public PluginTypeDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(T)))
        {
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            // The requested objectType is ignored, and reflection and descriptor queries are
            // always answered for T, so any type routed here is described as T.
            return base.GetReflectionType(typeof(T), instance);
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return base.GetTypeDescriptor(typeof(T), instance);
        }

        public static void Register()
        {
            // Registering for typeof(T) places this provider ahead of the parent it captured at
            // construction.
            TypeDescriptor.AddProvider(new PluginTypeDescriptionProvider<T>(), typeof(T));
        }
    }

    public class PermissionArrayConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // For text such as " A, b,," the split yields " A" and " b". Each is trimmed and
                // parsed ignoring case, and a name not in Permission makes Enum.Parse throw.
                string[] perms = stringValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                Permission[] permissions = new Permission[perms.Length];
                for(int i = 0; i < perms.Length; i++)
                {
                    permissions[i] = (Permission)Enum.Parse(typeof(Permission), perms[i].Trim(), true);
                }
                return permissions;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if(destinationType == typeof(string))
            {
                Permission[] permissions = value as Permission[];    
                if(permissions != null)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < permissions.Length; i++)
                    {
                        // The separator goes before every name except the first, so names A and B
                        // give "A, B", which ConvertFrom reads back.
                        sb.AppendFormat("{1}{0}", Enum.GetName(typeof(Permission), permissions[i]), i == 0 ? string.Empty : ", ");
                    }

                    return sb.ToString();
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
