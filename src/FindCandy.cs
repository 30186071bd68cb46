/*
 * Runs a find-the-missing-candy game: each boot shows a different candy type with one boot left
 * empty, the same types are laid out on the table, and the player clicks the table candy that
 * belongs in the empty boot. A correct pick hides the other table candies, flies the chosen one
 * into the boot and plays an effect. When the effect ends the round count rises and a fade screen
 * covers the rebuild done by DoAsk. A wrong pick costs a life, and that candy is ignored for the
 * rest of the round.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;
using Random = UnityEngine.Random;

public class FindCandy : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;

    public ObjectSequence[] bootCandies;
    public ObjectSequence[] tableCandies;
    public float candyMoveSpeed = 0.7f;
    public int toAsk = 5;
    [SerializeField]
    private int asked;

    private Randomizer rndCandyType;
    private Randomizer rndBootCandy;
    private Randomizer rndTableCandyIndex;

    private bool canClick;

    private FadeScreen FSCreen;
    /// <summary>
    /// Table candies already picked wrongly this round; DoAsk resets the list.
    /// </summary>
    private List<ObjectSequence> alreadyClicked;
    private Vector3[] tableCandyOriginalPositions;

    /// <summary>
    /// Index into bootCandies of the empty boot whose type must be found.
    /// </summary>
    private int hiddenCandyIndex;
    private EduUtils.Sound.SoundManager _sManager;
    private List<EduUtils.Sound.SoundClip> _soundClips;
    private EduUtils.Sound.SoundClip _goodFXSoundclip;
    private EduUtils.Sound.SoundClip _badFXSoundclip;

    // Use this for initialization
    void Start() {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

        // Candy types are drawn from the first boot's children, so every boot is expected to have
        // the same child list.
        rndCandyType = new Randomizer(bootCandies[0].children, true);
        rndBootCandy = new Randomizer(bootCandies, true);
        rndTableCandyIndex = new Randomizer(tableCandies, true);

        tableCandyOriginalPositions = new Vector3[tableCandies.Length];
        for (int i = 0; i < tableCandies.Length; i++)
        {
            tableCandies[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += TableCandyClicked;
            tableCandyOriginalPositions[i] = tableCandies[i].transform.position;
        }
        // The fade screen starts invisible, and its events drive the round change in
        // FSCreen_FadeEvent.
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        DoAsk();
    }

    void DoAsk()
    {
        alreadyClicked = new List<ObjectSequence>();

        hiddenCandyIndex = rndBootCandy.getRandom();
        List<int> candyList = new List<int>();

        int candyIndex, tableCandyIndex;
        for (int i = 0; i < bootCandies.Length; i++)
        {
            // candyList keeps types unique across boots, so the loop needs at least as many types
            // as there are boots to finish.
            do
            {
                candyIndex = rndCandyType.getRandom();
            } while (candyList.Contains(candyIndex));
            candyList.Add(candyIndex);

            bootCandies[i].setCurrentChildIndex(candyIndex);

            // The boot's type is copied onto a table slot chosen by the table randomizer.
            tableCandyIndex = rndTableCandyIndex.getRandom();
            tableCandies[tableCandyIndex].setCurrentChildIndex(candyIndex);

            // The hidden boot is deactivated and the others are reactivated, undoing the previous
            // round's state.
            if (i == hiddenCandyIndex)
            {
                if (bootCandies[i].gameObject.activeSelf)
                {
                    bootCandies[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (!bootCandies[i].gameObject.activeSelf)
                {
                    bootCandies[i].gameObject.SetActive(true);
                }
            }

            if (!tableCandies[tableCandyIndex].gameObject.activeSelf)
            {
                tableCandies[tableCandyIndex].gameObject.SetActive(true);
            }

            // The candy that was moved into a boot last round is returned to its table spot here.
            if (tableCandies[tableCandyIndex].transform.position != tableCandyOriginalPositions[tableCandyIndex])
            {
                tableCandies[tableCandyIndex].transform.position = tableCandyOriginalPositions[tableCandyIndex];
            }
        }
        canClick = true;
    }

    void TableCandyClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (canClick && !alreadyClicked.Contains(target))
            {
                // A match means the table candy shows the same child index as the empty boot.
                if (target.CurrentChildIndex == bootCandies[hiddenCandyIndex].CurrentChildIndex)
                {
                    // goede click
                    canClick = false;
                    Debug.Log("Good click!");
                    
                    foreach (ObjectSequence seq in tableCandies)
                    {
                        if (seq != target)
                        {
                            seq.gameObject.SetActive(false);
                        }
                    }

                    // Sorting order is raised during the flight so the candy draws above the
                    // others, then restored on landing.
                    var targetRenderer = target.CurrentChild.GetComponent<SpriteRenderer>();
                    targetRenderer.sortingOrder++;
                    target.transform.DOMove(bootCandies[hiddenCandyIndex].transform.position, candyMoveSpeed).SetEase(Ease.Linear).OnComplete(() => {
                        targetRenderer.sortingOrder--;
                        _goodFXSoundclip.Play();
                        Instantiate(goodEffect, bootCandies[hiddenCandyIndex].transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                    });
                    
                }
                else
                {
                    // At zero lives die(0) is called, and the bad sound and bookkeeping below
                    // still run.
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        canClick = false;
                        Debug.Log("END GAME BAD!");
                        die(0);
                        
                    }
                    _badFXSoundclip.Play();

                    Debug.Log("Bad click!");
                    // Recorded so that repeat clicks on the same wrong candy cost no further life.
                    alreadyClicked.Add(target);
                }
            }
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        asked++;
        if (asked >= toAsk)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die(1);
            
        } else
        {
            // The fade drives the next round through FSCreen_FadeEvent.
            FSCreen.FadeInOut(0.4f, 0.7f);
        }
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        // DoAsk runs on the FADEIN state and sets canClick itself; INVISIBLE sets it true as well.
        if (state == FadeState.INVISIBLE)
        {
            canClick = true;
        } else if (state == FadeState.FADEIN)
        {
            DoAsk();
        }
    }
}
