/*
 * A fixed-capacity ring buffer over one array that works as a deque, stack or queue and overwrites
 * the element at the opposite end once full. _start is the slot of logical index 0 and _end is the
 * slot after the last element; both wrap through MoveIndex, and ConvertIndex maps a logical index
 * to a slot relative to _start. When Count equals Capacity the two marks coincide, so an insertion
 * at either end drags the other mark with it. Push, Pop, Enqueue and Dequeue are thin wrappers
 * over the insert and remove methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace System.Collections.Generic
{
    public class CircularBuffer<T> : IEnumerable<T>
    {
        public CircularBuffer(int capacity)
        {
            // Capacity must be positive, because the wrap arithmetic in MoveIndex and ConvertIndex
            // needs at least one slot.
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException("size", "Buffer size should be greater then 0.");
            }

            _buffer = new T[capacity];
        }

        public int Capacity
        {
            get { return _buffer.Length; }
        }
        public int Count { get; private set; }
        public bool IsEmpty
        {
            get { return Count <= 0; }
        }
        public bool IsFull
        {
            get { return Count >= Capacity; }
        }
        public T this[int index]
        {
            get
            {
                // An empty buffer rejects every index; otherwise an index at or beyond Count
                // throws before the slot is computed.
                CheckIndexOutOfRange(index);

                return _buffer[ConvertIndex(index)];
            }
            set
            {
                CheckIndexOutOfRange(index);

                _buffer[ConvertIndex(index)] = value;
            }
        }

        public T First()
        {
            CheckBufferEmpty();
            return this[0];
        }
        public T Last()
        {
            CheckBufferEmpty();
            return this[Count - 1];
        }
        public void InsertFirst(T item)
        {
            // Step _start back one slot (wrapping from 0 to Capacity - 1) and write the new front
            // there.
            MoveIndex(ref _start, false);
            _buffer[_start] = item;

            // When full, the new front has just overwritten the old last element, so _end follows
            // _start and Count stays at Capacity. For example, with Capacity 3 holding a,b,c from
            // slot 0, InsertFirst(x) moves _start to slot 2, replaces c and leaves x,a,b.
            if (IsFull) _end = _start;
            else Count++;
        }
        public void InsertLast(T item)
        {
            // Write at _end first and then advance it, since _end always points one past the last
            // element.
            _buffer[_end] = item;
            MoveIndex(ref _end, true);

            // When full, _end equalled _start, so the write replaced the oldest element, and
            // moving _start to the new _end makes the next-oldest element index 0. For example,
            // with Capacity 3 holding a,b,c, InsertLast(d) writes slot 0 and leaves b,c,d.
            if (IsFull) _start = _end;
            else Count++;
        }
        public void RemoveFirst()
        {
            CheckBufferEmpty();

            // Dropping the front only advances _start; the slot is reused by later inserts.
            MoveIndex(ref _start, true);
            Count--;
        }
        public void RemoveLast()
        {
            CheckBufferEmpty();

            // Dropping the back moves _end back one slot, wrapping from 0 to Capacity - 1.
            MoveIndex(ref _end, false);
            Count--;
        }
        public void Push(T item)
        {
            // Push and Enqueue both append at the end, so on a full buffer each one discards the
            // oldest element.
            InsertLast(item);
        }
        public T Pop()
        {
            // Pop takes from the end, giving last-in-first-out order with Push.
            var last = Last();
            RemoveLast();
            return last;
        }
        public void Enqueue(T item)
        {
            InsertLast(item);
        }
        public T Dequeue()
        {
            // Dequeue takes from the front, giving first-in-first-out order with Enqueue.
            var first = First();
            RemoveFirst();
            return first;
        }

        private int ConvertIndex(int index)
        {
            // An index that fits before the array's end is offset from _start; otherwise it wraps
            // by subtracting Capacity. For example, with Capacity 4 and _start 3, index 0 maps to
            // slot 3 and index 2 maps to 3 + 2 - 4 = slot 1.
            return _start + (index < (Capacity - _start) ? index : index - Capacity);
        }
        private void CheckBufferEmpty()
        {
            if (IsEmpty) throw new InvalidOperationException("Buffer is empty.");
        }
        private void CheckIndexOutOfRange(int index)
        {
            if (IsEmpty || index >= Count)
                throw new IndexOutOfRangeException("Specified index does not exist.");
        }
        private void MoveIndex(ref int index, bool forward)
        {
            if (forward)
            {
                if (++index >= Capacity) index = 0;
            }
            else
            {
                // Moving back from 0 jumps to Capacity and then decrements, landing on the last
                // slot.
                if (index <= 0) index = Capacity;
                index--;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Yields from logical index 0 to Count - 1 through the indexer, so the order is
            // oldest-to-newest for queue use.
            for (int i = 0; i < Count; i++) yield return this[i];
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private int _start;
        private int _end;
        private readonly T[] _buffer;
    }
}
