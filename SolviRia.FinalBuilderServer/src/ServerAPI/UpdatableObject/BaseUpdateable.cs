using System;
using System.Reflection;

namespace SolviRia.FinalBuilderServer.ServerAPI.UpdatableObject
{
    /// <summary>
    /// An object whose settings can be replaced by those of an edited copy of the same type.
    /// </summary>
    [Serializable]
    public abstract class BaseUpdateable
    {
        public event EventHandler<UpdatedEventArgs> OnUpdated;

        /// <summary>
        /// Copies every instance field declared below BaseUpdateable from updateSource, except
        /// [DoNotUpdate], [NonSerialized], readonly and event fields, then raises OnUpdated.
        /// </summary>
        public virtual void Update(BaseUpdateable updateSource)
        {
            if (updateSource == null || updateSource.GetType() != GetType())
            {
                throw new UpdateException(string.Format("A {0} can only be updated from another {0}.", GetType().Name));
            }

            for (Type type = GetType(); type != typeof(BaseUpdateable); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType)
                        || field.IsDefined(typeof(DoNotUpdateAttribute), false))
                    {
                        continue;
                    }
                    field.SetValue(this, field.GetValue(updateSource));
                }
            }

            if (OnUpdated != null)
            {
                OnUpdated(this, new UpdatedEventArgs(updateSource));
            }
        }
    }
}
