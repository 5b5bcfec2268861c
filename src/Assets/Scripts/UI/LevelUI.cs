/*
 * In-level HUD that shows score, coin count and a stamina bar and decides what follows the
 * player's death. Awake subscribes to the player state and money events, and OnDestroy removes
 * both subscriptions. While the game isn't paused, FixedUpdate drains stamina in timed steps, and
 * the public stamina calls start lerps that UpdateStaminaBar animates. On death it picks save
 * options and opens the save or result window one second later.
 */
using UnityEngine;
using UnityEngine.UI;

using Garmerel.UI;

public class LevelUI : UIScene
{
	[SerializeField]
	private Button pauseBtn;
	[SerializeField]
	private Button settingsBtn;
	[SerializeField]
	private Text scoreLabel;
	[SerializeField]
	private Text cointsLabel;
	[SerializeField]
	private Image staminaBar;
	[SerializeField]
	private GameObject staminaActivator;
	
	private int cointsScore;
	private float staminaBarSpeed = 1.0f;
	private float staminaBarDuration = 1.0f;
	private bool decreaseStamina;
	private bool increaseStamina;
	/// <summary>
	/// Shared by both lerps, so it holds the start time of whichever stamina call ran last.
	/// </summary>
	private float startLerpTime;
	private float staminaValue;
	private float tempVerticalSpeed;
	private float prevStaminaVal;
	/// <summary>
	/// Seconds until the next automatic stamina drop; IncreaseStamina resets it to
	/// staminaDelayTimer, which delays the drain after a pickup.
	/// </summary>
	private float cabbageTimer;
	
	private LevelUI(){ }
	
	private void Awake()
	{
		AudioManager.instance.PlayLevelMusic();
		pauseBtn.onClick.AddListener(() => {
			WindowsDelegate.instance.ShowPause();
			Player.Contollers.level.SetPause(true);
			SetSettingsBtnState(true);
		});
		settingsBtn.onClick.AddListener(() => {
			WindowsDelegate.instance.ShowSettings();
		});
		
		Player.Contollers.state.onStateChange += OnStateChange;
		UserData.instance.money.onMoneyChange += OnMoneyChange;
		
		OnMoneyChange();
		SetScore(0);
	}

	private void FixedUpdate()
	{
		if (!Player.Contollers.level.isPause)
		{
			UpdateStaminaBar();
		}
	}
	
	private void OnDestroy()
	{
		UserData.instance.money.onMoneyChange -= OnMoneyChange;
		Player.Contollers.state.onStateChange -= OnStateChange;
	}
	
	public void SetScore(int val)
	{
		scoreLabel.text = val.ToString();
	}
	
	public void SetCoints(int val)
	{
		cointsScore = val;
		cointsLabel.text = cointsScore.ToString();
	}
	
	private void OnStateChange(PlayerState state)
	{
		if (state == PlayerState.Die)
		{
			SetPauseBtnState(false);
			Player.Contollers.character.Die();
			
			CheckSaveWinConditions();
		}
	}
	
	/// <summary>
	/// Builds a flag set. With a heart buff available and owned, Buff is always set, plus Free if
	/// the free revive is unused or else ForMoney if the restart price is covered. Without one,
	/// Free and ForMoney are checked independently. Any flag opens the save window; otherwise the
	/// result window opens.
	/// </summary>
	private void CheckSaveWinConditions()
	{
		SaveButtons result = SaveButtons.None;
		
		if (Player.Contollers.character.heartBuffAvailable && UserData.instance.buffs.GetCount((int)Buffs.Heart) > 0)
		{
			result = SaveButtons.Buff;
			
			if (!Player.Contollers.level.isUseFreeReincarnation)
				result |= SaveButtons.Free;
			else
			{
				Price price = new Price();
				price.SetManual(PriceLibrary.CURRENCY[1], Player.Contollers.level.restartPrice);
				if (UserData.instance.money.TestCovers(price))
					result |= SaveButtons.ForMoney;
			}
		}
		else
		{
			if (!Player.Contollers.level.isUseFreeReincarnation)
				result |= SaveButtons.Free;

			Price price = new Price();
			price.SetManual(PriceLibrary.CURRENCY[1], Player.Contollers.level.restartPrice);
			if (UserData.instance.money.TestCovers(price))
			{
				if (result != SaveButtons.None)
					result |= SaveButtons.ForMoney;
				else
					result = SaveButtons.ForMoney;
			}
		}
			
		if (result != SaveButtons.None)
		{
			InvokeSaveWindow(result);
		}
		else
		{
			InvokeResultWindow();
		}
	}
	
	private void OnMoneyChange()
	{
		SetCoints(UserData.instance.money.GetCount(PriceLibrary.CURRENCY[0]));
	}
	
	private void UpdateStaminaBar()
	{
		if (cabbageTimer > 0)
		{
			cabbageTimer -= Time.deltaTime;
		}
		
		// Each drop subtracts staminaDelta, and a remainder below one delta snaps to zero: 0.25
		// with a delta of 0.2 gives 0.05, which becomes 0.
		if (cabbageTimer <= 0 && Player.Data.stamina > 0)
		{	
			float v = Player.Data.stamina - Player.Contollers.level.staminaDelta;
			if (v < Player.Contollers.level.staminaDelta)
				v = 0;
			DecreaseStamina(v, 0.5f);
			cabbageTimer = Controls.instance.staminaDecreaseTimer;
		}
		
		//BAR DECREASE	
		if (decreaseStamina &&  staminaBar.fillAmount > staminaValue)
		{
			// Lerps from the value before the drop to the target over the given duration, while
			// verticalSpeed eases toward startSpeed.
			staminaBar.fillAmount = Mathf.Lerp(prevStaminaVal, staminaValue, (Time.time - startLerpTime)*staminaBarSpeed/staminaBarDuration);
			Player.Contollers.character.verticalSpeed = Mathf.SmoothDamp(Player.Contollers.character.verticalSpeed, Player.Data.startSpeed, ref tempVerticalSpeed, Player.Contollers.character.godDuration);
		}
		else
		{
			decreaseStamina = false;
		}
		
		if (increaseStamina &&  staminaBar.fillAmount < staminaValue)
		{
			// Lerps from the current fill toward the target with a growing factor, so the bar
			// closes the gap faster over time.
			staminaBar.fillAmount = Mathf.Lerp(staminaBar.fillAmount, staminaValue, (Time.time - startLerpTime)*staminaBarSpeed);
		}
		else
		{
			increaseStamina = false;
		}
	}
	
	public void IncreaseStamina()
	{ 
		// At full stamina (1 or more) the character enters bubble mode.
		if (Player.Data.stamina >= 1)
		{
			Player.Contollers.character.BubbleMode();
		}
		
		startLerpTime = Time.time;
		staminaValue = Player.Data.stamina;
		increaseStamina = true;
		
		cabbageTimer = Controls.instance.staminaDelayTimer;
	}
	
	public void DecreaseStamina(float value, float duration = 1.0f)
	{
		// Decreases are ignored once stamina is at or below 0.04.
		if (Player.Data.stamina > 0.04f)
		{
			startLerpTime = Time.time;
			staminaValue = value;
			prevStaminaVal = Player.Data.stamina;
			staminaBarDuration = duration;
			Player.Data.stamina = value;
			decreaseStamina = true;
		}
	}
	
	public void SetPauseBtnState(bool state)
	{
		pauseBtn.interactable = state;
	}
	
	public void SetSettingsBtnState(bool state)
	{
		// The pause and settings buttons are never shown together.
		pauseBtn.gameObject.SetActive(!state);
		settingsBtn.gameObject.SetActive(state);
	}
	
	private void InvokeSaveWindow(SaveButtons buttons)
	{
		// Both windows open one second after death, through the Invoke extension.
		this.Invoke(1.0f, WindowsDelegate.instance.ShowSave, buttons);
	}
	
	private void InvokeResultWindow()
	{
		this.Invoke(1.0f, WindowsDelegate.instance.ShowResult);
	}
}
