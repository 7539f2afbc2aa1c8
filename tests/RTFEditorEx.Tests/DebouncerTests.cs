/*
 * Tests the shared Debouncer singleton: several registrations under one key within the delay run
 * only the first action, once, through the context current when it was registered. Separate keys
 * each run their own action, and a null key or action throws ArgumentNullException. Each test
 * installs the same context first and uses fresh keys, so tests don't collide in the singleton's
 * state.
 */
namespace RTFEditorEx.Tests
{
	#region Usings

	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using Xunit;

	#endregion

	public class DebouncerTests
	{
		/// <summary>
		/// Runs each posted callback on the thread pool with itself installed, so an action can tell
		/// that it came through this context. One instance serves every test, since the shared
		/// Debouncer keeps the first context it sees.
		/// </summary>
		private sealed class PostingContext : SynchronizationContext
		{
			public static readonly PostingContext Shared = new();

			public override void Post(SendOrPostCallback d, object? state)
			{
				ThreadPool.QueueUserWorkItem(_ =>
				{
					// Installing itself first is what lets the action observe this context as
					// SynchronizationContext.Current.
					SetSynchronizationContext(this);
					d(state);
				});
			}
		}

		[Fact]
		public async Task CallsUnderOneKeyRunTheFirstActionOnceThroughTheContext()
		{
			SynchronizationContext.SetSynchronizationContext(PostingContext.Shared);
			// A fresh key keeps this test apart from any registration the singleton still holds.
			string key = Guid.NewGuid().ToString();
			int first = 0, later = 0;
			var ran = new TaskCompletionSource<SynchronizationContext?>();

			Debouncer.Instance.Register(key, 50, () => { Interlocked.Increment(ref first); ran.TrySetResult(SynchronizationContext.Current); });
			Debouncer.Instance.Register(key, 50, () => Interlocked.Increment(ref later));
			// The test expects both later actions to be ignored while the first is pending.
			Debouncer.Instance.Register(key, 50, () => Interlocked.Increment(ref later));

			Assert.Same(PostingContext.Shared, await ran.Task.WaitAsync(TimeSpan.FromSeconds(5)));
			// Waits well past the 50 ms delay, so a late or repeated run would show in the
			// counters.
			await Task.Delay(300);
			Assert.Equal(1, first);
			Assert.Equal(0, later);
		}

		[Fact]
		public async Task EachKeyRunsItsOwnAction()
		{
			SynchronizationContext.SetSynchronizationContext(PostingContext.Shared);
			var a = new TaskCompletionSource();
			var b = new TaskCompletionSource();

			Debouncer.Instance.Register(Guid.NewGuid().ToString(), 50, () => a.TrySetResult());
			Debouncer.Instance.Register(Guid.NewGuid().ToString(), 50, () => b.TrySetResult());

			// The timeout turns a lost action into a failure rather than a hang.
			await Task.WhenAll(a.Task, b.Task).WaitAsync(TimeSpan.FromSeconds(5));
		}

		[Fact]
		public void NullKeyOrActionThrows()
		{
			Assert.Throws<ArgumentNullException>(() => Debouncer.Instance.Register(null!, 50, () => { }));
			Assert.Throws<ArgumentNullException>(() => Debouncer.Instance.Register("key", 50, null!));
		}
	}
}
