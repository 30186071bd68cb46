/*
 * Runs a colour-by-numbers round: a random form is shown, a legend of coloured circles is
 * shuffled, and each region of the form shows the legend number of its colour. The player selects
 * a legend circle and then clicks regions; matching regions are painted and mismatches cost a
 * life. When every region of the form is painted a particle effect plays, and its completion
 * starts the next form or ends the game with die(1); running out of lives ends it with die(0).
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Sound;

public class ColorizeByNumbers : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;
    public ParticleSystemCleaner goodEffect;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public AudioClip _clickFXClip;

    public ObjectSequence[] numbers;
    public ObjectSequence[] coloredCircles;
    public GameObject[] coloredCirclesChecked;
    public ObjectSequence form;

    public MultiDimensionalColoredFormArray[] formColors;
    public MultiDimensionalSpriteArray[] formNumbers;

    private int currentFormIndex;
    private Randomizer rndForm;
    private Randomizer rndColor;

    private bool canClick;

    /// <summary>
    /// Maps a colour child index to the legend position that shows that colour; rebuilt every
    /// round.
    /// </summary>
    private int[] colorToNumberIndexes;

    /// <summary>
    /// Legend position currently selected, or -1 when none is.
    /// </summary>
    private int selectedNumberIndex;

    /// <summary>
    /// Regions answered wrongly since the last correct answer; they ignore further clicks until it
    /// is cleared.
    /// </summary>
    private List<GameObject> alreadyClicked;

    private int formsColored;

private SoundManager _sManager;
private SoundClip _goodFXSoundclip;
private SoundClip _badFXSoundclip;
private SoundClip _clickFXSoundclip;

    // Use this for initialization
    void Start() {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        _clickFXSoundclip = _sManager.addSound(_clickFXClip, "SFX");
        rndForm = new Randomizer(form.children, false);
        rndColor = new Randomizer(coloredCircles[0].children, true);

        foreach (ObjectSequence os in coloredCircles) {
            os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ColoredCircleClicked;
        }

        DoAsk();
    }

    //do ask function code
    void DoAsk() {

        formsColored = 0;

        alreadyClicked = new List<GameObject>();

        //set the correct form for asking
        currentFormIndex = rndForm.getRandom(false);
        form.setCurrentChildIndex(currentFormIndex);

        //reset legend circle check
        if (selectedNumberIndex > -1) {
            // Hides the check mark left from the previous round before the selection is cleared.
            coloredCirclesChecked[selectedNumberIndex].SetActive(false);
        }

        selectedNumberIndex = -1;

        //reset used numbers
        colorToNumberIndexes = new int[coloredCircles.Length];

        //do sequence randomization
        for (int i = 0; i < coloredCircles.Length; ++i) {
            int seqRnd = rndColor.getRandom(false);
            // Example: if legend circle 2 is set to colour child 0, colorToNumberIndexes[0]
            // becomes 2.
            coloredCircles[i].setCurrentChildIndex(seqRnd);

            colorToNumberIndexes[seqRnd] = i;
        }

        for (int i = 0; i < formNumbers[currentFormIndex].Length; ++i) {

            // Each region's number sequence shows the legend position of its colour, with
            // colorsEnum cast to an int used as the colour index; a region whose colour sits on
            // legend circle 2 shows number child 2.
            formNumbers[currentFormIndex][i].setCurrentChildIndex(colorToNumberIndexes[ (int)formColors[currentFormIndex][i].colorsEnum ]);

            formColors[currentFormIndex][i].gameObject.AddComponent<MouseEventSystem>().MouseEvent += FormColorClicked;
        }


        canClick = true;
    }

    void ColoredCircleClicked(ObjectSequence target, MouseEventType type) {

        if (type == MouseEventType.CLICK) {
            if (canClick) {

                //translate
                int clickIndex = System.Array.IndexOf(coloredCircles, target);

                if (selectedNumberIndex > -1) {
                    coloredCirclesChecked[selectedNumberIndex].SetActive(false);
                }

                // Clicking the selected circle again clears the selection; clicking another one
                // moves the check mark to it.
                if (selectedNumberIndex == clickIndex) {

                    selectedNumberIndex = -1;

                } else {
                    selectedNumberIndex = clickIndex;

                    coloredCirclesChecked[selectedNumberIndex].SetActive(true);
                    
                    _clickFXSoundclip.Play();
                }
            }
        }
    }

    void FormColorClicked(GameObject target, MouseEventType type) {
        if(type == MouseEventType.CLICK) {
            // A region counts only while a legend circle is selected and the region has not
            // already been answered wrongly.
            if (canClick && selectedNumberIndex > -1 && !alreadyClicked.Contains(target)) {
                ColoredForm cf = target.GetComponent<ColoredForm>();
                // The region's position in formColors also indexes its number sequence in
                // formNumbers.
                int index = System.Array.IndexOf(formColors[currentFormIndex].elements, cf);

                // Correct when the region shows the number of the selected legend position.
                if (formNumbers[currentFormIndex][index].CurrentChildIndex == selectedNumberIndex) {
                    //good answer

                    target.GetComponent<MouseEventSystem>().MouseEvent -= FormColorClicked;

                    // The handler was detached just above, so a painted region ignores later
                    // clicks.
                    cf.ColorizeForm();

                    alreadyClicked = new List<GameObject>();

                    ++formsColored;
                    
                    _clickFXSoundclip.Play();

                    // All regions painted: clicks stop and GoodEffectDone runs once the effect
                    // finishes.
                    if (formsColored >= formColors[currentFormIndex].Length) {
                        //game success
                        _goodFXSoundclip.Play();
                        canClick = false;
                        Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                    }

                } else {

                    // Losing the last life ends the game, yet the bad sound and bookkeeping below
                    // still run.
                    if (lifeHUD.decreaseLifes() <= 0) {
                        canClick = false;
                        Debug.Log("END GAME BAD!");
                        die(0);
                    }

                    Debug.Log("Bad click!");
                    
                    _badFXSoundclip.Play();
                    alreadyClicked.Add(target);
                }


            }
        }
    }

    void GoodEffectDone(ParticleSystemEvent target) {
        // next ask
        if (rndForm.randomRule.hasNumbersLeft()) {
            // Continues only while the form randomizer still has forms left.
            DoAsk();
        } else {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
    }

}
