/*
 * Creates full-screen panels from the prefabs in PanelsData and tracks the single presented one.
 * Each Show method instantiates a prefab under the scene's Canvas and calls Present. Panel.Present
 * then calls SetPanelRef, which dismisses the previous panel and any presented windows before
 * recording the new one. The static instance is set in Awake, so it can be used only after this
 * object has awoken.
 */
using UnityEngine;
using PFExtensions;
using Garmerel.UI;

[RequireComponent(typeof(PanelsData))]
public class PanelsDelegate : MonoBehaviour
{
	private PanelPrefabs panelsData;

	private Canvas canvas;

	/// <summary>
	/// The panel recorded by the latest SetPanelRef; Window.Dismiss shows it again when a top-level
	/// window closes.
	/// </summary>
	private Panel presented;
	public static PanelsDelegate instance { get; private set; }
	
	private PanelsDelegate() { }

	private void Awake()
	{
		instance = this;
		panelsData = GetComponent<PanelsData>().prefabs;
	}

	public void SetPanelRef(Panel panel)
	{
		// Dismissing an animated panel only starts its hide animation, so the old panel can still
		// exist briefly while the new one appears.
		if (presented != null) {
			DismissPanel(presented);
		}
		presented = null;

		WindowsDelegate.instance.DismissPresented();

		presented = panel;

		MenuUI.ShowBackButton();
	}

	public Panel GetPresentedPanel()
	{
		return presented;
	}

	public void DismissPanel(Panel panel)
	{
		panel.Dismiss();
	}

	public void ShowLocations()
	{
		GameObject panelObject = InstantiatePanel(panelsData.locations);
		Panel panel = panelObject.GetComponent<Panel>();
		panel.Present();
	}

	public void ShowBankCoins()
	{
		AudioManager.instance.PlaySound(AudioClips.BankButton, false);

		GameObject tableObject = InstantiatePanel(panelsData.bankCoins);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}
	
	public void ShowBankMoneys()
	{
		AudioManager.instance.PlaySound(AudioClips.BankButton, false);

		GameObject tableObject = InstantiatePanel(panelsData.bankMoneys);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowBoosts()
	{
		GameObject tableObject = InstantiatePanel(panelsData.boostsPanel);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowSkins()
	{
		GameObject tableObject = InstantiatePanel(panelsData.appearancesPanel);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowBuffs()
	{
		GameObject tableObject = InstantiatePanel(panelsData.skillsPanel);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}
	

	public void ShowTopList()
	{
		GameObject tableObject = InstantiatePanel(panelsData.topFriends);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowQuests()
	{
		GameObject tableObject = InstantiatePanel(panelsData.quests);
		Panel panel = tableObject.GetComponent<Panel>();
		panel.Present();
	}

	public void ShowAuthPanel()
	{
		GameObject tableObject = InstantiatePanel(panelsData.authPanel);
		Panel panel = tableObject.GetComponent<Panel>();
		panel.Present();
	}
	
	private GameObject InstantiatePanel(Transform prefab)
	{
		// Instantiating already runs the panel's Awake, and so its Initialize, before Present is
		// called.
		Transform panelTransform = Instantiate(prefab) as Transform;
		// The Canvas is looked up by name once and then cached, so an object named Canvas must
		// exist in the scene.
		if (canvas == null) {
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}
		panelTransform.SetParent(canvas.transform);
		// SetParent keeps the world transform by default, so local position and scale are reset to
		// center the panel at unit scale.
		panelTransform.localPosition = Vector3.zero;
		panelTransform.localScale = Vector3.one;
		return panelTransform.gameObject;
	}
}
