/*
 * Coalesces bursts of calls per string key: each Register starts or restarts a one-shot timer, and
 * when the timer elapses the action is posted to the synchronization context captured on the first
 * Register. The singleton guards its key-to-timer map with one lock. The timer callback removes
 * its own entry, so the next Register for that key starts fresh.
 */
namespace RTFEditorEx
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Threading;

	#endregion

	/// <summary>
	///     Object used to implement Debounce mechanism for RichTextBox for render speed improvement
	/// </summary>
	public sealed class Debouncer : IDisposable
	{
		private static readonly Lazy<Debouncer> _instance = new(() => new Debouncer());

		private readonly Dictionary<string, Timer> _timers = new();
		private readonly object _lock = new();
		private bool _disposed;
		private SynchronizationContext _syncContext;

		public static Debouncer Instance => _instance.Value;

		private Debouncer () { }

		public void Register( string key, int milliseconds, Action action )
		{
			if ( key == null )
				throw new ArgumentNullException( nameof( key ) );
			if ( action == null )
				throw new ArgumentNullException( nameof( action ) );

			// The context is captured only once, so later calls from any thread still post to the
			// first caller's context.
			if ( _syncContext == null )
			{
				_syncContext = SynchronizationContext.Current;
				if ( _syncContext == null )
					throw new InvalidOperationException(
						"Debouncer must be used from a thread with a SynchronizationContext, such as the main GUI thread." );
			}

			var dueTime = TimeSpan.FromMilliseconds( milliseconds );

			lock ( _lock )
			{
				if ( _disposed )
					throw new ObjectDisposedException( nameof( Debouncer ) );

				// Restarting keeps the first action. For example, registering with 300 ms at 0 ms
				// and again at 200 ms fires the action once, near 500 ms.
				if ( _timers.TryGetValue( key, out var existing ) )
				{
					// Reset the timer
					existing.Change( dueTime, Timeout.InfiniteTimeSpan );
					return;
				}

				// New timer
				Timer? timer = null;
				timer = new Timer( _ =>
				{
					try
					{
						// Schedule callback on UI thread
						_syncContext.Post( __ => action(), null );
					}
					finally
					{
						lock ( _lock )
						{
							_timers.Remove( key );
						}

						timer.Dispose();
					}
				}, null, dueTime, Timeout.InfiniteTimeSpan );

				_timers.Add( key, timer );
			}
		}

		public void Dispose ()
		{
			lock ( _lock )
			{
				if ( _disposed )
					return;

				foreach ( var t in _timers.Values )
					t.Dispose();

				_timers.Clear();
				_disposed = true;
			}
		}
	}
}
