/*
 * Drives the startup loading screen. Start queues six steps on a CallChain, and each step sets a
 * target for the progress bar and calls ChainComplete when its asynchronous work ends, so the
 * steps run strictly one after another. Steps that need the network complete at once when
 * InternetHelper reports no connection, and the failure paths inside them also complete, so the
 * chain moves on. Update animates the bar toward progressValue. The last step only sets that
 * target to 1, and Update completes the step once the bar is full, which fires the chain callback
 * that plays the LoadScene animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Garmerel.Server;
using static Garmerel.Server.Request;
using Newtonsoft.Json.Linq;

public class LoadScene : MonoBehaviour
{
	[SerializeField]
	private Image progress;
	[SerializeField]
	private Text progressText;
	[SerializeField]
	private Animator loadingAnimator;
	[SerializeField]
	private Text loadingTitle;

	/// <summary>
	/// Shared by every step; each step must call ChainComplete on it exactly once to hand control
	/// to the next.
	/// </summary>
	private CallChain callChain;
	/// <summary>
	/// Target fill for the bar; Update moves the fill up toward it but never down.
	/// </summary>
	private float progressValue;

	private void Awake()
	{
		progress.fillAmount = 0;
		progressValue = progress.fillAmount;
	}

	private void Start()
	{
		// Set before the chain starts, so the bar climbs toward 90% from the beginning. The lower
		// targets set by the first steps don't pull it back, because Update only ever increases
		// the fill.
		progressValue = 0.9f;

		callChain = new CallChain( () => {
			Debug.Log("Chain Complete");

			loadingAnimator.Play("LoadScene");
		});

		callChain.AddChain( CreateLibrary );
		callChain.AddChain( UpdateLibrary );
		callChain.AddChain( FBInit );
		callChain.AddChain( TryGetFriends );
		callChain.AddChain( UserSync );
		callChain.AddChain( CallFinalChain );
		callChain.Start();
	}

	private void CreateLibrary()
	{
		Debug.Log("START LOAD: start library create");

		progressValue = 0.15f;

		LibraryManager.instance.CreateLibrary( () => {
			loadingTitle.text = LocaleManager.instance.GetItem("loadingTitle");

			Debug.Log("START LOAD: finish library create");

			callChain.ChainComplete();
		});
	}

	private void UpdateLibrary()
	{
		Debug.Log("START LOAD: start library update");

		progressValue = 0.45f;

		if(!InternetHelper.Available()) {
			Debug.Log("START LOAD: finish library update (internet not available)");

			callChain.ChainComplete();

			return;
		}

		// Expects a body shaped like response.lib.lib holding the library source, or
		// response.error. Any other shape, an error status or an exception while updating is
		// logged, and the chain moves on with the library built by CreateLibrary.
		Action<ResponseStatus, JToken> libraryCallback = (ResponseStatus status, JToken response) => {
			if(status == ResponseStatus.ERROR) {
				Debug.Log(response);
				
				callChain.ChainComplete();
				
				return;
			}
			
			if(response == null || response["response"] == null) {
				Debug.Log("OnSyncGet: response == null");
				Debug.Log(response);
				
				callChain.ChainComplete();
				
				return;
			}
			
			response = response["response"];
			
			if(response["error"] != null) {
				Debug.Log("OnSyncGet: Error != null");
				Debug.Log(response["error"]);
				
				callChain.ChainComplete();
				
				return;
			}
			
			try {
				string librarySource 	= (string)response["lib"]["lib"];
				
				LibraryManager.instance.UpdateLibrary(librarySource, () => {
					if(Debug.isDebugBuild) {
						callChain.ChainComplete();
					}
					else {
						Debug.Log("START LOAD: finish library update");
						
						callChain.ChainComplete();
					}
				});
			}
			catch(Exception e) {
				Debug.Log("OnSyncGet: library update error!");
				Debug.Log("<color=red>(!)Error: </color>" + e);
				
				callChain.ChainComplete();
			}
		};
		
		RequestLib.Default(libraryCallback);
	}

	private void FBInit()
	{
		Debug.Log("START LOAD: start FB init");

		progressValue = 0.5f;

		if(!InternetHelper.Available()) {
			Debug.Log("START LOAD: finish FB init (internet not available)");

			callChain.ChainComplete();

			return;
		}

		FB.Init(() => {
			Debug.Log("START LOAD: finish FB init");

			PlatformFacebook.isInit = true;

			callChain.ChainComplete();
		}, null, null);
	}

	private void TryGetFriends()
	{
		Debug.Log("START LOAD: start get friends");

		progressValue = 0.55f;

		// No connectivity check here; the chain continues only when GetFriends invokes its
		// callback.
		FriendsManager.GetFriends(() => {
			callChain.ChainComplete();
		});
	}

	private void UserSync()
	{
		Debug.Log("START LOAD: start user sync");

		progressValue = 0.9f;

		if(!InternetHelper.Available()) {
			// Offline: initialize user data, overlay the local save when one exists, then save.
			UserData.instance.Init();

			if(UserData.HasLocalCopy()) {
				UserData.instance.LoadFromSave();
			}

			UserData.instance.Save();

			Debug.Log("START LOAD: finish user sync (internet not available)");

			callChain.ChainComplete();

			return;
		}

		// Both the success callback and the error callback advance the chain, so a failed sync
		// does not block loading.
		PlatformCurrent.Sync( (profileChange) => {
			Debug.Log("START LOAD: finish user sync");

			callChain.ChainComplete();
		}, (isSyncRequestError) => {
			Debug.Log("START LOAD: finish user sync");

			callChain.ChainComplete();
		});
	}
	
	private void CallFinalChain()
	{
		Debug.Log("CallFinalChain");
		// Calls no ChainComplete; Update completes this step once the bar reaches full.
		progressValue = 1.0f;
	}
	
	private void Update()
	{
		if( progress.fillAmount < progressValue ) {
			// At 0.015 per frame an empty bar fills in about 67 frames. Image.fillAmount clamps to
			// 1, which lets the exact equality check below match.
			progress.fillAmount += (0.015f);
			progressText.text = ( (int)(progress.fillAmount * 100) ) + "%";
		}
		else if( progressValue == 1.0f && progressValue == progress.fillAmount) {
			// Completing the final step runs the chain callback. On later frames this branch keeps
			// firing, but the chain is already cleared and its callback nulled, so these calls
			// only reset its counter.
			callChain.ChainComplete();
		}
	}
}
