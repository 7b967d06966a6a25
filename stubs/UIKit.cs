// Stand-in for iOS's UIKit: modal presentation, and a UIWebView that only reports its loads to its delegate.
using System;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace UIKit
{
	public class UIApplication : NSObject
	{
		public static UIApplication SharedApplication { get; } = new UIApplication ();
		public UIWindow KeyWindow { get; internal set; }
	}

	public class UIView
	{
		public CGRect Bounds { get; set; }
		public UIColor TintColor { get; set; }
		public UIColor BackgroundColor { get; set; }
		public UIView[] Subviews { get; private set; } = new UIView[0];
		public void AddSubview (UIView view) => Subviews = Subviews.Append (view).ToArray ();
	}

	public class UIWindow : UIView
	{
		public UIViewController RootViewController { get; set; }
		public void MakeKeyAndVisible () => UIApplication.SharedApplication.KeyWindow = this;
	}

	public class UIViewController
	{
		internal UIViewController Parent, Presenting;
		public string Title { get; set; }
		public UIView View { get; } = new UIView ();
		public UINavigationItem NavigationItem { get; } = new UINavigationItem ();
		public UIViewController PresentedViewController { get; private set; }
		public virtual void ViewWillAppear (bool animated) { }
		public virtual void ViewDidDisappear (bool animated) { }

		/// <summary>
		/// UIKit presents with a transition, calls completion after it ends and refuses while a
		/// controller is already presented; here ViewWillAppear and completion run at once and any
		/// earlier controller is replaced.
		/// </summary>
		public void PresentViewController (UIViewController controller, bool animated, Action completion)
		{
			PresentedViewController = controller;
			controller.Presenting = this;
			controller.ViewWillAppear (animated);
			completion?.Invoke ();
		}

		/// <summary>
		/// UIKit also dismisses the presented child when called on the presenting controller; here
		/// that call does nothing, and ViewDidDisappear runs at once.
		/// </summary>
		public void DismissModalViewController (bool animated)
		{
			UIViewController presented = this;
			while (presented.Presenting == null && presented.Parent != null)
				presented = presented.Parent;
			if (presented.Presenting != null) {
				presented.Presenting = presented.Presenting.PresentedViewController = null;
				presented.ViewDidDisappear (animated);
			}
		}
	}

	public class UINavigationController : UIViewController
	{
		public UINavigationController () { }
		public UINavigationController (NSCoder coder) { }
		public UINavigationController (UIViewController rootViewController) => (TopViewController = rootViewController).Parent = this;
		public UINavigationController (Type navigationBarType, Type toolbarType) { }
		public UINavigationController (string nibName, NSBundle bundle) { }
		protected UINavigationController (NSObjectFlag t) { }
		protected internal UINavigationController (NativeHandle handle) { }
		public UIViewController TopViewController { get; }
		public override void ViewWillAppear (bool animated) => TopViewController?.ViewWillAppear (animated);
		public override void ViewDidDisappear (bool animated) => TopViewController?.ViewDidDisappear (animated);
	}

	public class UIPageViewController : UIViewController { }

	public interface IUIWebViewDelegate { }

	public class UIWebView : UIView
	{
		string _markup;
		public UIWebView (CGRect frame) => Bounds = frame;
		public IUIWebViewDelegate Delegate { get; set; }
		public NSUrlRequest Request { get; private set; }
		/// <summary>
		/// Ignores the script and returns the last loaded markup, which is empty after LoadRequest;
		/// UIKit runs the script.
		/// </summary>
		public string EvaluateJavascript (string script) => _markup;
		public void LoadRequest (NSUrlRequest request) => Load (request.Url, "");
		public void LoadHtmlString (string html, NSUrl baseUrl) => Load (baseUrl, html);

		/// <summary>
		/// Fetches nothing and reports start and finish synchronously, where UIKit loads
		/// asynchronously and also loads schemes such as file.
		/// </summary>
		void Load (NSUrl url, string markup)
		{
			string scheme = url.AbsoluteString.Split (':') [0];
			if (scheme != "http" && scheme != "https") {
				Report ("webView:didFailLoadWithError:", this, new NSError { UserInfo = { ["NSErrorFailingURLStringKey"] = url.AbsoluteString } });
				return;
			}
			Request = new NSUrlRequest (url);
			_markup = markup;
			Report ("webViewDidStartLoad:", this);
			Report ("webViewDidFinishLoad:", this);
		}

		void Report (string selector, params object[] args) => Delegate?.GetType ().GetMethods ().FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == selector)?.Invoke (Delegate, args);
	}

	public class UINavigationItem
	{
		public UIBarButtonItem RightBarButtonItem { get; private set; }
		public void SetRightBarButtonItem (UIBarButtonItem item, bool animated) => RightBarButtonItem = item;
	}

	public class UIBarButtonItem
	{
		public UIBarButtonItem (UIBarButtonSystemItem systemItem, EventHandler handler) => Handler = handler;
		public EventHandler Handler { get; }
		public static UIBarButtonItemAppearance AppearanceWhenContainedIn (params Type[] containers) => new UIBarButtonItemAppearance ();

		public class UIBarButtonItemAppearance
		{
			public void SetTitleTextAttributes (UIStringAttributes attributes, UIControlState state) { }
		}
	}

	public class UIStringAttributes
	{
		public UIFont Font { get; set; }
		public UIColor ForegroundColor { get; set; }
	}

	public class UIColor
	{
		public static UIColor White { get; } = new UIColor ();
	}

	public class UIFont
	{
		public static UIFont SystemFontOfSize (float size) => new UIFont ();
	}

	public enum UIControlState { Normal, Highlighted, Selected, Focused }
	public enum UIBarButtonSystemItem { Cancel }
}
