/*
 * Base for modal windows. Present registers the window with WindowsDelegate. Dismiss removes a
 * window that has a superView, or for a top-level window shows the presented panel and back button
 * again. It then destroys the window and runs the completion.
 */
using UnityEngine;
using PFExtensions;
using Garmerel.UI;
using System;


namespace Garmerel.UI
{
	public class Window : UIView
	{
		public Window superView;
		
		public override void Dismiss(Action completion = null)
		{
			if (superView != null) {
				WindowsDelegate.instance.RemoveWindowRef(this);
			} else if (PanelsDelegate.instance.GetPresentedPanel() != null) {
				MenuUI.ShowBackButton();
				PanelsDelegate.instance.GetPresentedPanel().Show();
			}
			
			Destroy(this.gameObject);
			if (completion != null) {
				completion();
			}
		}
		
		
		public override void Present(params object[] completion)
		{		
			WindowsDelegate.instance.AddWindowRef(this);
		}
		
		public override void Show()
		{
			gameObject.SetActive(true);
		}
		
		public override void Hide()
		{
			// Unity's overloaded equality treats a destroyed object as null, so hiding after
			// destruction is skipped.
			if (this != null) {
				gameObject.SetActive(false);
			}
		}		

		protected override void Initialize()
		{
			
		}
		
		private void Awake()
		{
			Initialize();
		}
	}
}
