/*
 * Drives a CAS sign-on from the page loads a platform subclass reports. It builds the login
 * address, waits for a load of the service address, and turns that load into a result, using the
 * redirect handler when one is set or else the ticket query value. Only the first outcome, a
 * result or a cancellation, reaches the result handler; a result is passed on from the UI thread
 * after the page has closed.
 */
using System;
using System.Threading.Tasks;
using System.Web;

namespace SolmeTix.CasAuth.Core
{
	/// <summary>
	/// Follows the sign-on pages until the CAS server redirects to the service address.
	/// </summary>
	public abstract class Authenticator
	{
		readonly Uri _casUrl;
		readonly Uri _serviceUrl;
		readonly Action<AuthResult> _resultHandler;
		readonly IWebRedirectHandler _handler;
		bool _completed;

		protected Authenticator (Uri casUrl, Uri serviceUrl, Action<AuthResult> resultHandler, IWebRedirectHandler handler)
		{
			_casUrl = casUrl;
			_serviceUrl = serviceUrl;
			_resultHandler = resultHandler;
			_handler = handler;
		}

		public Func<Task> CloseAuthenticationPage { get; set; }

		public Task<Uri> GetInitialUrlAsync ()
		{
			return Task.FromResult (new Uri (_casUrl.OriginalString + "/login?service=" + Uri.EscapeDataString (_serviceUrl.OriginalString)));
		}

		public void OnPageLoading (Uri url)
		{
			OnPageLoaded (url, null);
		}

		public void OnPageLoaded (Uri url, string content)
		{
			UriComponents address = UriComponents.Scheme | UriComponents.Host | UriComponents.Path;

			if (Uri.Compare (url, _serviceUrl, address, UriFormat.UriEscaped, StringComparison.Ordinal) != 0)
				return;

			AuthResult result = _handler != null
				? _handler.HandleRedirect (url, content)
				: HttpUtility.ParseQueryString (url.Query) ["ticket"] is string ticket ? new AuthResult { Ticket = ticket } : null;

			// TryComplete is called before anything is queued, so a second matching load cannot
			// post a second result.
			if (result != null && TryComplete ()) {
				BeginInvokeOnUIThread (async () => {
					await CloseAuthenticationPage ();
					_resultHandler (result);
				});
			}
		}

		public void CompleteAsCancelled ()
		{
			// The page has already dismissed itself.
			if (TryComplete ())
				_resultHandler (new AuthResult { IsCancelled = true });
		}

		protected abstract void BeginInvokeOnUIThread (Action action);

		private bool TryComplete ()
		{
			// Only the first outcome counts.
			bool first = !_completed;
			_completed = true;
			return first;
		}
	}
}
