/*
 * Runs a counting round: a number is shown on a paper, the player clicks the paper's ball to send
 * that many balls onto the tree, then confirms with the OK button. Start registers sounds and
 * click handlers, records positions and slides the paper off-screen, and DoAsk slides it back and
 * picks the ball type and number. Balls sent this round sit in temporaryBallsOnTreeList until OK
 * commits them to ballsOnTreeList, which persists across rounds, so the tree fills up. canClick
 * and canOkButtonClick are cleared while a tween runs and set again in its OnComplete.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChristmasTree : FendeTo_MainGameScript {

    public LifeHUD lifeHUD;

    public ParticleSystemCleaner goodEffect;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public AudioClip _clickFXClip;

    public Transform paperTransform;
    public ObjectSequence girl;
    public ObjectSequence[] ballsOnTree;
    public ObjectSequence numberOnPaper;
    public ObjectSequence ballOnPaper;
    public GameObject okButton;
    public float paperMoveOutPositionX = 13;
    public float paperMoveTime = 0.7f;
    public float ballToTreeMoveTime = 0.5f;
    public int toAsk = 5;
    /// <summary>
    /// Starts true. It is cleared when a tree ball is taken back or after a wrong answer, and set
    /// again only when a ball tween finishes, so OK can't be pressed while a ball is moving.
    /// </summary>
    private bool canOkButtonClick = true;
    [SerializeField]
    private int asked;
    
    /// <summary>
    /// Number of balls sent to the tree in the current round, compared with the shown number when
    /// OK is pressed.
    /// </summary>
    private int ballsMovedToTree;

    private Randomizer rndBall;
    private Randomizer rndBallOnTree;

    private int currentBallIndex;

    private float originalPaperPositionX;

    private Vector3[] originalBallsOnTreePosition;
    /// <summary>
    /// Slot indexes into ballsOnTree of balls committed by earlier correct answers; these stay
    /// visible and are never picked again.
    /// </summary>
    private List<int> ballsOnTreeList;
    /// <summary>
    /// Slots filled during the current round, which can still be taken back by clicking them.
    /// </summary>
    private List<int> temporaryBallsOnTreeList;

    private bool canClick;
    /// <summary>
    /// Set to -1 before the first round, so any number index may be picked then.
    /// </summary>
    private int previousNumberOnPaperIndex;
    private IEnumerator girlNormalFace;
    private EduUtils.Sound.SoundManager _sManager;
    private List<EduUtils.Sound.SoundClip> _soundClips;
    private EduUtils.Sound.SoundClip _goodFXSoundclip;
    private EduUtils.Sound.SoundClip _badFXSoundclip;
    private EduUtils.Sound.SoundClip _clickFXSoundclip;

    // Use this for initialization
    void Start () {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
        _clickFXSoundclip = _sManager.addSound(_clickFXClip, "SFX");
        ballsOnTreeList = new List<int>();

        previousNumberOnPaperIndex = -1;

        rndBall = new Randomizer(ballOnPaper.children, true);

        ballOnPaper.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += BallOnPaperClicked;
        okButton.AddComponent<MouseEventSystem>().MouseEvent += OkButtonClicked;

        originalPaperPositionX = paperTransform.position.x;

        // The paper begins off-screen at paperMoveOutPositionX, and DoAsk slides it back to the
        // recorded X.
        paperTransform.position = new Vector3(paperMoveOutPositionX, paperTransform.position.y, paperTransform.position.z);

        originalBallsOnTreePosition = new Vector3[ballsOnTree.Length];
        for (int i = 0; i < ballsOnTree.Length; i++)
        {
            ballsOnTree[i].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += TreeBallClicked;
            
            // Tree positions are captured before the balls are hidden, because balls are later
            // parked on the paper and tweened back to these targets.
            originalBallsOnTreePosition[i] = ballsOnTree[i].transform.position;
            ballsOnTree[i].gameObject.SetActive(false);
        }

        DoAsk();
    }

    void DoAsk()
    {
        girl.setCurrentChildIndex(0);
        temporaryBallsOnTreeList = new List<int>();
        rndBallOnTree = new Randomizer(ballsOnTree, true);
        ballsMovedToTree = 0;
        currentBallIndex = rndBall.getRandom();
        ballOnPaper.setCurrentChildIndex(currentBallIndex);

        int numberIndex;
        // Rerolls until the number differs from the previous round, so the number sequence needs
        // at least two children for the loop to end.
        do
        {
            numberIndex = Random.Range(0, numberOnPaper.children.Length);
        } while (numberIndex == previousNumberOnPaperIndex);
        previousNumberOnPaperIndex = numberIndex;
        numberOnPaper.setCurrentChildIndex(numberIndex);

        // Once the paper is in place, every uncommitted ball is parked on the paper's ball and
        // hidden, so the next send tweens it from there. Clicks open only after this.
        paperTransform.DOMoveX(originalPaperPositionX, paperMoveTime).SetEase(Ease.Linear).OnComplete(() => {
            for (int i = 0; i < ballsOnTree.Length; i++)
            {
                if (!ballsOnTreeList.Contains(i))
                {
                    ballsOnTree[i].transform.position = ballOnPaper.transform.position;
                    ballsOnTree[i].gameObject.SetActive(false);
                }
            }
            canClick = true;
        });
    }

    void BallOnPaperClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // Three gates apply: no tween is running, fewer balls have been sent than the count of
            // number children, and a free slot is left among all tree balls. The last gate also
            // lets the slot search below end.
            if (canClick && ballsMovedToTree < numberOnPaper.children.Length && ballsOnTreeList.Count + temporaryBallsOnTreeList.Count < ballsOnTree.Length)
            {
                canClick = false;
                    _clickFXSoundclip.Play();
                ballsMovedToTree++;
                int index;
                // Rerolls until the slot is neither committed nor already used this round.
                do
                {
                    index = rndBallOnTree.getRandom();
                } while (ballsOnTreeList.Contains(index) || temporaryBallsOnTreeList.Contains(index));
                temporaryBallsOnTreeList.Add(index);
                // The tree ball takes the paper ball's current type.
                ballsOnTree[index].setCurrentChildIndex(currentBallIndex);
                ballsOnTree[index].gameObject.SetActive(true);

                // The ball flies from the paper to its slot, and both flags reopen when it lands.
                ballsOnTree[index].transform.DOMove(originalBallsOnTreePosition[index], ballToTreeMoveTime).SetEase(Ease.Linear).OnComplete(() => {
                    canClick = true;
                    canOkButtonClick = true;
                });
            }
        }
    }

    void TreeBallClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (canClick)
            {
                canClick = false;
                canOkButtonClick = false;
                // Only uncommitted balls reach this handler, because OK unsubscribes committed
                // ones.
                ballsMovedToTree--;
                int index = System.Array.IndexOf(ballsOnTree, target);
                // Remove takes the value, which is the slot index stored by BallOnPaperClicked.
                temporaryBallsOnTreeList.Remove(index);

                target.transform.DOMove(ballOnPaper.transform.position, ballToTreeMoveTime).SetEase(Ease.Linear).OnComplete(() => {
                    target.gameObject.SetActive(false);
                    canClick = true;
                    canOkButtonClick = true;
                });
            }
        }
    }

    void OkButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (canClick && canOkButtonClick)
            {
                // Child indexes start at zero, so the expected count is one more: number child 2
                // needs 3 balls.
                if (ballsMovedToTree == numberOnPaper.CurrentChildIndex + 1)
                {
                    //goede click
                    canClick = false;
                    Debug.Log("Good click!");
                    _goodFXSoundclip.Play();
                    girl.setCurrentChildIndex(1);

                    // Commits the round's balls and unsubscribes them, so they can no longer be
                    // taken back.
                    foreach (int index in temporaryBallsOnTreeList)
                    {
                        ballsOnTreeList.Add(index);
                        ballsOnTree[index].gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= TreeBallClicked;
                    }
                    // The effect spawns at the OK button, and the next round or the win waits for
                    // GoodEffectDone. canClick stays false until DoAsk's paper slide ends.
                    Instantiate(goodEffect, target.transform.position, Quaternion.identity).ParticleSystemDone += GoodEffectDone;

                }
                else
                {
                    // The return of decreaseLifes is treated as lives left. At zero or below,
                    // die(0) is called, and the code below still runs.
                    if (lifeHUD.decreaseLifes() <= 0)
                    {
                        canClick = false;
                        Debug.Log("END GAME BAD!");
                        die(0);
                        
                    }

                    _badFXSoundclip.Play();

                    Debug.Log("Bad click!");
                    girl.setCurrentChildIndex(2);
                    // The coroutine is kept in a field; after one second it sets the girl back to
                    // the normal face.
                    girlNormalFace = GirlNormalFace();
                    StartCoroutine(girlNormalFace);
                    
                    // After a wrong answer the round's balls return to the paper hidden and the
                    // count restarts from zero. OK stays disabled until a new ball lands.
                    canOkButtonClick = false;
                    foreach (int index in temporaryBallsOnTreeList)
                    {
                        ballsOnTree[index].transform.position = ballOnPaper.transform.position;
                        ballsOnTree[index].gameObject.SetActive(false);
                    }
                    temporaryBallsOnTreeList = new List<int>();
                    ballsMovedToTree = 0;
                }
            }
        }
    }

    IEnumerator GirlNormalFace()
    {
        yield return new WaitForSeconds(1.0f);
        girl.setCurrentChildIndex(0);
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        // Counts correct rounds. Reaching toAsk ends the game through die(1); otherwise the paper
        // slides out and its OnComplete starts the next round with DoAsk.
        asked++;
        if (asked >= toAsk)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die(1);
            
        } else
        {
            paperTransform.DOMoveX(paperMoveOutPositionX, paperMoveTime).SetEase(Ease.Linear).OnComplete(DoAsk);
        }
            
    }
}
