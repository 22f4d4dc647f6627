// Stand-in for the VoxelBusters native plug-in's dialogs (not the plug-in's code): printed, open until StandIn.Services.Answer presses a button.
using StandIn;

namespace VoxelBusters.NativePlugins
{
	public class UI
	{
		public delegate void AlertDialogCompletion(string buttonPressed);

		public void ShowAlertDialogWithSingleButton(string title, string message, string button, AlertDialogCompletion onCompletion)
		{
			ShowAlertDialogWithMultipleButtons(title, message, new[] { button }, onCompletion);
		}

		public void ShowAlertDialogWithMultipleButtons(string title, string message, string[] buttons, AlertDialogCompletion onCompletion)
		{
			Engine.Print("dialog: " + title + " | " + (message ?? "").Replace('\n', ' ').Trim() + " | " + string.Join(", ", buttons));
			Services.Dialogs.Add((buttons, onCompletion));
		}
	}
}
