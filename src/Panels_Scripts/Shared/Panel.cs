/*
 * Base for full-screen panels. Awake runs Initialize on creation. Present registers the panel with
 * PanelsDelegate and may move it under a scroll parent, and Dismiss hides it by animation or
 * destroys it. CreateItem fills the grid with copies of itemPrefab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PFExtensions;
using Garmerel.UI;

namespace Garmerel.UI
{
	public class Panel : UIView
	{
		public GridLayoutGroup grid;

		public GameObject itemPrefab;

		public bool isScrollable = false;
		
		/// <summary>
		/// Dismiss animated panel
		/// </summary>
		public override void Dismiss(System.Action completion = null)
		{
			Animator animator = GetComponent<Animator>();
			
			if (animator != null) {
				// With an Animator, only the HidePanel state is played; the object is not
				// destroyed here.
				animator.Play("HidePanel");
			} else {
				DestroyIt();
			}
		}
		
		public virtual void DestroyIt()
		{
			Destroy(this.gameObject);
		}
		
		
		public override void Present(params object[] completion)
		{
			AudioManager.instance.PlaySound(AudioClips.ChangeWindow, false);

			PanelsDelegate.instance.SetPanelRef(this);

			// Scrollable panels go under ScrollablePanelParent when it exists, and otherwise under
			// Canvas.
			if (isScrollable) {
				GameObject parentGO = GameObject.Find("ScrollablePanelParent");
				if (parentGO != null) {
					transform.SetParent(GameObject.Find("ScrollablePanelParent").transform);
				} else {
					transform.SetParent(GameObject.Find("Canvas").transform);
				} 
			} 
		}
		
		public override void Show()
		{
			gameObject.SetActive(true);
		}
		
		public override void Hide()
		{
			gameObject.SetActive(false);
		}

		protected override void Initialize()
		{
			
		}

		#region Shop Panel
		public virtual GameObject CreateItem()
		{
			GameObject itemObject = Instantiate(itemPrefab) as GameObject;
			itemObject.transform.SetParent(grid.transform);
			// Reset so the item keeps unit scale under the grid.
			itemObject.transform.localScale = Vector3.one;
			return itemObject;
		}		
		#endregion

		private void Awake()
		{
			Initialize();
		}
	}
}
