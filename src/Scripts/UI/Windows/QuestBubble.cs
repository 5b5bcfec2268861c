/*
 * Plays the bubble sound on start and pins the bubble at anchored position (-150, 240).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Garmerel.UI;

public class QuestBubble : Window {

    [SerializeField]
    private Image questImg;

    // Use this for initialization
    void Start () {

        AudioManager.instance.PlaySound(AudioClips.RamBubble, false);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(-150f, 240f);
    }
}
