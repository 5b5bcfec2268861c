/*
 * Shows an update notice whose title, description and update-button label come from Present. Close
 * dismisses it, and the update button only writes a log line.
 */
using Garmerel.UI;
using UnityEngine;
using UnityEngine.UI;

public class UpdateWindow : Window
{
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text description;
	[SerializeField]
	private Button closeBtn;
	[SerializeField]
	private Button updateBtn;

	protected override void Initialize()
	{
		closeBtn.onClick.AddListener(delegate {
			Dismiss();
		});

		updateBtn.onClick.AddListener(delegate {
			UpdateGame();
		});
	}

	public override void Present(params object[] completion)
	{
		base.Present(completion);
		// Expects three string arguments in this order; fewer arguments throw, and non-string
		// values fail the cast.
		title.text = (string)completion[0];
		description.text = (string)completion[1];
		updateBtn.GetComponentInChildren<Text>().text = (string)completion[2];
	}

	private void UpdateGame()
	{
		Debug.Log("Open game in market");
	}
}
