/*
 * Loads news items from a JSON array and shows them in order through WindowsDelegate, each one's
 * callback showing the next until done runs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

// News from the sync answer, shown one after another
public class NewsManager
{
	private static NewsManager _instance;

	public static NewsManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new NewsManager();
			return _instance;
		}
	}

	private List<NewsData> news = new List<NewsData>();

	public void Load(JToken source)
	{
		// Earlier news is dropped even when source is null.
		news.Clear();
		if (source == null)
			return;

		foreach (JToken item in source)
		{
			news.Add(new NewsData(item));
		}
	}

	public void ShowNews(Action done)
	{
		if (news.Count == 0)
		{
			done();
			return;
		}

		NewsData data = news[0];
		news.RemoveAt(0);
		WindowsDelegate.instance.ShowNews(data, () => ShowNews(done));
	}
}
