// Stand-in for the platforms behind the native plug-ins (not their code): the host's handle on the player, friends, dialogs and purchases.
using System;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

namespace StandIn
{
	public static class Services
	{
		/// <summary>The player who signs in (the start's --player); null = none.</summary>
		public static string Player;
		/// <summary>Friend name -> score, on every leaderboard (the start's --friend NAME=SCORE).</summary>
		public static Dictionary<string, long> FriendScores = new Dictionary<string, long>();

		internal static string SignedIn;
		/// <summary>Leaderboard id -> player -> best kept on the service (the start's --player NAME=SCORE on High Score).</summary>
		public static readonly Dictionary<string, Dictionary<string, long>> Scores = new Dictionary<string, Dictionary<string, long>>();
		internal static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		internal static readonly HashSet<string> Paid = new HashSet<string>();
		internal static readonly List<(string[] Buttons, UI.AlertDialogCompletion Done)> Dialogs = new List<(string[], UI.AlertDialogCompletion)>();

		/// <summary>Presses the button labelled so on the oldest open dialog that has it.</summary>
		public static void Answer(string label)
		{
			int i = Dialogs.FindIndex(d => Array.IndexOf(d.Buttons, label) >= 0);
			if (i < 0)
			{
				Engine.Print("answer: no open dialog has the button " + label);
				return;
			}
			UI.AlertDialogCompletion done = Dialogs[i].Done;
			Dialogs.RemoveAt(i);
			if (done != null)
				done(label);
		}

		public static void Reset()
		{
			Player = null;
			FriendScores.Clear();
			SignedIn = null;
			Scores.Clear();
			Progress.Clear();
			Paid.Clear();
			Dialogs.Clear();
			Billing.ClearEvents();
		}

		internal static void MarkPaid(string productId)
		{
			Paid.Add(productId);
		}
	}
}
