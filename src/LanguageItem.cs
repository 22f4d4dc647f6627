/*
 * A text element bound to a message key. UpdateLanguage copies the PlayerPrefs string stored under
 * the enum member's name into the TextMesh; for example, Message.hudScore reads the key
 * "hudScore". If a controller is set, it also sends the controller UpdateComplexText so
 * placeholders get filled.
 */
using UnityEngine;

public class LanguageItem : MonoBehaviour {
    public enum Message { none, videoPrompt, explorePrompt, menuCoins, menuHighScore, shopRandom, hudScore, oldHighScore, newHighScore, newScore, bubbleHelp, bubbleNewBest, bubbleNewCharacter, bubbleNewLocation, bubbleBadLuck, bubbleFreeCoins, scoreLineName, scoreLineUnit, bubbleBeatFriend, bubbleTryBeat, bubbleExploreSoon, menuButtonBack, menuButtonInstructions, menuButtonLanguage, menuButtonGames, menuButtonCredits, menuButtonRestore, instructionControls, instructionObjective, instructionBubbles, instructionDangers, instructionPickups, instructionCoins }
    public Message MyMessage = Message.none;
    TextMesh textMesh;
    Renderer textMeshRenderer;
    public Transform ComplexTextController;
    private const string updateComplexText = "UpdateComplexText";
    void Awake ()
    {
        textMesh = GetComponent<TextMesh>();
        // An item with neither a message nor a controller is only logged in Awake, and
        // UpdateLanguage then does nothing for it.
        if (MyMessage == Message.none && !ComplexTextController)
            Debug.Log(transform.parent.name + "/" + name + " has no message and no complex text controller");
    }
    public void UpdateLanguage ()
    {
        // With Message.none, the TextMesh text is left as it is and only the controller runs.
        if (MyMessage != Message.none)
            textMesh.text = PlayerPrefs.GetString(MyMessage.ToString());
        if ( ComplexTextController )
            ComplexTextController.SendMessage(updateComplexText);
    }
}
