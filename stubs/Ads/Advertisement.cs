// Stand-in for the Unity Ads service (not its code): an ad is always ready and every ad shown plays to its end.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady()
		{
			return true;
		}

		public static void Show(ShowOptions options)
		{
			StandIn.Engine.Print("ad: playing video");
			StandIn.Engine.Later(() =>
			{
				StandIn.Engine.Print("ad: finished");
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Finished);
			});
		}
	}

	public class ShowOptions
	{
		public System.Action<ShowResult> resultCallback;
	}

	public enum ShowResult { Failed, Skipped, Finished }
}
