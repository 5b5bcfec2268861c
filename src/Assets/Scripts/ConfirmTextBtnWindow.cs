/*
 * Confirmation window with custom button labels. Present takes a title, a description, an
 * Action<bool> callback and then the cancel and confirm labels, in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using Garmerel.UI;
using System;

public class ConfirmTextBtnWindow : Window
{
	[SerializeField]
	Text title;
	[SerializeField]
	Text description;
	[SerializeField]
	Button cancelBtn;
	[SerializeField]
	Button confirmBtn;

	protected override void Initialize ()
	{
	}

	public override void Present (params object[] completion)
	{
		base.Present(completion);
		
		title.text = (string)completion[0];
		description.text = (string)completion[1];

		// The callback may be null. Cancel reports false and then dismisses, while confirm reports
		// true without dismissing.
		Action<bool> callback = (Action<bool>)completion[2];

		cancelBtn.onClick.AddListener(() =>
			{
				if (callback != null)
					callback(false);
				Dismiss();
			});
		confirmBtn.onClick.AddListener(() =>
			{
				if (callback != null)
					callback(true);
			});

		cancelBtn.GetComponentInChildren<Text>().text = (string)completion[3];
		confirmBtn.GetComponentInChildren<Text>().text = (string)completion[4];
	}
}
