/*
 * Thread-safe FIFO queue whose Dequeue blocks until an item is available. A semaphore counts
 * queued items: Enqueue adds under a lock and then releases one permit, and Dequeue takes a permit
 * before removing under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Utility.Logger
{
    public class BlockingQueue<T>
    {
        private Queue<T> items = null;
        private Semaphore s = new Semaphore(0, Int32.MaxValue);

        public BlockingQueue(int count)
        {
            items = new Queue<T>(count);
        }

        public int Count
        {
            get { return items.Count(); }
        }

        public void Enqueue(T item)
        {
            lock (items)
            {
                items.Enqueue(item);
            }
            s.Release();
        }

        public T Dequeue()
        {
            // Waiting before taking the lock means a blocked consumer does not hold it, so
            // producers can still enqueue.
            s.WaitOne();
            lock (items)
            {
                return items.Dequeue();
            }
        }
    }
}
