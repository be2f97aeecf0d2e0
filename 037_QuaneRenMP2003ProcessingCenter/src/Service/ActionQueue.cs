/*
 * Thread-safe FIFO queue through which producer threads hand actions to a worker. Each ActionItem
 * wraps an action together with an AutoResetEvent that the worker sets when done, a slot for any
 * exception it records, and the times the item entered and left the queue. All queue operations
 * share one private lock, and each item's notifier has its own lock, so signalling and closing the
 * notifier cannot overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    public sealed class ActionQueue<TAction> where TAction : class
    {
        private readonly object guard = new object();
        private Queue<ActionItem> queue;
        private int queueSize;

        public ActionQueue(int queueSize)
        {
            this.queueSize = queueSize;
            // queueSize only sizes the initial capacity, at one more than the given value; Enqueue
            // lets the queue grow past it.
            this.queue = new Queue<ActionItem>(queueSize + 1);
        }

        public void Enqueue(ActionItem item)
        {
            lock (this.guard)
            {
                // The timestamp is set inside the lock, so enqueue times follow queue order.
                item.EnqueueTime = DateTime.Now;
                this.queue.Enqueue(item);
            }
        }

        public void Clear()
        {
            lock (this.guard)
            {
                this.queue.Clear();
            }
        }

        public ActionItem Dequeue()
        {
            lock (this.guard)
            {
                // Returns null rather than throwing when the queue is empty, so callers must check
                // for null.
                if (this.queue.Count == 0)
                    return null;
                else
                {
                    ActionItem item = this.queue.Dequeue();
                    item.DequeueTime = DateTime.Now;
                    return item;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (this.guard)
                {
                    return this.queue.Count;
                }
            }
        }

        public class ActionItem
        {
            private readonly object notifierGuard = new object();
            private TAction action;
            private AutoResetEvent finishedNotifier;

            private Exception runtimeException = null;

            private DateTime? enqueueTime = null;
            private DateTime? dequeueTime = null;
            
            public ActionItem(TAction action, 
                AutoResetEvent finishedNotifier)
            {
                // Both the action and the notifier are required; if either is null,
                // NullReferenceException is raised before anything is stored.
                if (action == null || finishedNotifier == null)
                    throw new NullReferenceException();

                this.action = action;
                this.finishedNotifier = finishedNotifier;
            }

            public TAction Action
            {
                get
                {
                    return this.action;
                }
            }

            public void CloseNotifier()
            {
                lock (this.notifierGuard)
                {
                    this.finishedNotifier.Close();
                }
            }

            public void NotifyActionFinished()
            {
                lock (this.notifierGuard)
                {
                    // The closed-handle check runs under the same lock as CloseNotifier. If the
                    // waiter has already closed the event, a late finish is skipped instead of
                    // calling Set on a closed handle.
                    if (!this.finishedNotifier.SafeWaitHandle.IsClosed)
                        this.finishedNotifier.Set();
                }
            }

            public Exception RuntimeException 
            {
                get
                {
                    return this.runtimeException;
                }
                set 
                {
                    this.runtimeException = value;
                }
            }

            public TimeSpan QueueWaitTime
            {
                get 
                {
                    // Example: an item enqueued at T and dequeued at T+2s gives 2 seconds. An item
                    // still queued gives the time elapsed since T, and one never enqueued gives
                    // zero.
                    if (!enqueueTime.HasValue)
                        return new TimeSpan(0);

                    if (!dequeueTime.HasValue)
                        return DateTime.Now - enqueueTime.Value;

                    return dequeueTime.Value - enqueueTime.Value;
                }
            }

            internal DateTime? EnqueueTime
            {
                get { return this.enqueueTime; }
                set { this.enqueueTime = value; }
            }

            internal DateTime? DequeueTime
            {
                get { return this.dequeueTime; }
                set { this.dequeueTime = value; }
            }
        }
    }
}
