/*
 * Runs a rounds-based ordering game: one square blinks at a time, and the player must click the
 * item whose nested size sequence currently shows that square's index. Start registers the sounds,
 * records where each item starts and calls DoAsk. DoAsk picks one variant for every item, gives
 * each item a random size and starts the first square blinking. A correct click flies the item
 * onto the square, and ItemMoveDone moves on to the next square until the row is full. RoundDone
 * then either ends the game after toAsk rounds or fades the screen, and the fade's AFTER_FADE_OUT
 * event calls DoAsk again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;

public class RearrangeItems : FendeTo_MainGameScript
{
	public LifeHUD lifeHUD;
	public ParticleSystemCleaner goodEffect;

	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public GameObject[] squares;

	public ObjectSequence[] items;

	public MultiDimensionalSpriteArray[] itemSizes;


	/// <summary>
	/// Count of finished rounds, compared with toAsk in RoundDone.
	/// </summary>
	[SerializeField] private int asked = 0;
	/// <summary>
	/// Position in squares of the square being filled; it is also the child index a clicked item
	/// must show to be correct.
	/// </summary>
	private int currentSquareIndex = 0;
	private int currentItemIndex = 0;
	private Randomizer rndItem;
	private Randomizer rndItemSize;
	private bool canClick = false;
	private FadeScreen FSCreen;
	/// <summary>
	/// Items clicked wrongly for the current square; replaced with an empty list whenever the
	/// square changes, so they can be tried again.
	/// </summary>
	private List<ObjectSequence> alreadyClicked;
	/// <summary>
	/// Handle of the running blink coroutine, kept so StopSquareBlink can stop it.
	/// </summary>
	private IEnumerator startSquareBlink;
	/// <summary>
	/// Starting positions, restored by DoAsk after items were moved onto squares.
	/// </summary>
	private Vector3[] originalItemPositions;
	private TimeCalculator timeCalc;
	private SpriteRenderer currentSquareRenderer;
	public float itemMoveTime = 0.5f;
	public float squareBlinkTime = 0.3f;
	public float squareFadeAmount = 0.5f;
	public int toAsk = 4;
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;


	// Start is called before the first frame update
	void Start()
	{
		SoundManager.reset();
		this._sManager = SoundManager.getInstance();
		this._goodFXSoundclip = this._sManager.addSound(_goodFXClip, "SFX");
		this._badFXSoundclip = this._sManager.addSound(_badFXClip, "SFX");

		timeCalc = new TimeCalculator(1, itemMoveTime);
		// Both randomizers are built from the first item and the first size sequence and then
		// reused for every item.
		rndItem = new Randomizer(items[0].children, true);
		rndItemSize = new Randomizer(itemSizes[0][0].children, true);
		originalItemPositions = new Vector3[items.Length];
		for (int i = 0; i < items.Length; i++) {
			originalItemPositions[i] = items[i].transform.position;
		}

		// The fade screen starts invisible; its FadeEvent drives the restart of each round.
		FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
		FSCreen.FadeEvent += FSCreen_FadeEvent;

		DoAsk();
	}

	private void DoAsk()
	{
		alreadyClicked = new List<ObjectSequence>();
		currentSquareIndex = 0;
		// One variant is drawn per round and applied to every item, so the items differ only by
		// their size child.
		currentItemIndex = rndItem.getRandom(false);
		for (int i = 0; i < items.Length; i++) {
			if (items[i].transform.position != originalItemPositions[i]) {
				items[i].transform.position = originalItemPositions[i];
			}
			items[i].setCurrentChildIndex(currentItemIndex);
			// Each item gets its own size draw within the chosen variant.
			itemSizes[i][currentItemIndex].setCurrentChildIndex(rndItemSize.getRandom(false));
			// A correct click detaches the item's handler, so handlers are attached here again
			// every round.
			items[i].gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += ItemClicked;
		}
		// Cached before the coroutine starts, because StartSquareBlink reads this field rather
		// than its argument.
		currentSquareRenderer = squares[currentSquareIndex].GetComponent<SpriteRenderer>();
		startSquareBlink = StartSquareBlink(currentSquareIndex);
		StartCoroutine(startSquareBlink);
		canClick = true;
	}

	private void ItemClicked(ObjectSequence target, MouseEventType type)
	{
		// Ignores non-left clicks, clicks while input is locked during a move or fade, and items
		// already wrong for this square.
		if (type != MouseEventType.LEFT_CLICK || !canClick || alreadyClicked.Contains(target))
			return;

		// For example, on the third square (index 2) only an item whose nested sequence shows
		// child 2 is accepted.
		if (target.CurrentChild.gameObject.GetComponent<ObjectSequence>().CurrentChildIndex == currentSquareIndex) {
			// Input stays locked until the item lands and ItemMoveDone opens it again.
			canClick = false;
			target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= ItemClicked;
			Debug.Log("Good click!");
			_goodFXSoundclip.Play();
			// The blink is stopped first, so the square is left fully opaque before the item
			// arrives.
			StopSquareBlink();
			Instantiate(goodEffect, target.transform.position, Quaternion.identity);
			// The duration comes from timeCalc for the distance between the item and the square,
			// with linear easing.
			float time = timeCalc.calcTime(target.transform.position, squares[currentSquareIndex].transform.position);
			target.transform.DOMove(squares[currentSquareIndex].transform.position, time).SetEase(Ease.Linear).OnComplete(ItemMoveDone);
		} else {
			// Losing the last life calls die(0); the bad sound and the lock below still run
			// afterwards.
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

	void ItemMoveDone()
	{
		// For example, with four squares the index becomes 4 after the fourth landing, and
		// RoundDone runs.
		currentSquareIndex++;
		if (currentSquareIndex >= squares.Length) {
			RoundDone();
			return;
		} else {
			alreadyClicked = new List<ObjectSequence>();
			currentSquareRenderer = squares[currentSquareIndex].GetComponent<SpriteRenderer>();
			startSquareBlink = StartSquareBlink(currentSquareIndex);
			StartCoroutine(startSquareBlink);
			canClick = true;
		}
	}

	void RoundDone()
	{
		asked++;
		if (asked >= toAsk) {
			Debug.Log("END GAME GOOD!");
			die(1);
		} else {
			// canClick stays false here; DoAsk sets it true after the fade out, and the INVISIBLE
			// state sets it again.
			FSCreen.FadeInOut(0.7f, 0.5f);
		}
	}

	IEnumerator StartSquareBlink(int currentSquareIndex)
	{
		while (true) {
			// An alpha of exactly 1 fades down to squareFadeAmount, and any other alpha fades back
			// to 1.
			float target = currentSquareRenderer.color.a == 1f ? squareFadeAmount : 1f;
			currentSquareRenderer.DOFade(target, squareBlinkTime);
			// The extra 0.01 s lets each fade finish before the alpha is checked again; for
			// example, 0.3 s waits 0.31 s.
			yield return new WaitForSeconds(squareBlinkTime + 0.01f);
		}
	}

	void StopSquareBlink()
	{
		StopCoroutine(startSquareBlink);
		// Killing the running fade keeps it from overwriting the alpha reset that follows.
		currentSquareRenderer.DOKill();
		startSquareBlink = null;
		Color targetColor = currentSquareRenderer.color;
		targetColor.a = 1;
		currentSquareRenderer.color = targetColor;
	}

	void FSCreen_FadeEvent(FadeScreen target, FadeState state)
	{
		switch (state) {
			case FadeState.AFTER_FADE_OUT:
				// The next round is set up while the screen is covered.
				DoAsk();
				break;
			case FadeState.INVISIBLE:
				canClick = true;
				break;
			default:
				break;
		}
	}
}
