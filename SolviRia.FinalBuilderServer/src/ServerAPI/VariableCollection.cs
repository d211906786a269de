/*
 * Holds VariableDef items keyed by their Name, so lookup by name and duplicate rejection come from
 * KeyedCollection. CreateClone builds a copy that shares the same VariableDef objects, while Clone
 * copies each item through its own Clone.
 */
using System;
using System.Collections.ObjectModel;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
    [Serializable]
    public class VariableCollection : KeyedCollection<string, VariableDef>, ICloneable
    {
        public VariableCollection()
        {
        }

        public static VariableCollection CreateClone(VariableCollection cloneSource)
        {
            VariableCollection Result = new VariableCollection();
            foreach (VariableDef i in cloneSource)
            {
                Result.Add(i);
            }
            return Result;
        }

        /// <summary>
        /// Name is the dictionary key, so adding a second item with an equal name throws
        /// ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(VariableDef item)
        {
            return item.Name;
        }

        public VariableDef[] ToArray()
        {
            // Copies the items in index order, which is insertion order unless items were inserted
            // at a given position.
            VariableDef[] Result = new VariableDef[Count];
            for (int i = 0; i < Count; i++)
                Result[i] = this[i];
            return Result;
        }

        #region ICloneable Members

        public object Clone()
        {
            VariableCollection Result = new VariableCollection();
            foreach (VariableDef i in this)
            {
                Result.Add((VariableDef)i.Clone());
            }
            return Result;
        }

        #endregion
    }
}
