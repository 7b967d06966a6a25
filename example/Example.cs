// The app's part: composes the module, shows a window, signs on and plays the CAS server's redirect.
#:project ../src/SolmeTix.CasAuth.iOS.csproj
using System.Composition.Hosting;
using Foundation;
using SolmeTix.CasAuth.Core;
using SolmeTix.CasAuth.iOS;
using SolmeTix.SystemExtensions;
using UIKit;

CompositionBatch batch = new CompositionBatch ();
new CasAuthModule ().RegisterServices (batch);
ICasService service = new ContainerConfiguration ().WithProvider (batch).CreateContainer ().GetExport<ICasService> ();

UIWindow window = new UIWindow { RootViewController = new UIViewController () };
window.MakeKeyAndVisible ();

Task<AuthResult> auth = service.MakeAuth (args [0], args [1]);

// Waits for the page, then its first load, on the main thread.
for (int i = 0; i < 2; i++) {
	TaskCompletionSource done = new TaskCompletionSource ();
	UIApplication.SharedApplication.BeginInvokeOnMainThread (done.SetResult);
	await done.Task;
}

UIWebView webView = (UIWebView) ((UINavigationController) window.RootViewController.PresentedViewController).TopViewController.View.Subviews [0];
Console.WriteLine (webView.Request.Url.AbsoluteString);

// The CAS server's redirect after sign-in.
UIApplication.SharedApplication.BeginInvokeOnMainThread (() => webView.LoadRequest (new NSUrlRequest (new NSUrl (args [1] + "?ticket=" + args [2]))));
Console.WriteLine ((await auth).Ticket);
