using System;
using SolmeTix.CasAuth.Core;
using UIKit;

namespace SolmeTix.CasAuth.iOS
{
	/// <summary>
	/// Hooks the shared authenticator into UIKit and marshals its callbacks to the main thread.
	/// </summary>
	public class iOSAuthenticator : Authenticator
	{
		public iOSAuthenticator (Uri casUrl,
						Uri serviceUrl,
						Action<AuthResult> resultHandler,
						IWebRedirectHandler handler) : base (casUrl, serviceUrl, resultHandler, handler)
		{
		}

		public event Action<AuthResult> OnCompleted;

		/// <summary>
		/// Creates the authentication page.
		/// </summary>
		/// <returns></returns>
		public UIPageViewController GetUI ()
		{
			// Each call builds a new page bound to this authenticator.
			return new CasWebPage (this);
		}

		/// <summary>
		/// Begins the invoke on UI thread.
		/// </summary>
		/// <param name="action">Action.</param>
		protected override void BeginInvokeOnUIThread (Action action)
		{
			// The base class calls this to run UI work such as closing the page.
			Dispatcher.RunOnMainThread (action);
		}
	}
}
