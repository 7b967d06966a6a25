// Stand-in for iOS's Foundation, ObjCRuntime and CoreGraphics: a thread plays the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections;
using System.Threading;

namespace Foundation
{
	public class NSObject
	{
		static readonly BlockingCollection<Action> MainQueue = new BlockingCollection<Action> ();

		static NSObject ()
		{
			new Thread (() => {
				SynchronizationContext.SetSynchronizationContext (new MainThreadContext ());
				foreach (Action action in MainQueue.GetConsumingEnumerable ())
					action ();
			}) { IsBackground = true }.Start ();
		}

		/// <summary>
		/// On iOS the action runs on the app's real main thread; here it joins a queue that one
		/// background thread drains in order.
		/// </summary>
		public void BeginInvokeOnMainThread (Action action) => MainQueue.Add (action);

		class MainThreadContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback callback, object state) => MainQueue.Add (() => callback (state));
		}
	}

	public class NSUrl
	{
		public NSUrl (string url) => AbsoluteString = url;
		public string AbsoluteString { get; }
	}

	public class NSUrlRequest
	{
		public NSUrlRequest (NSUrl url) => Url = url;
		public NSUrl Url { get; }
	}

	public class NSError
	{
		public Hashtable UserInfo { get; } = new Hashtable ();
	}

	public class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) => Selector = selector;
		public string Selector { get; }
	}

	public class NSCoder { }
	public class NSBundle { }
	public class NSObjectFlag { }
}

namespace ObjCRuntime
{
	public struct NativeHandle { }
}

namespace CoreGraphics
{
	public struct CGRect { }
}
