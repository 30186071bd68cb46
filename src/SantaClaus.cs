/*
 * Runs a side-scrolling gift drop in which Santa and two deer bob in place while clouds, trees and
 * snow slide left, and houses entering a trigger zone become the click target. Start registers
 * sounds, hooks the zone's trigger to HouseEnteredCollider, randomizes obstacle states and calls
 * DoAsk to start the tweens. Update turns one click per house into a gift jump when the house
 * shows child 1, or into a life loss otherwise. The round ends when the snow tween finishes, won
 * only if at least one gift was delivered, or earlier when lives run out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class SantaClaus : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;
    public ParticleSystemCleaner goodEffect;
    
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public AudioClip _clickFXClip;

    public Transform santaTransform;
    public Transform deerOneTransform;
    public Transform deerTwoTransform;
    public Transform cloudParent;
    public Transform treesParent;
    public Transform snowParent;

    public GameObject houseDetectionZone;
    public ObjectSequence[] obstacles;

    public ObjectSequence giftPrefab;

    /// <summary>
    /// Bob offset in world units and the duration in seconds of one leg of the yoyo loop; the deer
    /// fields work the same way.
    /// </summary>
    public float santaMoveValue = 0.2f;
    public float santaMoveSpeed = 0.3f;
    public float deerOneMoveValue = 0.2f;
    public float deerOneMoveSpeed = 0.3f;
    public float deerTwoMoveValue = 0.2f;
    public float deerTwoMoveSpeed = 0.3f;
    public float cloudMoveSpeed = 10f;
    /// <summary>
    /// Scroll targets are absolute world X positions, reached over the paired speed value, which is
    /// a duration in seconds rather than a rate.
    /// </summary>
    public float cloudEndX = -30f;
    public float treesMoveSpeed = 10f;
    public float treesEndX = -60f;
    public float snowMoveSpeed = 10f;
    public float snowEndX = -30f;
    public float giftJumpPower = 1f;
    public float giftMoveSpeed = 0.5f;
    
    ObjectSequence currentHouseOnScreen = null;
    /// <summary>
    /// Counts consecutive obstacles set to child 0 during Start; it never goes above 1.
    /// </summary>
    int badObstacleCount = 0;

    bool canClick = false;

    /// <summary>
    /// Holds only the most recently started layer coroutine.
    /// </summary>
    private IEnumerator changeGiftLayer;
    private bool deliveredAtLeastOneGift = false;

    //Sound
    private SoundManager _sManager;

    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    private SoundClip _clickFXSoundclip;
    //

    void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, SOUND_TYPE.VOICE);

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, SOUND_TYPE.SFX);
        _badFXSoundclip = _sManager.addSound(_badFXClip, SOUND_TYPE.SFX);
        _clickFXSoundclip = _sManager.addSound(_clickFXClip, SOUND_TYPE.SFX);

        houseDetectionZone.AddComponent<ColliderEventSystem>().TriggerEntered += HouseEnteredCollider;

        badObstacleCount = 0;
        // Sets each obstacle to child 0 or 1 at random but forces child 1 right after a 0, so two
        // 0s never sit side by side; for example a draw of 0, then the forced 1, then a draw of 0
        // gives 0,1,0.
        foreach (ObjectSequence obstacle in obstacles)
        {
            if (badObstacleCount > 0)
            {
                badObstacleCount = 0;
                obstacle.setCurrentChildIndex(1);
            }
            else
            {
                int rand = Random.Range(0, 2);
                obstacle.setCurrentChildIndex(rand);
                if (rand == 0)
                {
                    badObstacleCount++;
                }
            }
        }

        DoAsk();
    }

    private void HouseEnteredCollider(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Only colliders tagged House count; each new house replaces the previous target and
        // reopens the input that the last click closed.
        if (other.tag == "House")
        {
            currentHouseOnScreen = other.gameObject.GetComponent<ObjectSequence>();
            canClick = true;
        }
    }

    /// <summary>
    /// Starts endless yoyo bobbing for Santa and both deer, with deer two delayed by one leg so the
    /// deer move out of step, plus one-shot scrolls for clouds, trees and snow; only the snow
    /// tween's completion calls EndGame, so snowMoveSpeed sets the length of the round.
    /// </summary>
    private void DoAsk()
    {
        // Move Santa
        santaTransform.DOMoveY(santaTransform.position.y - santaMoveValue, santaMoveSpeed)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear);
        
        
        // Move Deer One
        deerOneTransform.DOMoveY(deerOneTransform.position.y - deerOneMoveValue, deerOneMoveSpeed)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear);
        
        // Move Deer Two
        deerTwoTransform.DOMoveY(deerTwoTransform.position.y - deerTwoMoveValue, deerTwoMoveSpeed)
            .SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear)
            .SetDelay(deerTwoMoveSpeed);
        
        
        // Move Clouds
        cloudParent.DOMoveX(cloudEndX, cloudMoveSpeed)
            .SetEase(Ease.Linear);
        
        // Move Trees
        treesParent.DOMoveX(treesEndX, treesMoveSpeed)
            .SetEase(Ease.Linear);
        
        // Move Snow
        snowParent.DOMoveX(snowEndX, snowMoveSpeed)
            .SetEase(Ease.Linear)
            .OnComplete(EndGame);

        
        // Input is open, but Update also needs a house from the trigger zone before a click does
        // anything.
        canClick = true;
    }

    void StopTweens()
    {
        // Kills the looping and scrolling tweens so nothing moves after the end; gift jump tweens
        // run on the gift transforms and are not touched.
        santaTransform.DOKill();
        deerOneTransform.DOKill();
        deerTwoTransform.DOKill();
        cloudParent.DOKill();
        treesParent.DOKill();
        snowParent.DOKill();

    }

    private void EndGame()
    {
        canClick = false;
        StopTweens();

        // A single delivered gift is enough to win; misses matter only through lives.
        if (deliveredAtLeastOneGift)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            Debug.Log("END GAME BAD!");
            die(0);
        }
        
    }

    void Update()
    {
        if (canClick)
        {
            // Only the frame the left button is pressed counts, and only once a house has entered
            // the zone.
            if (currentHouseOnScreen != null && Input.GetMouseButtonDown(0))
            {
                Vector3 worldPosition = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
                worldPosition.z = 0;
                
                // Clicks in the top-right world corner, right of x 8.5 and above y 4, are ignored
                // and leave input open.
                if (worldPosition.x > 8.5f && worldPosition.y > 4f) return;
                
                // Closes input until the next house enters the trigger zone, so each house takes
                // one click.
                canClick = false;
                // Child index 1 marks a house that should get a gift, and any other index makes
                // this a wrong click.
                if (currentHouseOnScreen.CurrentChildIndex == 1)
                {
                    _clickFXSoundclip.Play();
                    Debug.Log("Good click!");
                    if (!deliveredAtLeastOneGift)
                    {
                        deliveredAtLeastOneGift = true;
                    }

                    // The gift spawns at Santa, is reparented to the house while keeping its world
                    // position, then jumps once to the house's local origin over giftMoveSpeed
                    // seconds.
                    ObjectSequence gift = Instantiate(giftPrefab, santaTransform.position, Quaternion.identity);
                    changeGiftLayer = ChangeGiftLayer(gift);
                    StartCoroutine(changeGiftLayer);

                    gift.transform.parent = currentHouseOnScreen.transform;
                    gift.transform
                        .DOLocalJump(Vector3.zero, giftJumpPower, 1, giftMoveSpeed)
                        .SetEase(Ease.Linear)
                        .OnComplete(() =>
                        {
                            _goodFXSoundclip.Play();
                            // The effect appears at the house's x but at a fixed y of -2.5, and
                            // currentHouseOnScreen is read when the jump ends, not when the click
                            // happened.
                            Vector3 pos = currentHouseOnScreen.transform.position;
                            pos.y = -2.5f;
                            Instantiate(goodEffect, pos, Quaternion.identity);
                            
                            Destroy(gift.gameObject);
                            //Animasyon basarili
                        });
                }
                else
                {
                    // As in the good branch, the bad sound and log still run after die(0).
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        Debug.Log("END GAME BAD!");
                        StopTweens();
                        die(0);
                    }

                    _badFXSoundclip.Play();
                    Debug.Log("Bad click!");
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.05 s before reading the renderer of the gift's current child and another 0.1 s
    /// before moving it to the foreground4 sorting layer, so the layer changes 0.15 s into the
    /// jump.
    /// </summary>
    private IEnumerator ChangeGiftLayer(ObjectSequence gift)
    {
        yield return new WaitForSeconds(0.05f);
        SpriteRenderer giftRenderer = gift.CurrentChild.GetComponent<SpriteRenderer>();
        yield return new WaitForSeconds(0.1f);
        giftRenderer.sortingLayerName = "foreground4";
    }
}
