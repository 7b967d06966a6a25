using System;
using System.Composition.Hosting;
using System.Threading.Tasks;
using Foundation;
using SolmeTix.CasAuth.Core;
using SolmeTix.SystemExtensions;
using UIKit;
using Xunit;

namespace SolmeTix.CasAuth.iOS.Tests
{
	public class CasAuthTests
	{
		const string Cas = "https://cas.example.org/cas";
		const string Service = "https://app.example.org/";
		const string Login = "https://cas.example.org/cas/login?service=https%3A%2F%2Fapp.example.org%2F";

		readonly UIWindow _window = new UIWindow { RootViewController = new UIViewController () };

		public CasAuthTests ()
		{
			_window.MakeKeyAndVisible ();
		}

		UIViewController Page => ((UINavigationController) _window.RootViewController.PresentedViewController).TopViewController;

		UIWebView WebView => (UIWebView) Page.View.Subviews [0];

		static ICasService Resolve ()
		{
			CompositionBatch batch = new CompositionBatch ();
			new CasAuthModule ().RegisterServices (batch);
			CompositionHost container = new ContainerConfiguration ().WithProvider (batch).CreateContainer ();
			// Each GetExport must build a new service, so no sign-on state is shared between
			// exports.
			Assert.NotSame (container.GetExport<ICasService> (), container.GetExport<ICasService> ());
			return container.GetExport<ICasService> ();
		}

		// Runs the action on the main thread, then waits for what it queued there.
		static Task OnMainThread (Action action)
		{
			TaskCompletionSource done = new TaskCompletionSource ();
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => {
				action ();
				// Queuing from inside the action puts the completion behind everything the action
				// queued, including continuations posted through the main-thread context, since
				// the queue runs in order.
				UIApplication.SharedApplication.BeginInvokeOnMainThread (done.SetResult);
			});
			return done.Task;
		}

		async Task<Task<AuthResult>> SignOn (string serviceUrl = Service, IWebRedirectHandler handler = null)
		{
			Task<AuthResult> auth = Resolve ().MakeAuth (Cas, serviceUrl, handler);
			// One empty round on the main thread lets what MakeAuth queued there run, so the page
			// reads that follow find it presented.
			await OnMainThread (() => { });
			return auth;
		}

		Task Load (string url)
		{
			return OnMainThread (() => WebView.LoadRequest (new NSUrlRequest (new NSUrl (url))));
		}

		[Fact]
		public async Task ComposedServiceSignsOnWithTheTicketOfTheServiceAddress ()
		{
			Task<AuthResult> auth = await SignOn ("myapp://signed-in");
			Assert.IsType<CasWebPage> (Page);
			Assert.Equal ("https://cas.example.org/cas/login?service=myapp%3A%2F%2Fsigned-in", WebView.Request.Url.AbsoluteString);

			// Only the service address with a ticket ends the sign-on.
			await Load ("myapp://signed-in?service=1");
			await Load ("myapp://other?ticket=ST-0");
			await Load ("myapp://signed-in/other?ticket=ST-0");
			((CasWebPage) Page).LoadFailed (WebView, new NSError ());
			Assert.False (auth.IsCompleted);
			// Scheme, host and path now match and a ticket is present, so the sign-on completes
			// with "ST-1".
			await Load ("myapp://signed-in?ticket=ST-1");

			Assert.Equal ("ST-1", (await auth).Ticket);
			Assert.Null (_window.RootViewController.PresentedViewController);
		}

		class MarkupHandler : IWebRedirectHandler
		{
			/// <summary>
			/// Gives null, and so waits, while content is null during loading, then joins host and
			/// markup: "app.example.org" plus "&lt;p&gt;ST-3&lt;/p&gt;".
			/// </summary>
			public AuthResult HandleRedirect (Uri url, string content) => content == null ? null : new AuthResult { Ticket = url.Host + content };
		}

		[Fact]
		public async Task RedirectHandlerBuildsTheResultFromTheLoadedServicePage ()
		{
			Task<AuthResult> auth = await SignOn (handler: new MarkupHandler ());
			// The login address does not match the service address, so nothing completes.
			await Load (Login);
			Assert.False (auth.IsCompleted);

			await OnMainThread (() => WebView.LoadHtmlString ("<p>ST-3</p>", new NSUrl (Service)));

			Assert.Equal ("app.example.org<p>ST-3</p>", (await auth).Ticket);
		}

		[Fact]
		public async Task CancelButtonClosesThePageWithACancelledResult ()
		{
			Task<AuthResult> auth = await SignOn ();

			await OnMainThread (() => Page.NavigationItem.RightBarButtonItem.Handler (null, EventArgs.Empty));

			Assert.True ((await auth).IsCancelled);
			Assert.Null (_window.RootViewController.PresentedViewController);
		}

		[Fact]
		public async Task WindowWithoutRootControllerFaultsTheSignOn ()
		{
			// A key window without a root gives null from TopmostViewController, and MakeAuth is
			// expected to fault.
			new UIWindow ().MakeKeyAndVisible ();

			await Assert.ThrowsAsync<InvalidOperationException> (() => Resolve ().MakeAuth (Cas, Service));
		}

		[Fact]
		public async Task GetUIBuildsANewPageForTheAuthenticator ()
		{
			iOSAuthenticator auth = new iOSAuthenticator (new Uri (Cas), new Uri (Service), null, null);
			UIPageViewController first = null, second = null;

			// Both calls run on the main thread; each must give its own page whose web view has
			// already loaded the login address.
			await OnMainThread (() => { first = auth.GetUI (); second = auth.GetUI (); });

			Assert.NotSame (first, Assert.IsType<CasWebPage> (second));
			Assert.Equal (Login, ((UIWebView) second.View.Subviews [0]).Request.Url.AbsoluteString);
		}

		[Fact]
		public void VersionIsTheReleased ()
		{
			Assert.Equal ("2.0.3", ProjectMetadata.Version);
		}
	}
}
