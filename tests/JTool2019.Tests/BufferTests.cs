using System;
using System.Collections.Generic;
using Xunit;

namespace JTool2019.Tests
{
    public class BufferTests
    {
        [Fact]
        public void FullCircularBufferOverwritesTheOtherEnd()
        {
            // Capacity 3: the fourth InsertLast drops 1 from the front.
            var buffer = new CircularBuffer<int>(3);
            foreach (var i in new[] { 1, 2, 3, 4 }) buffer.InsertLast(i);

            Assert.Equal(new[] { 2, 3, 4 }, buffer);

            // On a full buffer InsertFirst drops from the back, so 4 goes.
            buffer.InsertFirst(0);
            Assert.Equal(new[] { 0, 2, 3 }, buffer);
        }

        [Fact]
        public void CircularBufferPopsAndDequeuesInOrder()
        {
            // Push and Pop work on the back, Dequeue on the front; after InsertFirst the contents
            // are 0,1,2,3.
            var buffer = new CircularBuffer<int>(4);
            foreach (var i in new[] { 1, 2, 3 }) buffer.Push(i);
            buffer.InsertFirst(0);

            Assert.Equal(3, buffer.Pop());
            Assert.Equal(0, buffer.Dequeue());
            Assert.Equal(1, buffer.Dequeue());
            Assert.Equal(2, buffer.Pop());

            // On an empty buffer Pop and Dequeue throw InvalidOperationException, and the indexer
            // throws IndexOutOfRangeException.
            Assert.Throws<InvalidOperationException>(() => buffer.Pop());
            Assert.Throws<InvalidOperationException>(() => buffer.Dequeue());
            Assert.Throws<IndexOutOfRangeException>(() => buffer[0]);
        }

        [Fact]
        public void FixedSizeQueueDropsItsOldestItems()
        {
            var queue = new FixedSizeQueue<int>(3);
            foreach (var i in new[] { 1, 2, 3, 4, 5 }) queue.Enqueue(i);

            Assert.Equal(new[] { 3, 4, 5 }, queue);

            // Shrinking Capacity drops the oldest items, which here is 3.
            queue.Capacity = 2;
            Assert.Equal(new[] { 4, 5 }, queue);
            Assert.Equal(4, queue.Dequeue());
        }
    }
}
