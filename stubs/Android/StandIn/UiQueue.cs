// Part of the stand-in for the Android platform: the one UI thread's queue, and the SynchronizationContext that posts to it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Runtime;

namespace StandIn
{
	/// <summary>
	/// Work posted from any thread runs in order on the thread that runs the queue. Operations
	/// (BackgroundWorker's AsyncOperation, async void methods) are counted, so that the queue is
	/// idle only when nothing is queued and no operation is outstanding.
	/// </summary>
	internal sealed class UiQueue : SynchronizationContext
	{
		private readonly object _lock = new object();
		private readonly Queue<(SendOrPostCallback Callback, object State)> _items = new Queue<(SendOrPostCallback, object)>();
		private int _operations;
		private Thread _uiThread;

		public bool IsUiThread
		{
			get { return Thread.CurrentThread == _uiThread; }
		}

		public void TakeCurrentThread()
		{
			_uiThread = Thread.CurrentThread;
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (_lock)
			{
				_items.Enqueue((d, state));
				Monitor.PulseAll(_lock);
			}
		}

		public void Post(Action action)
		{
			Post(_ => action(), null);
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (IsUiThread)
			{
				d(state);
				return;
			}
			using (var done = new ManualResetEventSlim())
			{
				Post(s =>
				{
					try
					{
						d(s);
					}
					finally
					{
						done.Set();
					}
				}, state);
				done.Wait();
			}
		}

		public override void OperationStarted()
		{
			lock (_lock)
				_operations++;
		}

		public override void OperationCompleted()
		{
			lock (_lock)
			{
				_operations--;
				Monitor.PulseAll(_lock);
			}
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}

		public void Clear()
		{
			lock (_lock)
				_items.Clear();
		}

		/// <summary>
		/// Runs queued work on the calling thread, with this context installed. With untilIdle, stops when the
		/// queue is empty and no operation is outstanding (true) or when the limit passes (false); without, runs
		/// for the whole limit.
		/// </summary>
		public bool Run(TimeSpan limit, bool untilIdle)
		{
			var previousContext = Current;
			_uiThread = Thread.CurrentThread;
			SetSynchronizationContext(this);
			var clock = Stopwatch.StartNew();
			try
			{
				while (true)
				{
					(SendOrPostCallback Callback, object State) item;
					lock (_lock)
					{
						if (_items.Count == 0)
						{
							if (untilIdle && _operations <= 0)
								return true;
							var left = limit - clock.Elapsed;
							if (left <= TimeSpan.Zero)
								return !untilIdle;
							Monitor.Wait(_lock, left);
							continue;
						}
						item = _items.Dequeue();
					}
					Execute(item.Callback, item.State);
					if (clock.Elapsed >= limit)
						return !untilIdle;
				}
			}
			finally
			{
				SetSynchronizationContext(previousContext);
			}
		}

		/// <summary>Runs one piece of UI work; an exception escaping it goes to AndroidEnvironment.UnhandledExceptionRaiser, and is rethrown unless handled.</summary>
		private static void Execute(SendOrPostCallback callback, object state)
		{
			try
			{
				callback(state);
			}
			catch (Exception ex)
			{
				var inner = ex;
				while (inner is TargetInvocationException && inner.InnerException != null)
					inner = inner.InnerException;
				if (!AndroidEnvironment.Raise(inner))
					ExceptionDispatchInfo.Capture(inner).Throw();
			}
		}
	}
}
