/*
 * Marks classes with a frame type, display name and weight, and gathers those marks from an
 * assembly into an array ordered by weight and then by name. FindOptionFrames reflects over every
 * type in the assembly, and CompareTo drives the sort.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FinalBuilderServer.Notification.Forms.Options
{
    [AttributeUsage(AttributeTargets.Class)]
    class OptionFrameAttribute : Attribute,IComparable<OptionFrameAttribute>
    {
        internal Type Control { get; set; }
        internal string Name { get; set; }
        public string ImageName { get; set; }
        internal int Weight { get; set; }

        internal OptionFrameAttribute(Type control, string name, int weight)
        {
            Control = control;
            Name = name;
            Weight = weight;
        }

        #region IComparable<OptionFrameAttribute> Members

        /// <summary>
        /// Lower Weight sorts first, equal weights fall back to a culture-aware String.Compare of
        /// Name, and a null other sorts before this one; for example (10,'General'), (5,'Servers'),
        /// (10,'Advanced') sort to Servers, Advanced, General.
        /// </summary>
        public int CompareTo(OptionFrameAttribute other)
        {
            if(other == null) {return 1;}
            if(Weight == other.Weight)
            {
                return String.Compare(Name,other.Name);
            }
            else
            {
                return Weight.CompareTo(other.Weight);
            }
        }

        #endregion

        internal static OptionFrameAttribute[] FindOptionFrames(Assembly searchAssembly)
        {
            List<OptionFrameAttribute> ret = new List<OptionFrameAttribute>();
            foreach (Type t in searchAssembly.GetTypes())
            {
                // Both lookups include inherited attributes, so a class deriving from a marked
                // class also contributes an entry.
                if(Attribute.IsDefined(t,typeof(OptionFrameAttribute)))
                {
                    OptionFrameAttribute off = Attribute.GetCustomAttribute(t,typeof(OptionFrameAttribute)) as OptionFrameAttribute;
                    if(off != null)
                    {
                        ret.Add(off);
                    }// is an OptionFrameAttribute
                }//is in the assembly
            }
            ret.Sort();
            return ret.ToArray();
        }
    }
}
