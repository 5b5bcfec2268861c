using System;
using UnityEngine;

namespace Garmerel.UI
{
	// What a window or panel does: presented, shown, hidden and dismissed
	public abstract class UIView : MonoBehaviour
	{
		public abstract void Dismiss(Action completion = null);

		/// <summary>
		/// The arguments are untyped; each subclass decides what they mean.
		/// </summary>
		public abstract void Present(params object[] completion);

		public abstract void Show();

		public abstract void Hide();

		protected abstract void Initialize();
	}
}
