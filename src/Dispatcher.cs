/*
 * Queues an action to run later on the application's main thread.
 */
using System;
using UIKit;

namespace SolmeTix.CasAuth.iOS
{
	public static class Dispatcher
	{
		public static void RunOnMainThread (Action action)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (action);
		}
	}
}
