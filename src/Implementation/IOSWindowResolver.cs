/*
 * Finds the key window, and walks a window's chain of presented controllers from its root to the
 * topmost one, giving null when no root is set.
 */
using UIKit;

namespace SolmeTix.CasAuth.iOS.Implementation
{
	public static class IOSWindowResolver
	{
		public static UIWindow GetWindow (UIApplication application)
		{
			return application.KeyWindow;
		}

		public static UIViewController TopmostViewController (this UIWindow window)
		{
			UIViewController controller = window.RootViewController;

			while (controller?.PresentedViewController != null)
				controller = controller.PresentedViewController;

			return controller;
		}
	}
}
