/*
 * On start, plays one of two show animations with even odds, plays the bubble sound and pins the
 * bubble's anchored position.
 */
using UnityEngine;
using Garmerel.UI;

public class BubbleInfo : Window {
	void Start()
	{
		if(Random.Range(0, 10) % 2 == 0)
			GetComponent<Animator>().Play("ShowLeft");
		else
			GetComponent<Animator>().Play("ShowRight");

		AudioManager.instance.PlaySound(AudioClips.RamBubble);

		GetComponent<RectTransform>().anchoredPosition = new Vector2(-150f, 240f);
	}
}
