/*
 * Runs a matching game in which a job picture is shown and the player clicks the vehicle that
 * belongs to it. Each round puts the matching vehicle at a random slot and fills the other slots
 * with distinct other types. A wrong click costs a life and dims that vehicle; a right click hides
 * the rest, slides the chosen vehicle to middlePoint and plays an effect. The effect's completion
 * counts the round and either ends the game with die(1) after toAsk rounds or fades to the next
 * round; running out of lives ends it with die(0).
 */
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Events;
using DG.Tweening;
using EduUtils.Visual.FadeScreen;
using EduUtils.Sound;

public class JobVehicles : FendeTo_MainGameScript {

    public int toAsk = 5;
    public LifeHUD lifeHUD;
    public ParticleSystemCleaner goodEffect;

    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;

    public ObjectSequence job;
    public ObjectSequence[] vehicles;

    public Transform middlePoint;

    [SerializeField]
    private int asked;

    private int currentJobIndex;
    private int currentGoodVehicleIndex;
    private Randomizer rndJob;
    private Randomizer rndVehicle;
    private Randomizer rndVehicleType;

    private bool canClick;

    private FadeScreen FSCreen;

    /// <summary>
    /// Vehicle types already shown this round, starting with the job's own index.
    /// </summary>
    private List<int> usedIndexes;

    private List<ObjectSequence> alreadyClicked;

    /// <summary>
    /// Start positions captured once in Start, so each round can undo the slide to middlePoint.
    /// </summary>
    private Vector3[] originalVehiclePositions;

private SoundManager _sManager;
private SoundClip _goodFXSoundclip;
private SoundClip _badFXSoundclip;

    // Use this for initialization
    void Start() {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        rndJob = new Randomizer(job.children, true);
        rndVehicle = new Randomizer(vehicles, true);
        rndVehicleType = new Randomizer(vehicles[0].children, true);

        originalVehiclePositions = new Vector3[vehicles.Length];

        for (int i = 0; i < vehicles.Length; ++i) {
            vehicles[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += VehicleClicked;
            originalVehiclePositions[i] = vehicles[i].transform.position;
        }

        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += FSCreen_FadeEvent;

        DoAsk();
    }

    void DoAsk() {

        alreadyClicked = new List<ObjectSequence>();

        usedIndexes = new List<int>();

        currentJobIndex = rndJob.getRandom(false);
        job.setCurrentChildIndex(currentJobIndex);
        // Seeding the list with the job index keeps distractor vehicles from also matching the
        // job.
        usedIndexes.Add(currentJobIndex);

        currentGoodVehicleIndex = rndVehicle.getRandom(false);

        Debug.Log("Good vehicle index: " + currentGoodVehicleIndex);

        for (int i = 0; i < vehicles.Length; ++i) {

            if (!vehicles[i].gameObject.activeSelf) {
                vehicles[i].gameObject.SetActive(true);
            }

            // Visibility and position changed by the previous correct click are restored here.
            if (vehicles[i].transform.position != originalVehiclePositions[i]) {
                vehicles[i].transform.position = originalVehiclePositions[i];
            }

            // Runs before the child is switched, so it restores the child that a wrong click
            // dimmed last round.
            ChangeAlpha(vehicles[i], 1f);

            if (i == currentGoodVehicleIndex) {
                // Vehicle and job sequences share child indexes: vehicle child k belongs to job
                // child k.
                vehicles[i].setCurrentChildIndex(currentJobIndex);
            } else {
                int rndType;
                // Redraws until an unused type comes up: with three vehicles and job 4, the two
                // distractors keep drawing until they get types other than 4 and other than each
                // other.
                do {
                    rndType = rndVehicleType.getRandom(false);
                } while (usedIndexes.Contains(rndType));

                usedIndexes.Add(rndType);
                vehicles[i].setCurrentChildIndex(rndType);
            }
        }

        canClick = true;
    }

    void VehicleClicked(ObjectSequence target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            if (canClick && !alreadyClicked.Contains(target)) {
                //if good click
                if (target.CurrentChildIndex == job.CurrentChildIndex) {

                    canClick = false;
                    
                    Debug.Log("Good click!");
                    
                    _goodFXSoundclip.Play();
                    
                    foreach (ObjectSequence go in vehicles) {
                        if (go != target) {
                            go.gameObject.SetActive(false);
                        }
                    }

                    // Tweens for half a second at constant speed; the effect below spawns at the
                    // position the vehicle had when it was clicked.
                    target.transform.DOMove(middlePoint.position, 0.5f).SetEase(Ease.Linear);

                    //show particle
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;
                } else {
                    if (lifeHUD.decreaseLifes() <= 0) {
                        canClick = false;
                        Debug.Log("END GAME BAD!");
                        die(0);
                    }

                    Debug.Log("Bad click!");
                    
                    _badFXSoundclip.Play();
                    alreadyClicked.Add(target);

                    // Half alpha marks a vehicle that has already been ruled out.
                    ChangeAlpha(target, 0.5f);
                }
            }
        }
    }

    void ChangeAlpha(ObjectSequence target, float alphaAmount) {
        // Acts only on the currently shown child, and writes the colour only when the alpha
        // differs.
        SpriteRenderer srend = target.CurrentChild.GetComponent<SpriteRenderer>();

        Color c = srend.color;

        if (c.a != alphaAmount) {
            c.a = alphaAmount;
            srend.color = c;
        }
    }

    void GoodEffectDone(ParticleSystemEvent target) {
        //next ask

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
