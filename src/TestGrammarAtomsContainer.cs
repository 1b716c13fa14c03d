/*
 * Shows each atom marked GiveToCloud as a button, plus the comeback atoms grouped by strength, in
 * one column per atom type. It colors each column green or red by whether the current player may
 * play that type next, and passes button clicks on to the atom manager. Ini rebuilds all buttons,
 * then ResetButtons, UpdateButtons and the sorting set their look. OnAtomClicked applies a choice
 * and, in game, handles a fail, a forced pass or a timer restart before closing the panel. The
 * game timer is paused while the panel is enabled. Whether TestGrammarController.TestInstance
 * exists decides between test-scene behavior and in-game behavior.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestGrammarAtomsContainer : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake, so the last container to wake is the one that TestGrammarButton.OnClicked
    /// reaches.
    /// </summary>
    public static TestGrammarAtomsContainer Instance;
    public TestGrammarButton TestGrammarButtonPrefab;

    public VerticalLayoutGroup objects;
    public VerticalLayoutGroup predicates;
    public VerticalLayoutGroup verbphrases;
    public VerticalLayoutGroup connectors;
    public VerticalLayoutGroup finishers;
    public VerticalLayoutGroup comebacks;

    public Image objectsBackground;
    public Image predicatesBackground;
    public Image verbphrasesBackground;
    public Image connectorsBackground;
    public Image finishersBackground;
    public Image comebacksBackground;

    private Color DefaultButtonColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Half-transparent white, used on the connectors column when at least one connector is valid;
    /// the individual connector buttons then show which ones are valid.
    /// </summary>
    private Color DefaultBackgroundColor = new Color(1, 1, 1, 0.5f);
    private Color ValidBackgroundColor = new Color(0, 1, 0, 1);
    private Color InvalidBackgroundColor = new Color(1, 0, 0, 1);

    /// <summary>
    /// Remember one button per connector type so each can be colored on its own. If several atoms
    /// share a connector type, the last one created in Ini wins.
    /// </summary>
    private TestGrammarButton AndConnectorButton;
    private TestGrammarButton BecauseConnectorButton;
    private TestGrammarButton ButConnectorButton;

    public List<TestGrammarButton> ButtonsList = new List<TestGrammarButton>();
    /// <summary>
    /// Remembers whether the timer was already paused when the panel opened, so closing the panel
    /// does not resume a pause that something else started.
    /// </summary>
    private bool TimerWasPaused = false;
    private bool WasIni = false;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        if(Timer.Instance)
        {
            TimerWasPaused = Timer.Instance.IsPaused();
            Timer.Instance.Pause();
        }
    }

    void OnDisable()
    {
        if (Timer.Instance && !TimerWasPaused)
        {
            Timer.Instance.Resume();
        }
    }

    void Update()
    {
        // The hotkeys close the panel only in game. In the test scene the panel stays open.
        if(!TestGrammarController.TestInstance)
        {
            if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.F1))
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Both arguments are required; if either is null the call logs an error and leaves the
    /// existing buttons untouched.
    /// </summary>
    public void Ini(Dictionary<string, Atom> AvailableAtoms, AtomManager.DictionaryComebackStrengthType2AtomList AvailableComebacks)
    {
        if(AvailableAtoms == null)
        {
            Debug.LogError("AvailableAtoms = null");
            return;
        }

        if (AvailableComebacks == null)
        {
            Debug.LogError("AvailableComebacks = null");
            return;
        }

        // destroy old buttons
        foreach (TestGrammarButton button in ButtonsList)
        {
            if (button)
            {
                // DestroyImmediate removes the old buttons at once rather than at the end of the
                // frame. Without it, the GetComponentsInChildren calls in SetPlural and
                // SortTransform later in this method would still find them.
                DestroyImmediate(button.gameObject);
            }
        }
        ButtonsList.Clear();

        // create new buttons
        foreach (Atom atom in AvailableAtoms.Values)
        {
            // Atoms not marked GiveToCloud get no button at all.
            if(atom.GiveToCloud == false) continue;

            TestGrammarButton button = Instantiate(TestGrammarButtonPrefab);
            ButtonsList.Add(button);

            button.SetAtom(atom);

            if (atom.GiveToCloud == false)
            {
                button.Text.text += " (!)";
            }


            switch (atom.GetAtomType())
            {
                case Atom.AtomType.OBJECT:
                    button.GetComponent<RectTransform>().SetParent(objects.GetComponent<RectTransform>());
                    // Object buttons are made one and a half times the prefab's preferred height,
                    // for example 40 becomes 60.
                    button.GetComponent<LayoutElement>().preferredHeight = 1.5f * button.GetComponent<LayoutElement>().preferredHeight;
                    break;

                case Atom.AtomType.VERBPHRASE:
                    button.GetComponent<RectTransform>().SetParent(verbphrases.GetComponent<RectTransform>());
                    break;

                case Atom.AtomType.AND_CONNECTOR:
                case Atom.AtomType.BECAUSE_CONNECTOR:
                case Atom.AtomType.BUT_CONNECTOR:
                    button.GetComponent<RectTransform>().SetParent(connectors.GetComponent<RectTransform>());

                    // Each connector type also gets its own reference so UpdateButtons and
                    // ResetButtons can color that button individually.
                    if (atom.GetAtomType() == Atom.AtomType.AND_CONNECTOR)
                    { 
                        AndConnectorButton = button;
                    }
                    else if (atom.GetAtomType() == Atom.AtomType.BECAUSE_CONNECTOR)
                    { 
                        BecauseConnectorButton = button;
                    }
                    else if (atom.GetAtomType() == Atom.AtomType.BUT_CONNECTOR)
                    { 
                        ButConnectorButton = button;
                    }

                    break;

                case Atom.AtomType.FINISHER:
                    button.GetComponent<RectTransform>().SetParent(finishers.GetComponent<RectTransform>());
                    break;

                case Atom.AtomType.COMEBACK:
                    button.GetComponent<RectTransform>().SetParent(comebacks.GetComponent<RectTransform>());
                    break;

                case Atom.AtomType.PREDICATE:
                    button.GetComponent<RectTransform>().SetParent(predicates.GetComponent<RectTransform>());
                    break;

                case Atom.AtomType.FAIL:
                    break;

                // Any type not listed above lands in the connectors column.
                default:
                    button.GetComponent<RectTransform>().SetParent(connectors.GetComponent<RectTransform>());
                    break;
            }

            // SetParent keeps world scale by default, which can leave a non-unit local scale under
            // a scaled canvas. Resetting it makes every button match the layout.
            button.transform.localScale = Vector3.one;
        }

        // create new comeback buttons
        foreach (Atom.ComebackStrengthType CStrengthKey in AvailableComebacks.Keys)
        {
            TestGrammarButton CStrengthButton = Instantiate(TestGrammarButtonPrefab);
            ButtonsList.Add(CStrengthButton);
            CStrengthButton.Text.text = CStrengthKey.ToString();
            CStrengthButton.GetComponent<RectTransform>().SetParent(comebacks.GetComponent<RectTransform>());
            CStrengthButton.transform.localScale = Vector3.one;

            foreach (Atom comebackAtom in AvailableComebacks[CStrengthKey].List)
            {
                TestGrammarButton button = Instantiate(TestGrammarButtonPrefab);
                ButtonsList.Add(button);
                button.SetAtom(comebackAtom);

                button.GetComponent<RectTransform>().SetParent(comebacks.GetComponent<RectTransform>());
                button.transform.localScale = Vector3.one;
            }
        }

        // Colors and plural labels are settled before sorting, so each column is ordered by the
        // labels as they are currently shown. The comebacks column is not sorted, which keeps each
        // strength header directly above its atoms.
        ResetButtons();
        UpdateButtons();
        SortTransform(objects.transform);
        SortTransform(predicates.transform);
        SortTransform(verbphrases.transform);
        SortTransform(connectors.transform);
        SortTransform(finishers.transform);

        WasIni = true;
    }

    public void OnAtomClicked(Atom atom)
    {
        // Validity is checked for the current player, while the test-scene message below always
        // reads sentence and state index 0.
        int PlayerIndex = GameBaseController.Instance.GetCurrentPlayerIndex();
        if (AtomManager.Instance.IsNextAtomValid(PlayerIndex, atom))
        {
            var choiceResult = AtomManager.Instance.OnAtomChoosing(atom, PlayerIndex, false, true);
            if (TestGrammarController.TestInstance)
            {
                TestGrammarController.TestInstance.Sentence.text = AtomManager.Instance.CurrentSentences[0].String;
                TestGrammarController.TestInstance.Messages.text = "Atom " + atom.ID + " chosen, next valid atom types: " + AtomManager.Instance.GetNextAtomValidAsString(0) + " | next plural: " + AtomManager.Instance.ShouldNextEnderBePlural(0);
            }
            else if (choiceResult == AtomManager.AtomChoiceResult.FAIL)
            {
                GameBaseController.Instance.PlayFail();
            }
            else if (choiceResult == AtomManager.AtomChoiceResult.FORCED_PASS)
            {
                GameBaseController.Instance.Players[PlayerIndex].OnForcedPassed();
                // The next-turn listener goes into whichever listener slot matches the sentence
                // UI's expanding state, and the turn is then ended.
                bool isExpanding = GameBaseController.Instance.Players[PlayerIndex].SentenceUI.IsExpanding();
                if (isExpanding)
                {
                    GameBaseController.Instance.Players[PlayerIndex].SentenceUI.typingListenerWhenExpanded = new NextTurnTypingListener();
                }
                else
                {
                    GameBaseController.Instance.Players[PlayerIndex].SentenceUI.typingListener = new NextTurnTypingListener();
                }

                AtomManager.Instance.OnTurnEnd(PlayerIndex, true);

            }
            else
            {
                // Any other result in game restarts the turn timer.
                if (Timer.Instance)
                {
                    Timer.Instance.TimerRestart();
                }
            }
        } 
        else
        {
            if (TestGrammarController.TestInstance)
            {
                TestGrammarController.TestInstance.Messages.text = "Atom " + atom.ID + " type " + atom.GetAtomType() + " is not valid"; 
            }
        }

        // In game, the panel closes after every click, valid or not. In the test scene it stays
        // open for further picks.
        if (!TestGrammarController.TestInstance)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches predicate and verbphrase labels between plural and singular text. When the
    /// requested text is empty, the button keeps its current label.
    /// </summary>
    public void SetPlural(bool value)
    {
        List<TestGrammarButton> ListToChange = new List<TestGrammarButton>();

        TestGrammarButton[] predButtonsArray = predicates.GetComponentsInChildren<TestGrammarButton>();
        TestGrammarButton[] verbButtonsArray = verbphrases.GetComponentsInChildren<TestGrammarButton>();
        
        ListToChange.AddRange(predButtonsArray);
        ListToChange.AddRange(verbButtonsArray);

        foreach (TestGrammarButton button in ListToChange)
        {
            if (value)
            {
                if (button.Atom.TextPlural.Length > 0)
                {
                    button.Text.text = button.Atom.TextPlural;
                }
            }
            else
            {
                if (button.Atom.Text.Length > 0)
                {
                    button.Text.text = button.Atom.Text;
                }
            }
        }
    }

    /// <summary>
    /// Starts from all columns and connector buttons red, then turns green only the types the atom
    /// manager reports as valid for the current player. Example: if only OBJECT and AND_CONNECTOR
    /// are valid, the objects column and the And button turn green, and the connectors column turns
    /// half-transparent white.
    /// </summary>
    public void UpdateButtons()
    {
        // Update background colors
        objectsBackground.color = InvalidBackgroundColor;
        predicatesBackground.color = InvalidBackgroundColor;
        verbphrasesBackground.color = InvalidBackgroundColor;
        finishersBackground.color = InvalidBackgroundColor;
        comebacksBackground.color = InvalidBackgroundColor;
        connectorsBackground.color = InvalidBackgroundColor;

        if (AndConnectorButton)
        {
            AndConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;
        }

        if (BecauseConnectorButton)
        {
            BecauseConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;
        }

        if (ButConnectorButton)
        {
            ButConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;
        }

        foreach (Atom.AtomType AtomType in AtomManager.Instance.GetValidNextAtomTypes(GameBaseController.Instance.GetCurrentPlayerIndex()))
        {
            switch(AtomType)
            {
                case Atom.AtomType.OBJECT:
                    objectsBackground.color = ValidBackgroundColor;
                    break;

                case Atom.AtomType.VERBPHRASE:
                    verbphrasesBackground.color = ValidBackgroundColor;
                    break;

                case Atom.AtomType.AND_CONNECTOR:
                    connectorsBackground.color = DefaultBackgroundColor;
                    if (AndConnectorButton)
                    {
                        AndConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;
                    }
                    break;
                case Atom.AtomType.BECAUSE_CONNECTOR:
                    connectorsBackground.color = DefaultBackgroundColor;
                    if (BecauseConnectorButton)
                    {
                        BecauseConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;
                    }
                    break;
                case Atom.AtomType.BUT_CONNECTOR:
                    connectorsBackground.color = DefaultBackgroundColor;
                    if (ButConnectorButton)
                    {
                        ButConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;
                    }
                    break;

                case Atom.AtomType.FINISHER:
                    finishersBackground.color = ValidBackgroundColor;
                    break;

                case Atom.AtomType.COMEBACK:
                    comebacksBackground.color = ValidBackgroundColor;
                    break;

                case Atom.AtomType.PREDICATE:
                    predicatesBackground.color = ValidBackgroundColor;
                    break;

                // These types have no column, so they change no color.
                case Atom.AtomType.CONTINUATION:
                case Atom.AtomType.FAIL:
                    break;
            }
        }

        // Plural labels follow whether the current player's next ender should be plural.
        SetPlural(AtomManager.Instance.ShouldNextEnderBePlural(GameBaseController.Instance.GetCurrentPlayerIndex()));
    }

    /// <summary>
    /// Orders the buttons under a transform by label with string.CompareTo, then moves each one to
    /// the end in that order. Example: labels b, a, c are moved a, then b, then c, leaving a, b, c
    /// top to bottom in the layout group.
    /// </summary>
    private void SortTransform(Transform t)
    {
        List<TestGrammarButton> buttonsToSort = new List<TestGrammarButton>();
        buttonsToSort.AddRange(t.GetComponentsInChildren<TestGrammarButton>());
        buttonsToSort.Sort(delegate(TestGrammarButton a, TestGrammarButton b) {
            return a.Text.text.CompareTo(b.Text.text);
        });

        foreach (TestGrammarButton tgb in buttonsToSort)
        {
            tgb.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Sets the colors for the start of a game without asking the atom manager: objects are valid,
    /// Because is valid, And and But are invalid, and labels are singular.
    /// </summary>
    public void ResetButtons()
    {
        // At game beginning, any object is valid
        objectsBackground.color = ValidBackgroundColor;
        predicatesBackground.color = InvalidBackgroundColor;
        verbphrasesBackground.color = InvalidBackgroundColor;
        finishersBackground.color = InvalidBackgroundColor;
        comebacksBackground.color = InvalidBackgroundColor;
        connectorsBackground.color = DefaultBackgroundColor;

        if (AndConnectorButton)
        {
            AndConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;
        }

        if (BecauseConnectorButton)
        {
            BecauseConnectorButton.GetComponent<Image>().color = ValidBackgroundColor;
        }

        if (ButConnectorButton)
        {
            ButConnectorButton.GetComponent<Image>().color = InvalidBackgroundColor;
        }

        SetPlural(false);
    }
}
