/*
 * Asks the player to rate the game; each of the three buttons dismisses the window and then runs
 * the callback passed to Present. Cancel and rate also mark the user as rated, so only later
 * leaves that flag unchanged.
 */
using UnityEngine;
using Garmerel.UI;
using System;
using UnityEngine.UI;


public class RateWindow : Window
{
	[SerializeField]
	private Button cancelBtn;
	[SerializeField]
	private Button laterBtn;
	[SerializeField]
	private Button rateBtn;



	/// <summary>
	/// Comes from the first Present argument and may be null, so each handler checks it before
	/// calling.
	/// </summary>
	System.Action callback;
	 
	protected override void Initialize()
	{
		base.Initialize();

		cancelBtn.onClick.AddListener(delegate {
			UserData.instance.isRated = true;
			Dismiss();
			if (callback != null) {
				callback();
			}
		});

		laterBtn.onClick.AddListener(delegate {
			Dismiss();
			if (callback != null) {
				callback();
			}
		});

		rateBtn.onClick.AddListener(delegate {
			Dismiss();
			Rate();

			if (callback != null) {
				callback();
			}
		});
	}	

	public override void Present(params object[] completion)
	{
		base.Present(completion);
		// A first argument must be present, and it must be an Action or null; any other type makes
		// this cast throw.
		this.callback = (Action)completion[0];
	}

	private void Rate()
	{
		Application.OpenURL("market://details?id=com.example.game");
		UserData.instance.isRated = true;

		Debug.Log("Rate app");
	}
}
