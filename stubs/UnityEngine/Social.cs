// Stand-in for Unity's Social API (not Unity's code): the local user signs in through the stand-in player, StandIn.Services.Player.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser { get; } = new StandInLocalUser();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(System.Action<bool> callback);
	}

	internal class StandInLocalUser : ILocalUser
	{
		public void Authenticate(System.Action<bool> callback)
		{
			StandIn.Engine.Later(() =>
			{
				StandIn.Services.SignedIn = StandIn.Services.Player;
				callback(StandIn.Services.Player != null);
			});
		}
	}
}
