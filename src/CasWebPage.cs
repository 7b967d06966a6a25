using System;
using System.Threading.Tasks;
using SolmeTix.CasAuth.Core;
using Foundation;
using UIKit;

namespace SolmeTix.CasAuth.iOS
{
	public class CasWebPage : UIPageViewController, IUIWebViewDelegate
	{
		Authenticator _authenticator;
		TaskCompletionSource<bool> _pageClosedCS;

		public CasWebPage (Authenticator authenticator)
		{
			_authenticator = authenticator;

			InitializeControls ();
		}

		/// <summary>
		/// The view will appear.
		/// </summary>
		/// <param name="animated">If set to <c>true</c> animated.</param>
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			// Cancel dismisses first, then reports cancellation to the authenticator.
			UIBarButtonItem cancel = new UIBarButtonItem (UIBarButtonSystemItem.Cancel, delegate {
				DismissModalViewController (true);
				_authenticator.CompleteAsCancelled ();
			});

			NavigationItem.SetRightBarButtonItem (cancel, true);
		}

		/// <summary>
		/// The view did disappear.
		/// </summary>
		/// <param name="animated">If set to <c>true</c> animated.</param>
		public override void ViewDidDisappear (bool animated)
		{
			// Completes the waiter from ClosePage; null when the page was closed by Cancel
			// instead.
			_pageClosedCS?.SetResult (true);
			base.ViewDidDisappear (animated);
		}

		/// <summary>
		/// Initializes the controls.
		/// </summary>
		private void InitializeControls ()
		{
			Title = "ESIA";

			UIWebView webView = new UIWebView (View.Bounds) {
				BackgroundColor = UIColor.White,
				Delegate = this,
			};

			View.AddSubview (webView);

			// Continues on the creating context so LoadRequest runs on the UI thread; a faulted
			// URL task leaves the page blank.
			_authenticator.GetInitialUrlAsync ().ContinueWith (t => {
				if (!t.IsFaulted) {
					webView.LoadRequest (new NSUrlRequest (new NSUrl (t.Result.ToString ())));
				}
			}, TaskScheduler.FromCurrentSynchronizationContext ());

			// The authenticator closes the page through this callback, so each page created
			// replaces the previous one's hook.
			_authenticator.CloseAuthenticationPage = ClosePage;

			// Appearance applies to every bar button inside any CasNavigationController, and it is
			// set again each time a page is built.
			UIBarButtonItem.UIBarButtonItemAppearance barButtonItemNavBarTheme = UIBarButtonItem.AppearanceWhenContainedIn (typeof (CasNavigationController));
			UIStringAttributes attributes = new UIStringAttributes () { Font = UIFont.SystemFontOfSize (18), ForegroundColor = View.TintColor };

			barButtonItemNavBarTheme.SetTitleTextAttributes (attributes, UIControlState.Normal);
			barButtonItemNavBarTheme.SetTitleTextAttributes (attributes, UIControlState.Focused);
			barButtonItemNavBarTheme.SetTitleTextAttributes (attributes, UIControlState.Selected);
			barButtonItemNavBarTheme.SetTitleTextAttributes (attributes, UIControlState.Highlighted);
		}

		/// <summary>
		/// Closes the page.
		/// </summary>
		/// <returns>A task that completes when the page has disappeared.</returns>
		private Task ClosePage ()
		{
			// A second close before the page disappears cancels the earlier waiter instead of
			// leaving it pending.
			_pageClosedCS?.SetCanceled ();
			_pageClosedCS = new TaskCompletionSource<bool> ();

			// Dismissed without animation; the returned task completes only in ViewDidDisappear.
			DismissModalViewController (false);

			return _pageClosedCS.Task;
		}

		/// <summary>
		/// Loads the started.
		/// </summary>
		/// <param name="webView">Web view.</param>
		[Export ("webViewDidStartLoad:")]
		public void LoadStarted (UIWebView webView)
		{
			// Blank addresses are skipped because new Uri would throw on them.
			if (!String.IsNullOrWhiteSpace (webView.Request.Url.AbsoluteString)) {
				_authenticator.OnPageLoading (new Uri (webView.Request.Url.AbsoluteString));
			}
		}

		/// <summary>
		/// Loadings the finished.
		/// </summary>
		/// <param name="webView">Web view.</param>
		[Export ("webViewDidFinishLoad:")]
		public void LoadingFinished (UIWebView webView)
		{
			// Body markup is read before the address check so the authenticator receives the
			// loaded page content.
			string result = webView.EvaluateJavascript ("document.body.innerHTML");

			if (!String.IsNullOrWhiteSpace (webView.Request.Url.AbsoluteString)) {
				_authenticator.OnPageLoaded (new Uri (webView.Request.Url.AbsoluteString), result);
			}
		}

		/// <summary>
		/// Loads the failed.
		/// </summary>
		/// <param name="webView">Web view.</param>
		/// <param name="error">Error.</param>
		[Export ("webView:didFailLoadWithError:")]
		public void LoadFailed (UIWebView webView, NSError error)
		{
			// Because UIWebViewDelegate will handle NSURLErrorCancelled (-999)
			// and this type of error does not stop the WebView from navigate
			// so we can use this event to capture URL even with an error
			object failingUrl = error.UserInfo ["NSErrorFailingURLStringKey"];
			if (failingUrl != null) {
				_authenticator.OnPageLoading (new Uri (failingUrl.ToString ()));
			}
		}
	}
}
