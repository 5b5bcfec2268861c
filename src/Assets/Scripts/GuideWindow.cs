/*
 * Paged guide window. The previous and next buttons step a page counter and write it into the
 * description, and the close button dismisses.
 */
using UnityEngine;
using UnityEngine.UI;
using Garmerel.UI;

public class GuideWindow : Window
{
	[SerializeField]
	Text title;
	[SerializeField]
	Text description;

	[SerializeField]
	Button prevPageBtn;
	[SerializeField]
	Button nextPageBtn;

	[SerializeField]
	Button closeBtn;

	/// <summary>
	/// This is the current page, kept between 0 and 5 by PrevPage and NextPage.
	/// </summary>
	int pageIndex = 0;

	protected override void Initialize ()
	{
		closeBtn.onClick.AddListener(delegate()
		{
			Dismiss();
		});

		prevPageBtn.onClick.AddListener(delegate()
		{
			PrevPage();
		});

		nextPageBtn.onClick.AddListener(delegate()
		{
			NextPage();
		});
	}

	public override void Present(params object[] completion)
	{
		base.Present(completion);
	}

	void PrevPage()
	{
		if (pageIndex > 0)
		{
			pageIndex--;
			description.text = pageIndex.ToString();
		}
	}

	void NextPage()
	{
		// 5 is the last page index, so there are six pages in total.
		if (pageIndex < 5)
		{
			pageIndex++;
			description.text = pageIndex.ToString();
		}
    	}
}
