/*
 * Runs a sorting round: the crate shows a target index, and the candies are filled so that
 * goodCandies of them match it while the rest carry other crate indexes. The player must click
 * every matching candy. Each one flies into the crate and is hidden, and MoveDone counts down
 * until none are left, then advances the round or ends the game. Crate indexes never repeat across
 * rounds: the first two rounds draw from 0 and 1, later ones from 2 upward. A wrong click costs a
 * life, and a fade screen covers the rebuild between rounds.
 */
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class PickupCandy : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ParticleSystemCleaner goodEffect;
    public ObjectSequence crate;
    public ObjectSequence[] candies;
    /// <summary>
    /// Indexed first by candy and then by child index; it selects the visual variant inside each
    /// candy's chosen child.
    /// </summary>
    public MultiDimensionalSpriteArray[] candyTypes;

    public float moveTime = 0.5f;
    public int goodCandies = 6;
    public int toAsk = 3;

    [SerializeField]
    private int asked;

    private Randomizer rndBadCandy;
    private Randomizer rndCandy;
    private Randomizer rndCandyType;

    private int currentCrateIndex;
    private bool canClick;

    private FadeScreen FSCreen;
    /// <summary>
    /// Crate indexes used in earlier rounds, which SetupCurrentCrateIndex skips.
    /// </summary>
    private List<int> usedCrateIndexes;
    private List<ObjectSequence> alreadyClicked;
    /// <summary>
    /// Set to the number of matching candies in DoAsk, then counted down by MoveDone.
    /// </summary>
    private int goodCandyCount;
    private Vector3[] originalCandyPositions;
    private EduUtils.Sound.SoundManager _sManager;
    private List<EduUtils.Sound.SoundClip> _soundClips;
    private EduUtils.Sound.SoundClip _goodFXSoundclip;
    private EduUtils.Sound.SoundClip _badFXSoundclip;

    // Use this for initialization
    void Start () {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        usedCrateIndexes = new List<int>();
        rndCandyType = new Randomizer(candies[0].children, true);
        rndBadCandy = new Randomizer(crate.children, true);
        originalCandyPositions = new Vector3[candies.Length];
        for (int i = 0; i < candies.Length; i++)
        {
            candies[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += CandyClicked;
            originalCandyPositions[i] = candies[i].transform.position;
        }

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        DoAsk();
    }

    void DoAsk()
    {
        alreadyClicked = new List<ObjectSequence>();

        // Rounds 0 and 1 draw from [0, 2). Since indexes can't repeat, they use 0 and 1 in some
        // order. Later rounds draw from 2 up to the crate's child count.
        if (asked < 2)
        {
            SetupCurrentCrateIndex(0, 2);
        }
        else
        {
            SetupCurrentCrateIndex(2, crate.children.Length);
        }
        crate.setCurrentChildIndex(currentCrateIndex);

        // Walks the candies in random order until the randomizer reports none left, so the first
        // goodCandies visited become matches.
        rndCandy = new Randomizer(candies, false);
        goodCandyCount = 0;
        int index, childIndex;

        List<int> badCrateIndexList = new List<int>();

        while (rndCandy.randomRule.hasNumbersLeft())
        {
            index = rndCandy.getRandom();
            if (!candies[index].gameObject.activeSelf)
            {
                candies[index].gameObject.SetActive(true);
            }

            // Candies that were moved into the crate last round come back to their spots here.
            if (candies[index].transform.position != originalCandyPositions[index])
            {
                candies[index].transform.position = originalCandyPositions[index];
            }

            if (goodCandyCount < goodCandies)
            {
                childIndex = currentCrateIndex;
                candies[index].setCurrentChildIndex(childIndex);
                goodCandyCount++;
            }
            else
            {
                // sets a candy to a "wrong" crate or type
                int crateIndex;
                // Rerolls until the crate differs from the target. The wrong crates used are
                // gathered so their variety can be checked later.
                do
                {
                    crateIndex = rndBadCandy.getRandom();
                } while (crateIndex == currentCrateIndex);

                if (!badCrateIndexList.Contains(crateIndex))
                {
                    badCrateIndexList.Add(crateIndex);
                }

                candies[index].setCurrentChildIndex(crateIndex);

                childIndex = crateIndex;

            }

            // childIndex is the crate index just given to this candy, and a random variant inside
            // it is shown.
            candyTypes[index][childIndex].setCurrentChildIndex(rndCandyType.getRandom());
        }

        // if not all types are allready shown, shows it on a "wrong" crate
        if (badCrateIndexList.Count < 3)
        {
            for (int i = 0; i < 4; i++)
            {
                if (MissingType(i))
                {
                    int badCrateIndex = GetABadCrateIndex();
                    candies[badCrateIndex].setCurrentChildIndex(i);
                }
            }
        }
        canClick = true;
    }

    /// <summary>
    /// Returns true when no candy currently shows the given child index.
    /// </summary>
    bool MissingType(int index)
    {
        bool isMissing = true;
        for (int i = 0; i < candies.Length; i++)
        {
            if (candies[i].CurrentChildIndex == index)
            {
                isMissing = false;
                break;
            }
        }
        return isMissing;
    }

    /// <summary>
    /// Returns the first candy that is not a match and whose index is shared with at least one
    /// other candy, so moving it hides no type. Falls back to candy 0 when none qualifies.
    /// </summary>
    int GetABadCrateIndex()
    {
        for (int i = 0; i < candies.Length; i++)
        {
            if (candies[i].CurrentChildIndex != currentCrateIndex && System.Array.FindAll(candies, c => c.CurrentChildIndex == candies[i].CurrentChildIndex).Length > 1)
            {
                return i;
            }
        }
        return 0;
    }

    void CandyClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (canClick && !alreadyClicked.Contains(target))
            {
                if (target.CurrentChildIndex == currentCrateIndex)
                {
                    // goede click
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    // This effect has no completion handler; progress comes from the tween's
                    // OnComplete calling MoveDone.
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity);

                    // The renderer sits two levels deep: the candy's current child is itself a
                    // sequence, and that sequence's current child is what draws.
                    ObjectSequence candySeq = target.CurrentChild.GetComponent<ObjectSequence>();
                    var targetRenderer = candySeq.CurrentChild.GetComponent<SpriteRenderer>();
                    targetRenderer.sortingOrder = 1;
                    target.transform.DOMove(crate.transform.position, moveTime).SetEase(Ease.Linear).OnComplete(() => {
                        targetRenderer.sortingOrder = 0;
                        target.gameObject.SetActive(false);
                        MoveDone();
                    });
                }
                else
                {
                    // At zero lives die(0) is called, and the bad sound and bookkeeping below
                    // still run.
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
                        canClick = false;
                        die(0);
                        
                    }

                    _badFXSoundclip.Play();
                    Debug.Log("Bad click!");
                    alreadyClicked.Add(target);
                }
            }
        }
    }

    /// <summary>
    /// Each landed match lowers goodCandyCount, and the round ends at zero. With 6 good candies,
    /// the sixth landing starts the next round, or calls die(1) once asked reaches toAsk.
    /// </summary>
    void MoveDone()
    {
        goodCandyCount--;
        if (goodCandyCount <= 0)
        {
            asked++;
            if (asked >= toAsk)
            {
                Debug.Log("END GAME GOOD!");
                die(1);
                
            } else
            {
                FSCreen.FadeInOut(0.4f, 0.7f);
            }
        } else
        {
            // Between matches the wrong-click list is cleared, so earlier wrong candies can be
            // clicked again and cost another life.
            alreadyClicked = new List<ObjectSequence>();
            canClick = true;
        }
    }

    /// <summary>
    /// Random.Range on ints excludes max, so the loop needs an unused index in [min, max) to end.
    /// </summary>
    void SetupCurrentCrateIndex(int min, int max)
    {
        do
        {
            currentCrateIndex = Random.Range(min, max);
        }
        while (usedCrateIndexes.Contains(currentCrateIndex));
        usedCrateIndexes.Add(currentCrateIndex);
    }

    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        // DoAsk runs on FADEIN and sets canClick itself; INVISIBLE sets it true as well.
        if (state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else if (state == FadeState.FADEIN)
        {
            DoAsk();
        }
    }
}
