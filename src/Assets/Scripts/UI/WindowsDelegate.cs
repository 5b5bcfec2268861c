/*
 * Keeps a stack of open windows and builds each kind of window from a prefab set read off the
 * sibling WindowsData component. Each Show method goes through InstantiateWindow, which refuses a
 * second copy of the window already on top, parents the new object to the scene's Canvas and hides
 * the current panel; the method then calls Present on it. AddWindowRef and RemoveWindowRef act as
 * push and pop: a push hides the previous top and links it as superView, and a pop shows it again.
 * Awake must run before any Show call, since it fills instance and the prefab set.
 */
using System.Collections.Generic;
using System;
using Garmerel.Utils;
using Garmerel.UI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(WindowsData))]
public class WindowsDelegate : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the most recently awakened component, and null before any Awake has run.
	/// </summary>
	public static WindowsDelegate instance{ get; private set; }
	WindowPrefabs 				windowsData;
	Canvas 								canvas;
	/// <summary>
	/// Stack of open windows, with the bottom at index 0 and the top at Count-1.
	/// </summary>
	List<Window> 					presentedWindows = new List<Window>();
	
	/// <summary>
	/// Because this constructor is private, code outside the class cannot call new on the
	/// component; Unity creates it itself.
	/// </summary>
	WindowsDelegate(){}
	
#region Class Methods

	void Awake()
	{
		instance = this;
		// RequireComponent keeps a WindowsData on this object, so this lookup finds one.
		windowsData = GetComponent<WindowsData>().prefabs;
	}

	public void AddWindowRef( Window window )
	{
		// When a window is already open, the new one records it as superView and it is hidden. The
		// first window on an empty stack gets no superView.
		if( presentedWindows.Count >= 1 )
		{			
			window.superView = presentedWindows[presentedWindows.Count-1];
			presentedWindows[presentedWindows.Count-1].Hide();
		}
		
		presentedWindows.Add( window );
		MenuUI.HideBackButton();

	}
	
	public void RemoveWindowRef( Window window )
	{
		// Re-shows the window beneath before dropping this one. List.Remove finds the window
		// anywhere in the list, not only on top, and does nothing if it is absent.
		if( window.superView != null )
			window.superView.Show();


		presentedWindows.Remove( window );
	}
	
	
	public int GetPresentedCount()
	{
		return presentedWindows.Count;
	}
	
	public void DismissAll()
	{
		// Reads the count once and dismisses the window at index 0 that many times, so each
		// Dismiss has to take its window off the list before the next pass reaches index 0 again.
		for( int i = presentedWindows.Count; i > 0 ; i-- )
		{
			presentedWindows[0].Dismiss();
		}
	}

	public void DismissPresented()
	{
		if( GetPresentedWindow() != null )
			GetPresentedWindow().Dismiss();
	}
	
	public Window GetPresentedWindow()
	{
		// Returns the top of the stack, or null when nothing is open.
		if( presentedWindows.Count > 0 )
			return presentedWindows[presentedWindows.Count-1];
		
		return null;
	}

	public void ShowSettings()
	{
		// Every Show method follows this pattern: a null GameObject means the same window is
		// already on top, so the call is dropped without presenting anything.
		GameObject 	go 		= InstantiateWindow( windowsData.settings );
		if( go == null )
			return;
		Window 		window 	= go.GetComponent<Window>();
		window.Present();
	}

	public void ShowAlert( string title, string description )
	{
		GameObject go = InstantiateWindow( windowsData.alert );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present( title, description );
	}

	public void ShowConfirm( string title, string description, Action<bool> callback = null )
	{
		GameObject go = InstantiateWindow( windowsData.confirm );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present( title, description, callback );
	}

	public void ShowConfirmTextBtn( string title, string description, Action<bool> callback = null, string cancelText = "Cancel", string confirmText = "Confirm" )
	{
		GameObject go = InstantiateWindow( windowsData.confirmTextBtn );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present( title, description, callback, cancelText, confirmText );
	}

	public void ShowUpdateGame( string title, string description, string updateBtnText = "Update" )
	{
			GameObject go = InstantiateWindow( windowsData.update );
			if( go == null )
					return;
			Window window = go.GetComponent<Window>();

			window.Present( title, description, updateBtnText );
	}

	public void ShowRate( Action callback = null )
	{
		GameObject go = InstantiateWindow( windowsData.rate );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present( callback );
	}

	public void ShowLocationInfo( int levelID, int[] buffsID )
	{
		GameObject go = InstantiateWindow( windowsData.locationInfo );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present( levelID, buffsID );
	}

		public void ShowLocationLockInfo( int locationID, Sprite sprite )
		{
				GameObject go = InstantiateWindow( windowsData.locationLockInfo );
				if( go == null )
						return;
				Window window = go.GetComponent<Window>();
				window.Present( locationID, sprite );
		}

	public void ShowResult()
	{
		GameObject go = InstantiateWindow( windowsData.result );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present();
	}

	public void ShowSave( SaveButtons buttons )
	{
		GameObject go = InstantiateWindow( windowsData.savePanel );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present( buttons );
	}

	public void ShowPause()
	{
		GameObject go = InstantiateWindow( windowsData.pausePanel );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present();
	}
	
	public void ShowNewRecordBubble()
	{
		GameObject go = InstantiateWindow( windowsData.newRecordBubble );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present ();
	}
	
	public void ShowBeaaaBubble()
	{
		GameObject go = InstantiateWindow( windowsData.beaaaBubble );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present ();
	}
		
	public void ShowQuestWindow()
	{
			GameObject go = InstantiateWindow( windowsData.questsWindow );
			if( go == null )
					return;

			// Uses the Panel component rather than Window, so this is the Panel's own Present.
			Panel panel = go.GetComponent<Panel>();
			panel.Present ();
	}
		
	public void ShowQuestBubble()
	{
			GameObject go = InstantiateWindow( windowsData.questBubble );
			if( go == null )
					return;

			// Applied after InstantiateWindow has reset the scale to one, so the bubble ends up
			// 1.3 times larger in x and y.
			go.transform.localScale = new Vector3(1.3f,1.3f,1f);

			Window window = go.GetComponent<Window>();
			window.Present ();	
	}
	
	public void ShowGuide()
	{
		GameObject go = InstantiateWindow( windowsData.guide );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present ();
	}

	public void ShowNews( NewsData data, Action callback = null )
	{
			GameObject go = InstantiateWindow( windowsData.news );
			if( go == null )
					return;
			Window window = go.GetComponent<Window>();
			window.Present( data, callback );
	}

	public void ShowLocationUnlocked()
	{
		GameObject go = InstantiateWindow( windowsData.locationUnlocked );
		if( go == null )
			return;
		Window window = go.GetComponent<Window>();
		window.Present ();
	}
		
#endregion

#region Utils

	//Returns null if the window on top of the stack was instantiated from the same prefab.
	GameObject InstantiateWindow( Transform prefab )
	{
			//Before instatiate a new window of the same type, check that the top of the stack window is not already presenting this another window class.
			if( presentedWindows.Count > 0 && presentedWindows[presentedWindows.Count-1] != null && presentedWindows[presentedWindows.Count-1].transform.gameObject.name.Contains( prefab.name ) )
			{
					// For example, a prefab named Alert is cloned as Alert(Clone); while that
					// clone is on top, a second ShowAlert gets null here and does nothing.
					return null;
			}

			//Instatiate and set properties to show the new window brefore returning this one.
			Transform 	tr 	= Instantiate( prefab ) as Transform;
			
			// The Canvas is looked up by the name Canvas on first use and then cached. If no
			// object has that name, Find returns null and GetComponent throws.
			if( canvas == null )
					canvas 	= GameObject.Find( "Canvas" ).GetComponent<Canvas>();
			
			// Zero local position and unit scale place the window at the Canvas origin, whatever
			// the prefab's own transform values.
			tr.parent 			= canvas.transform;
			tr.localPosition 	= Vector3.zero;
			tr.localScale 		= Vector3.one;

			// Whatever panel PanelsDelegate currently shows is hidden behind the new window.
			Panel panel = PanelsDelegate.instance.GetPresentedPanel();

			if( panel != null )
				panel.Hide();

			return tr.gameObject;
	}
	
#endregion
	
} //End of class WindowsDelegate
