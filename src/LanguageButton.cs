/*
 * Language buttons that share one parent. Start highlights the saved choice. Pushing a different
 * button highlights it, resets its siblings' text, fades the screen, saves its index after the
 * first 0.25 seconds and reloads the current scene after another 0.25 seconds.
 */
using UnityEngine;
using System.Collections;

public class LanguageButton : MonoBehaviour {
    public enum FontName { MoonFlowerBold, Frenchpress, Chigfont, UhBeeMiMi, NotoSansSC, NotoSansTC}

    public SystemLanguage MyLanguage;
    public TextAsset MyTextFile;
    public int MyIndex;
    public float FontOffset;
    public FontName MyFontName;
    public Color SelectedTextColor;
    public bool UseKeepFont;

    const float fadeTime = 0.25f;
    Renderer lang;
    ButtonFlash buttonFlash;
    ScreenFader fader;

    LanguageButton[] possibleSelections;
    private const string languagePref = "LanguagePref";

    void Awake()
    {
        lang = transform.FindChild("lang").GetComponent<Renderer>();
        fader = FindObjectOfType<ScreenFader>();
        buttonFlash = GetComponent<ButtonFlash>();
        possibleSelections = transform.parent.GetComponentsInChildren<LanguageButton>();
    }

    void Start()
    {
        // GetInt returns 0 when the key is unset, so the button with index 0 starts selected by
        // default.
        if (MyIndex == PlayerPrefs.GetInt(languagePref))
        {
            buttonFlash.StartSelected();
            lang.material.color = SelectedTextColor;


        }
    }

    void ButtonPushed()
    {
        if (MyIndex != PlayerPrefs.GetInt(languagePref))
        {
            StartCoroutine(FadeAndLoad());
        }
    }

    public void ResetText()
    {
        lang.material.color = Color.white;
    }
    IEnumerator FadeAndLoad()
    {
        for (int i = 0; i < possibleSelections.Length; i++)
        {
            if (possibleSelections[i] == this)
            {
                lang.material.color = SelectedTextColor;
            }
            else
            {
                possibleSelections[i].ResetText();
            }
        }
        fader.Fade(true, fadeTime, fadeTime);
        yield return new WaitForSeconds(fadeTime);
        PlayerPrefs.SetInt(languagePref, MyIndex);
        yield return new WaitForSeconds(fadeTime);
        Application.LoadLevel(Application.loadedLevel);
    }
}
