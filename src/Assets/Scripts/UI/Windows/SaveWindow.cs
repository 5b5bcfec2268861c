/*
 * Offers ways to continue a failed run: a free restart, paying money, or spending one Heart buff.
 * Present reads a SaveButtons combination and shows either two narrow buttons or one wide one.
 * Each button charges its cost and calls Reincarnation, which clears visible obstacles, resets the
 * character animation and resumes play. Paid restarts raise restartPrice each time they are used.
 */
using UnityEngine;
using Garmerel.UI;
using System;
using UnityEngine.UI;

/// <summary>
/// Flags, so Present receives combinations such as Free | Buff, whose value is 5.
/// </summary>
[Flags]
public enum SaveButtons { None = 0, Free = 1, ForMoney = 2, Buff = 4 }

public class SaveWindow : Window
{
	[SerializeField]
	private Button closeBtn;

	[SerializeField]
	private Button forMoneyBtn;
	[SerializeField]
	private Button forMoneyWideBtn;

	[SerializeField]
	private Button freeBtn;
	[SerializeField]
	private Button freeWideBtn;

	[SerializeField]
	private Button buffBtn;
	[SerializeField]
	private Button buffWideBtn;

	[SerializeField]
	private Text forMoneyText;
	[SerializeField]
	private Text forMoneyWideText;

	[SerializeField]
	private Text buffCount;
	[SerializeField]
	private Text buffCountWide;


	/// <summary>
	/// Listeners are added before base.Initialize. The fail sound plays once when the window is
	/// created, because Initialize runs from Awake.
	/// </summary>
	protected override void Initialize()
	{
		closeBtn.onClick.AddListener(delegate {
			Dismiss();
			WindowsDelegate.instance.ShowResult();
		});
		
		freeBtn.onClick.AddListener(delegate {
			Dismiss();
			Player.Contollers.level.isUseFreeReincarnation = true;
			Reincarnation();
		});

		freeWideBtn.onClick.AddListener(delegate {
			Dismiss();
			Player.Contollers.level.isUseFreeReincarnation = true;
			Reincarnation();
		});
		
		forMoneyBtn.onClick.AddListener(delegate {
			Dismiss();
			Price price = new Price();
			// The cost is the current restartPrice in the Moneys currency, read before
			// CalculateRestartPrice raises it.
			price.SetManual(PriceLibrary.CURRENCY[(int)Currency.Moneys], Player.Contollers.level.restartPrice);
			UserData.instance.money.SubtractMoney(price);
			CalculateRestartPrice();

			Reincarnation();
		});

		forMoneyWideBtn.onClick.AddListener(delegate {
			Dismiss();
			Price price = new Price();
			price.SetManual(PriceLibrary.CURRENCY[(int)Currency.Moneys], Player.Contollers.level.restartPrice);
			UserData.instance.money.SubtractMoney(price);
			CalculateRestartPrice();

			Reincarnation();
		});
		
		buffBtn.onClick.AddListener(delegate {
			Dismiss();
			// Adding -1 spends one Heart buff.
			UserData.instance.buffs.AddCount((int)Buffs.Heart, -1);
			Reincarnation();
		});

		buffWideBtn.onClick.AddListener(delegate {
			Dismiss();
			UserData.instance.buffs.AddCount((int)Buffs.Heart, -1);
			Reincarnation();
		});

		base.Initialize();
		AudioManager.instance.PlaySound(AudioClips.FailWindow, false);
	}

	public override void Present(params object[] completion)
	{
		base.Present(completion);
		SaveButtons buttons = (SaveButtons)completion[0];
		Debug.Log("Present buttons : " + buttons);

		// Only exact matches are handled. Pairs of flags use the narrow buttons and single flags
		// use the wide ones. All three flags together, or None, fall to the error branch and show
		// no button.
		switch (buttons) {
			case SaveButtons.Free | SaveButtons.Buff:
				freeBtn.gameObject.SetActive(true);
				buffCount.text = UserData.instance.buffs.GetCount((int)Buffs.Heart).ToString();
				buffBtn.gameObject.SetActive(true);
				break;
			case SaveButtons.Free | SaveButtons.ForMoney:
				forMoneyText.text = Player.Contollers.level.restartPrice.ToString();
				freeBtn.gameObject.SetActive(true);
				forMoneyBtn.gameObject.SetActive(true);
				break;
			case SaveButtons.ForMoney | SaveButtons.Buff:
				forMoneyText.text = Player.Contollers.level.restartPrice.ToString();
				forMoneyBtn.gameObject.SetActive(true);
				buffCount.text = UserData.instance.buffs.GetCount((int)Buffs.Heart).ToString();
				buffBtn.gameObject.SetActive(true);
				break;
			case SaveButtons.Free:
				freeWideBtn.gameObject.SetActive(true);
				break;
			case SaveButtons.Buff:
				buffCountWide.text = UserData.instance.buffs.GetCount((int)Buffs.Heart).ToString();
				buffWideBtn.gameObject.SetActive(true);
				break;
			case SaveButtons.ForMoney:
				forMoneyWideText.text = Player.Contollers.level.restartPrice.ToString();
				forMoneyWideBtn.gameObject.SetActive(true);
				break;
			default:
				Debug.LogError("Can't present save window, for this buttons combinations");
				break;
		}
	}

	private void Reincarnation()
	{
		// The incremented count is what the resurrect quest receives, so the first restart reports
		// 1.
		Player.Contollers.level.restartCount++;
		QuestManager.instance.ReportRessurectQuest(Player.Contollers.level.restartCount);
		
		bool isSpecialEventVisible = false;
		// Only obstacles currently rendered by a camera are touched. Visible ones are recycled,
		// except those tagged SpecialEventObj, whose presence is passed on to the character
		// instead.
		Obstacle[] obstacles = FindObjectsOfType<Obstacle>();
		for (int i = 0; i < obstacles.Length; i++) {
			if (obstacles[i].renderer.isVisible) {
				if (obstacles[i].tag != "SpecialEventObj") {
					obstacles[i].gameObject.Recycle();
				} else {
					isSpecialEventVisible = true;
				}
			}
		}

		// Clears the hole state and puts the animator back into running from Idle before the
		// character restarts.
		Player.Contollers.character.animator.SetBool("inHole", false);
		Player.Contollers.character.animator.SetBool("isRunning", true);
		Player.Contollers.character.animator.Play("Idle");
		Player.Contollers.character.Reincarnation(isSpecialEventVisible);

		Player.Contollers.ui.SetPauseBtnState(true);
		
		Dismiss();
	}
	
	private void CalculateRestartPrice()
	{
		// Each paid restart raises the price of the next one; for example, a price of 100 with a
		// delta of 50 charges 100 now and 150 next time.
		Player.Contollers.level.restartPrice += Controls.instance.restartDeltaPrice;
	}
}
