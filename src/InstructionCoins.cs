/*
 * Fills this instruction text from the localized template stored in PlayerPrefs, replacing the
 * coin tag with 50. For Russian it also inserts the currency word from RussianValue. LanguageItem
 * calls UpdateComplexText by name through SendMessage.
 */
using UnityEngine;

public class InstructionCoins : MonoBehaviour {
    private TextMesh textMesh;

    private const string instructionCoins = "instructionCoins", russianTag = "<russianCurrency1>", coinTag = "<coins>";

    LanguageManager languageManager;

    void Awake ()
    {
        languageManager = FindObjectOfType<LanguageManager>();
        textMesh = GetComponent<TextMesh>();
    }

    void UpdateComplexText ()
    {
        if (languageManager.CurrentLanguage == SystemLanguage.Russian)
        {
            textMesh.text = PlayerPrefs.GetString(instructionCoins).Replace(coinTag, 50.ToString()).Replace(russianTag, languageManager.RussianValue(true, 50));
        }
        else
        {
            textMesh.text = PlayerPrefs.GetString(instructionCoins).Replace(coinTag, 50.ToString());
        }
    }
}
