/*
 * Alert window: Present fills the title and body from its arguments, and the close button
 * dismisses it.
 */
using UnityEngine;
using UnityEngine.UI;
using Garmerel.UI;

public class AlertWindow : Window
{
	[SerializeField]
	Text title;
	[SerializeField]
	Text description;
	[SerializeField]
	Button closeBtn;

	protected override void Initialize ()
	{
		closeBtn.onClick.AddListener(() =>
		{
			Dismiss();
		});
	}

	public override void Present (params object[] completion)
	{
		base.Present(completion);

		// Index 0 is the title and index 1 the description.
		title.text = (string)completion[0];
		description.text = (string)completion[1];
    	}
}
