/*
 * Event data that pairs an old and a new first element of a reference type; the constructor stores
 * both once and the getters only read them back, so every handler sees the same fixed pair.
 */
using System;

namespace MS
{
    public sealed class KeyedPriorityQueueHeadChangedEventArgs<T> : EventArgs where T : class
    {
        public T NewFirstElement
        {
            get
            {
                return this.newFirstElement;
            }
        }

        public T OldFirstElement
        {
            get
            {
                return this.oldFirstElement;
            }
        }

        public KeyedPriorityQueueHeadChangedEventArgs(T oldFirstElement, T newFirstElement)
        {
            this.oldFirstElement = oldFirstElement;
            this.newFirstElement = newFirstElement;
        }

        private T newFirstElement;

        private T oldFirstElement;
    }
}
