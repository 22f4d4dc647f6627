/*
 * Creates the score lines for a run. Either it makes one line at the player's stored high score,
 * or one line per friend score at or above that high score, merging equal consecutive scores into
 * a single line. Each build first destroys every active ScoreLine. Reset chooses the path: with an
 * authenticated player it asks APGameCenterManager for scores, and otherwise it builds the single
 * line. When more than one friend-score line is built, the friend line with the lowest score goes
 * to CommunicationManager as the next one to beat.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ScoreLines : MonoBehaviour
{

    /// <summary>
    /// Scores under 5 get no line.
    /// </summary>
    const int minimumScore = 5;
    /// <summary>
    /// Every line is placed at this x.
    /// </summary>
    const float depth = -0.5f;
    const string playerhighScoreString = "HighScore";
    /// <summary>
    /// Placeholder in the stored unit string that is replaced with the score number.
    /// </summary>
    const string depthTag = "<depth>";
    const string scoreLineName = "scoreLineName";
    const string scoreLineUnit = "scoreLineUnit";

    public ScoreLine Line;

    int playerHiScore;
    int lastLayedOutScore = 0;
    int nrOfEqualScores;

    TextMesh friendsText;

    APGameCenterManager gameCenterManager;
    public int NrOfLines;

    CommunicationManager communicationManager;

    void Awake()
    {
        communicationManager = FindObjectOfType<CommunicationManager>();
        gameCenterManager = FindObjectOfType<APGameCenterManager>();
    }

    void DeleteOldLines()
    {
        ScoreLine[] OldLines = FindObjectsOfType<ScoreLine>();

        for (int i = 0; i < OldLines.Length; i++)
        {
            // FindObjectsOfType skips inactive objects, so deactivating makes old lines invisible
            // to later searches this frame, before Destroy takes effect.
            OldLines[i].gameObject.SetActive(false);
            Destroy(OldLines[i].gameObject);
        }
    }

    public void MakeSingleLine()
    {
        DeleteOldLines();

        // A missing key reads as 0, which is below minimumScore, so no line is made.
        playerHiScore = PlayerPrefs.GetInt(playerhighScoreString);

        if (playerHiScore >= minimumScore)
        {
            ScoreLine newLine = Instantiate(Line);
            newLine.SetFont();
            // See ScoreLine.Breakpoint: this position makes the line break when the player reaches
            // the depth of score + 1 meters.
            newLine.transform.position = new Vector3(depth, -(playerHiScore + 1) * Gameplay.DepthPerMeter - ScoreLine.Margin - ScoreLine.Breakpoint, 0);

            if (gameCenterManager.PlayerAuthenticated())
            {
                newLine.SetName(NPBinding.GameServices.LocalUser.Name.ToUpper(), false);
            }
            else
            {
                newLine.SetName(PlayerPrefs.GetString(scoreLineName), false);
            }
            newLine.SetDepth(playerHiScore, PlayerPrefs.GetString(scoreLineUnit).Replace(depthTag, playerHiScore.ToString()));
            Debug.Log("Created a single player scoreline at " + playerHiScore + " meters");
        }
        // Set to 1 even when the high score was too low for a line.
        NrOfLines = 1;
    }

    public void MakeLines(Score[] friendScores)
    {
        DeleteOldLines();
        playerHiScore = PlayerPrefs.GetInt(playerhighScoreString);
        nrOfEqualScores = 1;
        NrOfLines = 0;
        lastLayedOutScore = 0;
        ScoreLine newLine = null;

        for (int i = 0; i < friendScores.Length; i++)
        {
            // The cast truncates any fraction of the reported value.
            int score = (int)friendScores[i].Value;
            string name = friendScores[i].User.Name;
            // The player's own entry is marked non-friend, so beating it triggers no friend
            // report.
            bool localUser = friendScores[i].User.Identifier == NPBinding.GameServices.LocalUser.Identifier;

            // Keeps only named scores of at least 5 that are not below the player's high score.
            if (name != null && score >= minimumScore && score >= playerHiScore)
            {
                // A tie joins the previous line only if it is adjacent in friendScores. newLine is
                // set here, because lastLayedOutScore matches an accepted score only after a line
                // was created.
                if (i != 0 && lastLayedOutScore == score)
                {
                    nrOfEqualScores++;
                    newLine.AddName(name);
                }
                else
                {
                    newLine = Instantiate(Line);
                    newLine.SetFont();
                    newLine.transform.position = new Vector3(depth, -(score + 1) * Gameplay.DepthPerMeter - ScoreLine.Margin - ScoreLine.Breakpoint, 0);
                    newLine.SetName(name.ToUpper(), !localUser);
                    newLine.SetDepth(score, PlayerPrefs.GetString(scoreLineUnit).Replace(depthTag, score.ToString()));
                    Debug.Log("Created a scoreline for " + name + " at " + score + " meters");

                    nrOfEqualScores = 1;
                    NrOfLines++;
                }
                lastLayedOutScore = score;
            }
        }

        // Example: one line for the player and one for a friend gives 2, so the next friend is
        // chosen.
        if (NrOfLines > 1)
        {
            communicationManager.NextFriendLine = NextFriend();
        }

    }

    public void UpdateLanguage()
    {
        ScoreLine[] Lines = FindObjectsOfType<ScoreLine>();
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i].SetFont();
            // Rebuilds the unit text so the number is inserted into the string for the current
            // language.
            Lines[i].SetDepth(Lines[i].Score, PlayerPrefs.GetString(scoreLineUnit).Replace(depthTag, Lines[i].Score.ToString()));
        }
    }

    ScoreLine NextFriend()
    {
        ScoreLine[] Lines = FindObjectsOfType<ScoreLine>();

        ScoreLine nextLine = null;

        for (int i = 0; i < Lines.Length; i++)
        {
            // Among friend lines, the lowest Score wins, which is the nearest one below the
            // surface.
            if (Lines[i].Friend)
            {
                if (nextLine == null || nextLine.Score > Lines[i].Score)
                {
                    nextLine = Lines[i];
                }
            }
        }
        Debug.Log("Next friend to beat is : " + nextLine.FriendName);

        return nextLine;
    }

    /// <summary>
    /// Clears and rebuilds lines through the score service when the player is signed in, otherwise
    /// from local prefs.
    /// </summary>
    public void Reset()
    {
        if (gameCenterManager.PlayerAuthenticated())
        {
            gameCenterManager.GetScores();
        }
        else
        {
            MakeSingleLine();
        }
    }

}
