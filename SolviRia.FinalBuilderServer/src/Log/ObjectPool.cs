/*
 * Keeps idle pooled objects in a queue for reuse and locks on the pool itself around every queue
 * access. GetNext takes a queued object or creates one with Activator, then calls Initialise
 * outside the lock. Return calls Reset first, then queues the object if fewer than the maximum are
 * idle and disposes it otherwise. Only idle objects are tracked, so the maximum caps the queue,
 * not how many objects are out at once.
 */
using System;
using System.Collections.Generic;
using SolviRia.FinalBuilderServer.Logging;

namespace SolviRia.FinalBuilderServer.Log
{
    sealed class ObjectPool<T> : IDisposable where T : IPooledObject
    {
        private Queue<T> _availableItems;
        private readonly int _maxItems;

        public ObjectPool(int maxItems)
        {
            _availableItems = new Queue<T>();
            _maxItems = maxItems;
        }

        public T GetNext(params object[] values)
        {
            T item;
            lock (this)
            {
                if (_availableItems.Count > 0)
                {
                    item = _availableItems.Dequeue();
                    Logging.Log.Write.Debug("Log", string.Format("Object taken from Pool. {0} left in the pool.", _availableItems.Count));
                }
                else
                {
                    // Requires a public parameterless constructor; an exception thrown by that
                    // constructor arrives wrapped in TargetInvocationException.
                    item = Activator.CreateInstance<T>();
                }
            }
            // Initialise runs outside the lock, so one caller's setup does not hold up others
            // taking or returning items.
            item.Initialise(values);

            return item;
        }

        public void Return(T item)
        {
            // Reset runs before the capacity check, so even an object that is about to be disposed
            // is reset first.
            item.Reset();

            lock (this)
            {
                if (_availableItems.Count < _maxItems)
                {
                    _availableItems.Enqueue(item);
                    Logging.Log.Write.Debug("Log", string.Format("Return item to pool. {0} items now left in the pool", _availableItems.Count));
                }
                else
                {
                    Logging.Log.Write.Debug("Log", "Pool full, destroyed object");
                    if (item is IDisposable)
                    {
                        ((IDisposable)item).Dispose();
                    }
                }
            }
        }

        #region IDisposable

        public void Dispose()
        {
            if (_availableItems != null)
            {
                lock (this)
                {
                    // Dequeues and disposes every idle item, checking only the first one for
                    // IDisposable. Objects still checked out are not disposed, and the queue is
                    // then set to null.
                    if (_availableItems.Count > 0)
                    {
                        var item = _availableItems.Dequeue();
                        if (item is IDisposable)
                        {
                            while (item != null)
                            {
                                ((IDisposable)item).Dispose();
                                if (_availableItems.Count == 0)
                                {
                                    break;
                                }
                                item = _availableItems.Dequeue();
                            }
                        }
                    }
                }
                _availableItems = null;
            }
        }

        #endregion
    }
}
