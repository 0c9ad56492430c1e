/*
 * A Queue<T> with an upper bound: Enqueue adds the item and then dequeues from the front until
 * Count fits Capacity, so the oldest items are dropped. Setting Capacity trims the same way
 * immediately.
 */
using System.Collections.Generic;

namespace System.Collections.Generic
{
    public class FixedSizeQueue<T> : Queue<T>
    {
        public int Capacity
        {
            get { return _capacity; }
            set
            {
                // Values below 1 clamp to 1, so 0 becomes 1; lowering Capacity from 10 to 3 on a
                // queue of 10 dequeues the 7 oldest items.
                if (value < 1) _capacity = 1;
                else _capacity = value;

                lock (_lock) while (Count > _capacity) Dequeue();
            }
        }
        public bool IsFull
        {
            get { return Count >= _capacity; }
        }
        public bool IsEmpty
        {
            get { return Count <= 0; }
        }

        public FixedSizeQueue(int capacity = 10) : base(capacity)
        {
            Capacity = capacity;
        }

        /// <summary>
        /// This hides Queue&lt;T&gt;.Enqueue rather than overriding it, so the bound applies only
        /// to calls made through a FixedSizeQueue&lt;T&gt; reference.
        /// </summary>
        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            lock (_lock) while (Count > _capacity) Dequeue();
        }

        /// <summary>
        /// Field initializers run before the base constructor, so _lock already exists when the
        /// constructor's Capacity assignment trims.
        /// </summary>
        private readonly object _lock = new object();
        private int _capacity = 10;
    }
}
