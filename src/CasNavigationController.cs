/*
 * A navigation controller that adds no behavior; each constructor only forwards to the matching
 * UINavigationController base constructor.
 */
using System;
using SolmeTix.CasAuth.Core;
using Foundation;
using UIKit;

namespace SolmeTix.CasAuth.iOS
{
	/// <summary>
	/// A distinct type that CasWebPage passes to AppearanceWhenContainedIn, so its bar button title
	/// styling applies only inside this controller.
	/// </summary>
	public class CasNavigationController: UINavigationController
	{
		public CasNavigationController ()
		{
		}

		public CasNavigationController (NSCoder coder)
			: base (coder)
		{
		}

		public CasNavigationController (UIViewController rootViewController)
			: base (rootViewController)
		{
		}

		public CasNavigationController (Type navigationBarType, Type toolbarType)
			: base (navigationBarType, toolbarType)
		{
		}

		public CasNavigationController (string nibName, NSBundle bundle)
			: base (nibName, bundle)
		{
		}

		protected CasNavigationController (NSObjectFlag t)
			: base (t)
		{
		}

		protected internal CasNavigationController (ObjCRuntime.NativeHandle handle)
			: base (handle)
		{
		}
	}
}
