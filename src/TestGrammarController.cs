/*
 * Turns the base game controller into a grammar test scene. Most game callbacks are left empty and
 * the hand and cloud buttons return false, so only the atom manager and the atoms container drive
 * what happens. Start creates the singletons, prepares a game, begins turn 0, builds the buttons
 * and resets the labels, then audits voice-over clips. For each gentleman with a voice ID, the
 * audit checks every button's atom for the clips its kind needs and logs each gap and duplicate.
 * TestInstance tells the atoms container to show results on screen instead of running game flow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class TestGrammarController : GameBaseController
{
    /// <summary>
    /// Left empty, like the overrides below, so these game events do nothing in the test scene.
    /// </summary>
    override public void OnFailFinished()
    {
    }

    public override void OnGameSentenceFinished(int playerIndex)
    {
    }

    public override void OnGameSentencePointsInflicted(int playerIndex)
    {
    }

    public override void NextRound()
    {
    }

    public override void OnTimerDone()
    {
    }

    /// <summary>
    /// Returns false for every index, as OnCloudButton does.
    /// </summary>
    public override bool OnHandButton(int index)
    {
        return false;
    }

    public override void OnGameFinished()
    {
        // Unlike the other overrides here, this one passes the event on to the base class.
        base.OnGameFinished();
    }

    public override bool OnCloudButton(int index)
    {
        return false;
    }

    public override void OnPassed(int playerIndex)
    {
    }

    public override void OnTeaDrinking()
    {
    }

    public override void AddToActiveSentence(int playerIndex, string toAdd, NextTurnTypingListener typingListener)
    {
    }

    /// <summary>
    /// Non-null while this scene runs. The atoms container uses it to keep the panel open, ignore
    /// Escape and F1, and write to the Sentence and Messages texts.
    /// </summary>
    public static TestGrammarController TestInstance;
    public UnityEngine.UI.Text Sentence;
    public UnityEngine.UI.Text Messages;
    public UnityEngine.UI.Text Points;

    public List<Atom> ChosenAtoms = new List<Atom>();

    void Awake()
    {
        UpdateGameBaseInstance();
        TestInstance = this;
        // Only sizes the player array for two players; no slots are filled in this method.
        Players = new PersonController[2];    // 2 players
    }

    /// <summary>
    /// Restores the placeholder texts, prepares a fresh game with player 0's turn begun, clears the
    /// log panel if one exists, and puts the buttons back to their starting colors.
    /// </summary>
    public void Reset()
    {
        Messages.text = "Messages";
        Sentence.text = "Build a sentence";
        Points.text = "Points";
        AtomManager.Instance.PrepareGame();
        AtomManager.Instance.OnTurnBegin(0);   

        if (LogPanel.Instance)
        {
            LogPanel.Instance.Clear();
        }

        _TestGrammarAtomsContainer.ResetButtons();
    }

    void Start()
    {
        // The singletons are created before AtomManager.Instance is used, and the turn is begun
        // before Ini, so that the UpdateButtons call inside Ini reads the valid types of a started
        // turn.
        ComebackManager.CreateSingleton();
        NGAtomManager.CreateSingleton();
        AtomManager.Instance.PrepareGame();
        AtomManager.Instance.OnTurnBegin(0);

        _TestGrammarAtomsContainer.Ini(AtomManager.Instance.Atoms, AtomManager.Instance.Comebacks);

        // Reset prepares the game a second time and reapplies the starting button colors after
        // Ini's UpdateButtons.
        Reset();

        // test
        OnTestVO();
    }

    /// <summary>
    /// Logs the error at once and also appends it to the caller's summary on a new line. For
    /// example "Summary:" becomes "Summary:\nX haven't ObjectClip Y".
    /// </summary>
    void LogVOError(ref string summaryString, string errorString)
    {
        Debug.LogError(errorString);
        summaryString += "\n" + errorString;
    }

    public void OnTestVO()
    {
        // All audit output, including progress lines, goes through Debug.LogError.
        Debug.LogError("OnTestVO");

        List<Google2u.GentelmenListRow> gentelmen = GentelmenListManager.GetGentelmanList(true);
        // Starts at -1 and is incremented first thing in each pass, so it equals the row's
        // position even when a row is skipped. It is used to index GetGentelmanNames(), which must
        // list names in the same order as this row list.
        int gentelmenIndex = -1;

        foreach (Google2u.GentelmenListRow g in gentelmen)
        {
            gentelmenIndex += 1;

            if (g._VO_ID.Length > 0)
            {
                // Only rows that are both hidden and locked are skipped. A row that is just hidden
                // or just locked is still checked.
                if (g._Hidden && g._Locked)
                {
                    continue;
                }


                string voID = g._VO_ID;

                VOManager.Instance.Load(voID, string.Empty);

                string voString = voID + " (" + g._Name + ")";

                Debug.LogError("Checking VO for " + voString + "...");
                string summary = "Summary:";

                // The button list includes the comeback strength header buttons, which have no
                // atom; the Atom check skips them, and the first check skips destroyed buttons.
                foreach (TestGrammarButton b in _TestGrammarAtomsContainer.ButtonsList)
                {
                    if (b)
                    {
                        if (b.Atom)
                        {
                            Atom atom = b.Atom;

                            // Atoms restricted to a gentleman are checked only for that
                            // gentleman's row.
                            if (atom.IsGentelmanRestricted() &&
                                atom.GentelmanRestricted != GentelmenListManager.GetGentelmanNames()[gentelmenIndex])
                            {
                                continue;
                            }

                            // Comeback atoms added from the comeback lists in Ini did not go
                            // through Ini's GiveToCloud filter, so the filter is repeated here.
                            if(atom.GiveToCloud == false)
                            {
                                continue;
                            }

                            // Only the first matching branch of this chain runs, so an atom that
                            // counts as an ending atom is checked only as a finisher.
                            if (atom.IsEndingAtom())
                            {
                                AudioClip clip = VOManager.Instance.GetFinisherClip(voID, atom.ID);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't FinisherClip " + atom.ID);
                                }

                                // A duplicate is reported when the alternative lookup returns the
                                // same clip object as the normal lookup.
                                if (atom.HasAlternative())
                                {
                                    AudioClip alternativeClip = VOManager.Instance.GetFinisherClip(voID, atom.ID, true);
                                    if (!alternativeClip)
                                    {
                                        LogVOError(ref summary, voString + " haven't FinisherClip " + atom.ID + " (alternative)");
                                    }
                                    else if (alternativeClip == clip)
                                    {
                                        LogVOError(ref summary, voString + " FinisherClip duplicate " + atom.ID + " (alternative == normal)");
                                    }
                                }
                            }
                            else if (atom.IsObject())
                            {
                                AudioClip clip = VOManager.Instance.GetObjectClip(voID, atom.ID);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't ObjectClip " + atom.ID);
                                }
                                // The second lookup with true is reported as the subject form.
                                clip = VOManager.Instance.GetObjectClip(voID, atom.ID, true);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't ObjectClip " + atom.ID + " (subject)");
                                }
                            }
                            else if (atom.IsVerbphrase())
                            {
                                AudioClip clip = VOManager.Instance.GetVerbphraseClip(voID, atom.ID);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't VerbphraseClip " + atom.ID);
                                }
                                // Plural clips are checked only for verbphrases with HasPlural.
                                // The alternative clip below is checked for every verbphrase.
                                if (atom.HasPlural)
                                {
                                    AudioClip pluralClip = VOManager.Instance.GetVerbphraseClip(voID, atom.ID, true);
                                    if (!pluralClip)
                                    {
                                        LogVOError(ref summary, voString + " haven't VerbphraseClip " + atom.ID + " (plural)");
                                    }
                                    else if (pluralClip == clip)
                                    {
                                        LogVOError(ref summary, voString + " VerbphraseClip duplicate " + atom.ID + " (plural == normal)");
                                    }

                                    AudioClip pluralAlternativeClip = VOManager.Instance.GetVerbphraseClip(voID, atom.ID, true, true);
                                    if (!pluralAlternativeClip)
                                    {
                                        LogVOError(ref summary, voString + " haven't VerbphraseClip " + atom.ID + " (plural, alternative)");
                                    }
                                    else if (pluralAlternativeClip == clip)
                                    {
                                        LogVOError(ref summary, voString + " VerbphraseClip duplicate " + atom.ID + " (plural, alternative == normal)");
                                    }
                                }
                                AudioClip alternativeClip = VOManager.Instance.GetVerbphraseClip(voID, atom.ID, false, true);
                                if (!alternativeClip)
                                {
                                    LogVOError(ref summary, voString + " haven't VerbphraseClip " + atom.ID + " (alternative)");
                                }
                                else if (alternativeClip == clip)
                                {
                                    LogVOError(ref summary, voString + " VerbphraseClip duplicate " + atom.ID + " (alternative == normal)");
                                }
                            }
                            else if (atom.IsPredicate())
                            {
                                // Unlike verbphrases, predicates are always checked for a plural
                                // clip.
                                AudioClip clip = VOManager.Instance.GetPredicateClip(voID, atom.ID);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't PredicateClip " + atom.ID);
                                }
                                AudioClip pluralClip = VOManager.Instance.GetPredicateClip(voID, atom.ID, true);
                                if (!pluralClip)
                                {
                                    LogVOError(ref summary, voString + " haven't PredicateClip " + atom.ID + " (plural)");
                                }
                                else if (pluralClip == clip)
                                {
                                    LogVOError(ref summary, voString + " PredicateClip duplicate " + atom.ID + " (plural == normal)");
                                }
                            }
                            else if (atom.IsConnector())
                            {
                                AudioClip clip = VOManager.Instance.GetConnectorClip(voID, atom.ID);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't ConnectorClip " + atom.ID);
                                }
                                AudioClip alternativeClip = VOManager.Instance.GetConnectorClip(voID, atom.ID, true);
                                if (!alternativeClip)
                                {
                                    LogVOError(ref summary, voString + " haven't ConnectorClip " + atom.ID + " (alternative)");
                                }
                                else if (alternativeClip == clip)
                                {
                                    LogVOError(ref summary, voString + " ConnectorClip duplicate " + atom.ID + " (alternative == normal)");
                                }
                            }
                            else if (atom.IsFail())
                            {
                                // Fail atoms are checked against the special clip set.
                                AudioClip clip = VOManager.Instance.GetSpecialClip(voID, atom.ID);
                                if (!clip)
                                {
                                    LogVOError(ref summary, voString + " haven't SpecialClip " + atom.ID);
                                }
                            }
                        }
                    }
                }

                // The summary is logged once per checked gentleman, even when it holds no errors.
                Debug.LogError(summary);
            }
        }
    }

    /// <summary>
    /// Shows the current round score for player 0 only.
    /// </summary>
    public void CalculatePoints()
    {
        Points.text = AtomManager.Instance.ComputeCurrentRoundScoreForPlayer(0).ToString(); 
    }
}
