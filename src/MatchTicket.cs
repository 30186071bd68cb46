using DG.Tweening;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchTicket : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;
    public float ticketMoveTime = 1f;
    public int toAsk = 4;
    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ParticleSystemCleaner goodEffect;
    public ObjectSequence[] topTickets;
    public ObjectSequence[] bottomTickets;
    public Transform quastionPanelTransform;
    public SpriteRenderer quastionPanelRenderer;
    public SpriteRenderer quastionRenderer;

    [SerializeField] private int asked;
    private Randomizer rndTopTicketChildren;
    private Randomizer rndBottomTicket;
    private List<ObjectSequence> alreadyClicked;
    private int visibleTopTicketIndex;
    private int hiddenTopTicketIndex;
    private int hiddenTopTicketPartIndex;
    private int currentTopChildrenIndex;
    private int currentGoodBottomTicketIndex;
    private int lastTicketIndex = -1;
    private bool canClick;
    private FadeScreen FSCreen;
    private Vector3[] bottomTicketOriginalPositions;

    EduUtils.Sound.SoundManager _sManager;
    List<EduUtils.Sound.SoundClip> _soundClips;
    EduUtils.Sound.SoundClip _goodFXSoundclip;
    EduUtils.Sound.SoundClip _badFXSoundclip;

    void Start()
    {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _soundClips = _sManager.addSounds(this._clips, "VOICE");
        _goodFXSoundclip = _sManager.addSound(this._goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound(this._badFXClip, "SFX");

        // setup top tickets randomizer with just their children.
        rndTopTicketChildren = new Randomizer(topTickets[0].children, true);
        rndBottomTicket = new Randomizer(bottomTickets, true);

        bottomTicketOriginalPositions = new Vector3[bottomTickets.Length];
        for (int a = 0; a < bottomTickets.Length; a++)
        {
            // add the mouse event script to generate good mouse events on the bottom tickets.
            bottomTickets[a].gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += new GenericMouseEvent<ObjectSequence>.MouseDelegate(BottomTicketClicked);
            bottomTicketOriginalPositions[a] = bottomTickets[a].transform.position;
        }
        FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        FSCreen.FadeEvent += new FadeScreen.FadeDeleage(FSCreen_FadeEvent);
        DoAsk();
    }

    /// <summary>
    /// Handles the mouse events of the bottom tickets.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    private void BottomTicketClicked(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            if (target.CurrentChildIndex == topTickets[hiddenTopTicketIndex].CurrentChildIndex)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                foreach (ObjectSequence os in bottomTickets)
                {
                    if (os != target)
                    {
                        os.gameObject.SetActive(false);
                    }
                }
                quastionPanelRenderer.DOFade(0, ticketMoveTime).SetEase(Ease.Linear);
                quastionRenderer.DOFade(0, ticketMoveTime).SetEase(Ease.Linear);
                target.transform.DOMove(topTickets[hiddenTopTicketIndex].transform.position, ticketMoveTime).SetEase(Ease.Linear).OnComplete(
                    delegate()
                    {
                        Instantiate(goodEffect, topTickets[hiddenTopTicketIndex].transform.position, Quaternion.identity).ParticleSystemDone += new ParticleSystemEvent.ParticlySystemDoneDelegate(GoodEffectDone);
                    });
            }
            else
            {
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    this.canClick = false;
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
                _badFXSoundclip.Play();
                Debug.Log("Bad click!");
                alreadyClicked.Add(target);
            }
        }
    }

    /// <summary>
    /// Randomize both the top ticket and the bottom tickets.
    /// </summary>
    private void DoAsk()
    {
        // reset the already clicked flags on the bottom tickets
        alreadyClicked = new List<ObjectSequence>();

        // fade back in the question screen
        quastionPanelRenderer.DOFade(1, 0).SetEase(Ease.Linear);
        quastionRenderer.DOFade(1, 0).SetEase(Ease.Linear);

        // to make the movement of the tickets easy we have 2 top tickets on screen,
        // one is visible until the click is made and then play the hide/unhide part of their children animation.
        visibleTopTicketIndex = UnityEngine.Random.Range(0, topTickets.Length);
        hiddenTopTicketIndex = visibleTopTicketIndex == 0 ? 1 : 0;

        // randomize the top tickets childrens
        do
        {
            currentTopChildrenIndex = rndTopTicketChildren.getRandom();
        } while (currentTopChildrenIndex == lastTicketIndex); // try to show new ticket all the time

        lastTicketIndex = currentTopChildrenIndex;
        topTickets[visibleTopTicketIndex].setCurrentChildIndex(currentTopChildrenIndex);
        // enable the ticket after we set an index.
        if (!topTickets[visibleTopTicketIndex].gameObject.activeSelf)
        {
            topTickets[visibleTopTicketIndex].gameObject.SetActive(true);
        }

        // the hidden has same index of visibleticket.
        topTickets[hiddenTopTicketIndex].setCurrentChildIndex(currentTopChildrenIndex);
        hiddenTopTicketPartIndex = topTickets[hiddenTopTicketIndex].CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex;
        topTickets[hiddenTopTicketIndex].gameObject.SetActive(false);
        
        // move the question panel to the hidden part of the top ticket
        quastionPanelTransform.position = topTickets[hiddenTopTicketIndex].transform.position;

        // randomize bottom tickets
        currentGoodBottomTicketIndex = rndBottomTicket.getRandom();        
        for (int a = 0; a < bottomTickets.Length; a++)
        {
            if (bottomTickets[a].transform.position != bottomTicketOriginalPositions[a])
            {
                bottomTickets[a].transform.position = bottomTicketOriginalPositions[a];
            }
            // re enable the ticket after we set everything.
            if (!bottomTickets[a].gameObject.activeSelf)
            {
                bottomTickets[a].gameObject.SetActive(true);
            }

            int childIndex;
            if (a == currentGoodBottomTicketIndex)
            {
                childIndex = currentTopChildrenIndex;
            }
            else
            {
                do
                {
                    childIndex = rndTopTicketChildren.getRandom();
                } while (childIndex == currentTopChildrenIndex);
            }
            bottomTickets[a].setCurrentChildIndex(childIndex);
            // using the hidden part index of the top ticket we set the bottomticket
            // to have the same child hidden.
            bottomTickets[a].CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(hiddenTopTicketPartIndex);
        }

        canClick = true;
    }

    /// <summary>
    /// Handles the end of the good effect
    /// ParticleSystemEvent that is dispatched when a good effect is done.
    /// </summary>
    /// <param name="target"></param>
    private void GoodEffectDone(ParticleSystemEvent target)
    {
        asked++;
        if (asked >= toAsk)
        {
            canClick = false;
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            FSCreen.FadeInOut(0.4f, 0.7f);
        }
    }

    /// <summary>
    /// Handles the fade event of the fadescreen.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="state"></param>
    private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
    {
        if (state == FadeState.INVISIBLE)
        {
            canClick = true;
        }
        else if (state == FadeState.FADED_OUT)
        {
            DoAsk();
        }
    }
}
