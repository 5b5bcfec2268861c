// Stands in for the Facebook SDK for Unity: its result and delegate types and the Graph API methods.
namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public class FBResult
	{
		public string Text { get; private set; }
		public string Error { get; private set; }

		public FBResult(string text, string error = null)
		{
			Text = text;
			Error = error;
		}
	}
}
