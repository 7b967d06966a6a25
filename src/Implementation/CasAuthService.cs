/*
 * Starts CAS sign-in by creating an authenticator whose result callback completes a task, then
 * modally presenting the web login page over the topmost view controller on the main thread.
 */
using System;
using System.Threading.Tasks;
using SolmeTix.CasAuth.Core;
using UIKit;

namespace SolmeTix.CasAuth.iOS.Implementation
{
	public class CasAuthService: ICasService
	{
    public Task<AuthResult> MakeAuth (string casUrl, string serviceUrl, IWebRedirectHandler redirectHandler = null)
    {
			TaskCompletionSource<AuthResult> completion = new TaskCompletionSource<AuthResult> ();

			iOSAuthenticator auth = new iOSAuthenticator (new Uri (casUrl), new Uri (serviceUrl), res => {
				// TrySetResult ignores any result reported after the task has already completed or
				// faulted.
				completion.TrySetResult (res);
			}, redirectHandler);

			Dispatcher.RunOnMainThread (() => {
				try {
					UIWindow currentWindow = IOSWindowResolver.GetWindow (UIApplication.SharedApplication);
					UIViewController root = currentWindow?.TopmostViewController ();

					// With no window or root to present on, the task faults here rather than never
					// completing.
					if (root == null)
						throw new InvalidOperationException ("Connect the SolmeTix UI scene before starting CAS authentication.");

					root.PresentViewController (new CasNavigationController (new CasWebPage (auth)), true, null);
				} catch (Exception ex) {
					completion.TrySetException (ex);
				}
			});

			return completion.Task;
    }
	}
}
