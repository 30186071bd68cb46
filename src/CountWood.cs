/*
 * Runs a counting game with two piles of wood, big and small, each showing a random number of
 * logs. For each pile the player clicks the circle whose number matches the count; correct circles
 * are coloured, and each circle is judged once per round. After two correct clicks a particle
 * effect plays, and when it finishes the round counter advances and either the game ends with
 * die(1) after toAsk rounds or a fade covers the screen while DoAsk builds the next round. Running
 * out of lives ends the game with die(0).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;

public class CountWood : FendeTo_MainGameScript {

    public int toAsk = 3;
    public LifeHUD lifeHUD;
    public ParticleSystemCleaner goodEffect;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ObjectSequence[] bigCircleSequences;
    public ObjectSequence[] bigNumberSequences;
    public ObjectSequence[] smallCircleSequences;
    public ObjectSequence[] smallNumberSequences;

    public GameObject[] bigWoods;
    public GameObject[] smallWoods;

    [SerializeField]
    private int asked;

    private int currentBigCirclesCount;
    private int currentSmallCirclesCount;
    private Randomizer rndBigWood;
    private Randomizer rndSmallWood;
    private Randomizer rndCircleColor;

    private bool canClick;

    private List<ObjectSequence> alreadyClicked;

    private int goodClicks;

    private FadeScreen FSCreen;

    /// <summary>
    /// Colour child used to paint correct circles this round; never 0, since 0 is the reset state.
    /// </summary>
    private int currentCircleColorIndex;

private SoundManager _sManager;
private SoundClip _goodFXSoundclip;
private SoundClip _badFXSoundclip;

    // Use this for initialization
    void Start() {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        rndBigWood = new Randomizer(bigWoods, true);
        rndSmallWood = new Randomizer(smallWoods, true);
        rndCircleColor = new Randomizer(bigCircleSequences[0].children, true);

        foreach (ObjectSequence os in bigCircleSequences) {
            os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += BigCircleClicked;
        }

        foreach (ObjectSequence os in smallCircleSequences) {
            os.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += SmallCircleClicked;
        }

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        DoAsk();
    }

    void DoAsk() {
        alreadyClicked = new List<ObjectSequence>();

        goodClicks = 0;

        do {
            // Redraws until the index is not 0, so a painted circle always looks different from
            // child 0, the state all circles are reset to below.
            currentCircleColorIndex = rndCircleColor.getRandom(false);
        } while (currentCircleColorIndex == 0);

        foreach (ObjectSequence os in bigCircleSequences) {
            if (os.CurrentChildIndex != 0) {
                os.setCurrentChildIndex(0);
            }
        }

        // do arrange for big wood
        currentBigCirclesCount = rndBigWood.getRandom(false);
        
        
        // Woods 0 through the drawn index are shown and the rest hidden, so a draw of 2 shows
        // three big logs; the answer check compares number child indexes with that drawn value 2,
        // not with the visible count.
        for (int i = 0; i < bigWoods.Length; ++i) {
            if (i <= currentBigCirclesCount) {
                // activeSelf is checked first so only objects whose state changes get toggled.
                if (!bigWoods[i].activeSelf) {
                    bigWoods[i].SetActive(true);
                }
            } else {
                if (bigWoods[i].activeSelf) {
                    bigWoods[i].SetActive(false);
                }
            }
                
        }

        // reset small woods circles to the first child

        foreach (ObjectSequence os in smallCircleSequences) {
            if (os.CurrentChildIndex != 0) {
                os.setCurrentChildIndex(0);
            }
        }

        // do arrange for small wood
        currentSmallCirclesCount = rndSmallWood.getRandom(false);
        
        
        // Same arrangement as for the big woods, applied to the small set.
        for (int i = 0; i < smallWoods.Length; ++i) {
            if (i <= currentSmallCirclesCount) {
                if (!smallWoods[i].activeSelf) {
                    smallWoods[i].SetActive(true);
                }
            } else {
                if (smallWoods[i].activeSelf) {
                    smallWoods[i].SetActive(false);
                }
            }
                
        }

        canClick = true;
    }

    void BigCircleClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            // Circles already judged this round are ignored.
            if (canClick && !alreadyClicked.Contains(target)) {
                CheckAnswer(bigNumberSequences, bigCircleSequences, target, currentBigCirclesCount);
            }
        }
    }

    void SmallCircleClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            if (canClick && !alreadyClicked.Contains(target)) {
                CheckAnswer(smallNumberSequences, smallCircleSequences, target, currentSmallCirclesCount);
            }
        }
    }

    /// <summary>
    /// Shared by both piles: numberSequences and circleSequences must be parallel arrays so a
    /// circle's index finds its number.
    /// </summary>
    void CheckAnswer(ObjectSequence[] numberSequences, ObjectSequence[] circleSequences, ObjectSequence target, int currentCircleCount) {
        // Added before the check, so a circle is judged once per round whether the answer is right
        // or wrong.
        alreadyClicked.Add(target);

        int indx = Array.IndexOf(circleSequences, target);

        //parse click

        //if good
        if (numberSequences[indx].CurrentChildIndex == currentCircleCount) {
            Debug.Log("Good click!");
            
            _goodFXSoundclip.Play();

            //Color the circle
            ++goodClicks;

            target.setCurrentChildIndex(currentCircleColorIndex);

            //if got the max number of circle anwsers
            if (goodClicks >= 2) {
                // The second correct click of a round ends it: clicks stop, and only this effect
                // reports completion to GoodEffectDone.
                canClick = false;

                Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
            } else {
                // Earlier correct clicks get the effect without a completion handler.
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
            }

        } else {
            //if bad
            if (lifeHUD.decreaseLifes() <= 0) {
                canClick = false;
                Debug.Log("END GAME BAD!");
                die(0);
            }

            Debug.Log("Bad click!");
            
            _badFXSoundclip.Play();
        }

    }

    void GoodEffectDone(ParticleSystemEvent target) {
        // next ask

        asked++;

        if (asked >= toAsk) {
            Debug.Log("END GAME GOOD!");
            die(1);
        } else {
            //next ask
            FSCreen.FadeInOut(0.4f, 0.7f);
        }
    }

    /// <summary>
    /// FADED means the screen is covered, so the next round is built out of sight; INVISIBLE after
    /// the fade-out re-enables clicks.
    /// </summary>
    void FSCreen_FadeEvent(FadeScreen target, FadeState state) {
        if (state == FadeState.INVISIBLE) {
            canClick = true;
        } else if (state == FadeState.FADED) {
            DoAsk();
        }
    }
}
