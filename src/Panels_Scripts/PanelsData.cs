/*
 * Holds the panel prefabs assigned in the inspector. PanelsDelegate reads the prefabs group in
 * Awake and instantiates panels from it.
 */
using UnityEngine;
using Garmerel.UI;
using System;
using PFExtensions;

[Serializable]
public class PanelPrefabs
{
	public Transform locations;
	public Transform bankCoins;
	public Transform bankMoneys;
	public Transform topFriends;
	public Transform quests;

	public Transform authPanel;
	public Transform boostsPanel;
	public Transform appearancesPanel;
	public Transform skillsPanel;
}

public class PanelsData : MonoBehaviour
{
	public PanelPrefabs prefabs;
}
