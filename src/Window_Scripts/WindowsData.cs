/*
 * Holds the window prefabs assigned in the inspector, one Transform per window kind. They are
 * grouped in a serializable class so they show and save as the single prefabs field of
 * WindowsData.
 */
using UnityEngine;
using Garmerel.UI;

[System.Serializable]
public class WindowPrefabs
{
	public Transform settings;

	public Transform alert;
	public Transform confirm;
	public Transform confirmTextBtn;
	public Transform update;
	public Transform rate;
	public Transform guide;
	
	public Transform locationInfo;
	public Transform locationLockInfo;
	
	public Transform result;
	public Transform savePanel;
	public Transform pausePanel;
	public Transform newRecordBubble;
	public Transform beaaaBubble;

	public Transform questBubble;
	public Transform news;
	public Transform questsWindow;
	public Transform locationUnlocked;
}

public class WindowsData : MonoBehaviour
{
	public WindowPrefabs prefabs;
}
