using UnityEngine;
using PFExtensions;
using Garmerel.UI;

[RequireComponent(typeof(PanelsData))]
public class PanelsDelegate : MonoBehaviour
{
	private PanelPrefabs panelsData;

	private Canvas canvas;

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
		GameObject panelObject = InstantiateWindow(panelsData.locations);
		Panel panel = panelObject.GetComponent<Panel>();
		panel.Present();
	}

	public void ShowBankCoins()
	{
		AudioManager.instance.PlaySound(AudioClips.BankButton, false);

		GameObject tableObject = InstantiateWindow(panelsData.bankCoins);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}
	
	public void ShowBankMoneys()
	{
		AudioManager.instance.PlaySound(AudioClips.BankButton, false);

		GameObject tableObject = InstantiateWindow(panelsData.bankMoneys);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowBoosts()
	{
		GameObject tableObject = InstantiateWindow(panelsData.boostsPanel);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowSkins()
	{
		GameObject tableObject = InstantiateWindow(panelsData.appearancesPanel);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowBuffs()
	{
		GameObject tableObject = InstantiateWindow(panelsData.skillsPanel);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}
	

	public void ShowTopList()
	{
		GameObject tableObject = InstantiateWindow(panelsData.topFriends);
		Panel table = tableObject.GetComponent<Panel>();
		table.Present();
	}

	public void ShowQuests()
	{
		GameObject tableObject = InstantiateWindow(panelsData.quests);
		Panel panel = tableObject.GetComponent<Panel>();
		panel.Present();
	}

	public void ShowAuthPanel()
	{
		GameObject tableObject = InstantiateWindow(panelsData.authPanel);
		Panel panel = tableObject.GetComponent<Panel>();
		panel.Present();
	}
	
	private GameObject InstantiateWindow(Transform prefab)
	{
		Transform windowTransform = Instantiate(prefab) as Transform;
		if (canvas == null) {
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}
		windowTransform.SetParent(canvas.transform);
		windowTransform.localPosition = Vector3.zero;
		windowTransform.localScale = Vector3.one;
		return windowTransform.gameObject;
	}
}
