/*
 * Switches the game's text language. SetLanguage copies each known string ID's translation from
 * the chosen button's text asset into PlayerPrefs, puts the new font on the scene's TextMeshes,
 * asks every LanguageItem to refresh, and shifts the texts vertically by the font's offset. Awake
 * gathers the texts, items and buttons and, on first launch, stores a button index derived from
 * the system language; Start then applies that button. RussianValue picks the coin word form for a
 * Russian count.
 */
using UnityEngine;

public class LanguageManager : MonoBehaviour {

	// from language xml
	private const string postTagSymbols = ": ";
	private const string emptyString = "";
	private const string lineBreak = "<br>";
	private const string newLine = "\n";
	private const string noTranslation = "No translation";

	public SystemLanguage CurrentLanguage;
	private LanguageItem[] languageItems;
	public TextAsset CurrentTextFile;

	public Font CurrentFont;
	private TextMesh[] allText;
	private Renderer[] allTextRenderers;
	public float CurrentTextOffset;

	// General
	private readonly string[] stringIDs = new string[] {
		"videoPrompt",
		"explorePrompt",
		"menuCoins",
		"menuHighScore",
		"shopRandom",
		"hudScore",
		"oldHighScore",
		"newHighScore",
		"newScore",
		"bubbleHelp",
		"bubbleNewBest",
		"bubbleNewCharacter",
		"bubbleNewLocation",
		"bubbleBadLuck",
		"bubbleFreeCoins",
		"scoreLineName",
		"scoreLineUnit",
		"bubbleBeatFriend",
		"bubbleTryBeat",
		"bubbleExploreSoon",
		"menuButtonBack",
		"menuButtonInstructions",
		"menuButtonLanguage",
		"menuButtonGames",
		"menuButtonCredits",
		"menuButtonRestore",
		"instructionControls",
		"instructionObjective",
		"instructionBubbles",
		"instructionDangers",
		"instructionPickups",
		"instructionCoins"};

	//For dealing with russian grammar
	private const string keepFont = "KeepFont";
	private CoinManager coinManager;
	private LanguageButton[] buttons;
	private const string languagePref = "LanguagePref";
	/// <summary>
	/// Character size at which a FontOffset applies unscaled; TextPush divides by it, so larger
	/// text moves proportionally further.
	/// </summary>
	private const float defaultCharacterScale = 0.034f;

	//Russian
	private const string r1 = "1";
	private const string r2 = "2";
	private const string r3 = "3";
	private const string r4 = "4";
	private const string rB0A = "МОНЕТУ";
	private const string rB0B = "МОНЕТА";
	private const string rB1 = "МОНЕТЫ";
	private const string rB2 = "МОНЕТ";


	void Awake(){
		coinManager = FindObjectOfType<CoinManager>();
		allText = FindObjectsOfType<TextMesh>();
		allTextRenderers = new Renderer[allText.Length];
		for (int i = 0; i < allText.Length; i++) {
			allTextRenderers[i] = allText[i].GetComponent<Renderer>();
		}
		languageItems = FindObjectsOfType<LanguageItem>();
		LanguageButton[] tempButtons = FindObjectsOfType<LanguageButton>();
		buttons = new LanguageButton[tempButtons.Length];
		for (int i = 0; i < tempButtons.Length; i++) {
			// Buttons are stored at their own MyIndex, so indices must be unique and run from zero
			// to the button count minus one; the stored language preference is used as this index
			// in Start.
			buttons[tempButtons[i].MyIndex] = tempButtons[i];
		}
		tempButtons = null;

		//get playerprefs
		if(!PlayerPrefs.HasKey(languagePref)){
			Debug.Log ("Detected system language "+Application.systemLanguage);
			int newLang;
			// The number chosen here is a button index, not a SystemLanguage value; unlisted
			// languages fall back to 0, and both simplified and generic Chinese map to 11.
			if(Application.systemLanguage == SystemLanguage.Swedish){
				newLang = 1;
			}else if(Application.systemLanguage == SystemLanguage.German){
				newLang = 2;
			}else if(Application.systemLanguage == SystemLanguage.French){
				newLang = 3;
			}else if(Application.systemLanguage == SystemLanguage.Spanish){
				newLang = 4;
			}else if(Application.systemLanguage == SystemLanguage.Russian){
				newLang = 5;
			}else if(Application.systemLanguage == SystemLanguage.Finnish){
				newLang = 6;
			}else if(Application.systemLanguage == SystemLanguage.Italian){
				newLang = 7;
			}else if(Application.systemLanguage == SystemLanguage.Portuguese){
				newLang = 8;
			}else if(Application.systemLanguage == SystemLanguage.Japanese){
				newLang = 9;
			}else if(Application.systemLanguage == SystemLanguage.Korean){
				newLang = 10;
			}else if(Application.systemLanguage == SystemLanguage.ChineseTraditional){
				newLang = 12;
			}else if(Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese){
				newLang = 11;
			}else{
				newLang = 0;
			}
			// Written only when the key is missing, so an existing stored index is never
			// overwritten here.
			PlayerPrefs.SetInt (languagePref, newLang);
		}
	}

	private void AdjustText(LanguageButton button){
		// Texts are moved by the change from the last language's offset, so switching back puts
		// them back; no change skips the loop.
		CurrentTextOffset = button.FontOffset - CurrentTextOffset;
		if (CurrentTextOffset != 0f) {
			for (int i = 0; i < allText.Length; i++) {
				TextPush(allText[i]);
			}
		}
		CurrentTextOffset = button.FontOffset;
	}

	public void TextPush(TextMesh text){
		// Example: an offset of 0.017 on text with characterSize 0.068 gives 0.017 / 0.034 * 0.068
		// = 0.034 world units upward.
		float real = CurrentTextOffset / defaultCharacterScale * text.characterSize; 
		text.transform.Translate(Vector3.up * real, Space.World);
	}


	void Start () {
		// Runs after Awake has stored a preference, so this always finds an index into buttons.
		SetLanguage(buttons[PlayerPrefs.GetInt(languagePref)]);
	}

	private void GetStrings(){
		// Each line is expected as "id: text"; e.g. "hudScore: SCORE" stores "SCORE" under
		// hudScore, and "<br>" markers become real newlines.
		string[] lines = CurrentTextFile.text.Split ('\n');
		for (int j = 0; j < stringIDs.Length; j++) {
			bool found = false;
			// All lines are scanned, so if several contain the same "id: " prefix, the last one
			// wins.
			for (int i = 0; i < lines.Length; i++) {
				if (lines[i].Contains(stringIDs[j]+postTagSymbols)) {
					found = true;
					if(lines[i].Contains(lineBreak)){
						string str = lines[i].Replace(lineBreak, newLine);
						PlayerPrefs.SetString (stringIDs [j], str.Replace (stringIDs [j] + postTagSymbols, string.Empty));
					}else{
						PlayerPrefs.SetString (stringIDs [j], lines [i].Replace (stringIDs [j] + postTagSymbols, string.Empty));
					}

				}
			}
			if(!found){
				// IDs absent from the file get the fixed "No translation" text rather than keeping
				// the previous language's value.
				PlayerPrefs.SetString (stringIDs [j], noTranslation);
			}
		}
	}

	public void SetLanguage(LanguageButton button){
		CurrentLanguage = button.MyLanguage;
		CurrentTextFile = button.MyTextFile;
		// Strings are stored before the items refresh, so UpdateLanguage runs with the new
		// language's values already in PlayerPrefs.
		GetStrings ();
		CurrentFont = Resources.Load(button.MyFontName.ToString()) as Font;
		for (int i = 0; i < allText.Length; i++) {
			// A text keeps its font only if it is tagged KeepFont and the button asks for that;
			// every other text gets the new font and its material.
			if(!allText[i].CompareTag(keepFont) || !button.UseKeepFont){
				allText[i].font = CurrentFont;
				allTextRenderers[i].material = CurrentFont.material;
			}
		}
		for (int i = 0; i < languageItems.Length; i++) {
			languageItems[i].UpdateLanguage();
		}

		if (CurrentLanguage == SystemLanguage.Russian) {
			coinManager.UpdateCoinGui();
		}

		//For strangeness with other fonts - a bad hack, but it gets the job done.
		AdjustText (buttons[button.MyIndex]);
		
		// Frees assets that are no longer referenced, which can include the font just replaced,
		// then forces a collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	//This function translates a coin value to the correct translation for a coin word. Some languages have many ways to write a single word.
	//This function is nasty. I know. But it was easier than spending an hour wrapping my head around some new text system. It gets the job done.
	public string RussianValue(bool case1, int cashAmount){
		int grammarCase = 2;
		string cashStr = cashAmount.ToString();
		string secondToLast;
		if(cashStr.Length > 1){
			secondToLast = cashStr.Substring (cashStr.Length - 2);
		}else{
			secondToLast = "00";
		}
		string last = cashStr.Substring (cashStr.Length - 1);

		if(last == r1){
			// A final 1 selects the first form unless the tens digit is 1: 21 gives rB0A or rB0B,
			// while 11 and 111 stay at form 2 (rB2).
			if(cashStr.Length == 1 || secondToLast.Substring(0, 1) != "1"){
				grammarCase = 0;
			}
		}else if(last == r2 || last == r3 || last == r4){
			// Likewise a final 2, 3 or 4 gives rB1 (3, 24, 102) unless the tens digit is 1, so 12,
			// 13 and 14 give rB2.
			if(cashStr.Length == 1 || secondToLast.Substring(0, 1) != "1"){
				grammarCase = 1;
			}
		}else{
			grammarCase = 2;
		}

		if(grammarCase == 0){
			if(case1) return rB0A;
			return rB0B;
		}else if(grammarCase == 1){
			return rB1;
		}else if(grammarCase == 2){
			return rB2;
		}
		return "Error: No bend";
	}
}
