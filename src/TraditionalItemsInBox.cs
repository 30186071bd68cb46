/*
 * Runs an odd-one-out packing game. Each round, one random item slot shows its bad variant (child
 * 1), and the rest show good variants (child 0) with random pictures. All the pictures fade in
 * before input opens. Clicking a good item detaches its picture and tweens it above the box and
 * then into the next box slot. Three good items end the round, and clicking the bad item costs a
 * life. After toAsk rounds, die(1) is called; otherwise the bad item fades out and DoAsk sets up
 * the next round.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class TraditionalItemsInBox : FendeTo_MainGameScript
{
	public LifeHUD lifeHUD;
	public ParticleSystemCleaner goodEffect;

	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public Transform positionAboveBox;
	public Transform[] positionsInBox;
	public ObjectSequence[] items;
	public MultiDimensionalSpriteArray[] goodOrBadItems;

	[SerializeField] private int asked = 0;
	private int goodItemsMoved = 0;
	/// <summary>
	/// The slot that holds the bad item this round.
	/// </summary>
	private int currentBadItemPositionIndex;
	private Randomizer rndGoodItem;
	private Randomizer rndBadItem;
	private Randomizer rndBadItemPosition;
	/// <summary>
	/// Not reset between rounds, so positionsInBox needs a slot for every good item across all
	/// rounds, three per round.
	/// </summary>
	private int positionInBoxIndex = 0;
	/// <summary>
	/// Counts down from layerOrderStart within each round to give the packed pictures their sorting
	/// orders.
	/// </summary>
	private int layerOrder;
	private bool canClick;
	private List<ObjectSequence> alreadyClicked;
	private List<Transform> itemsAlreadyInBox;
	/// <summary>
	/// Same slot as currentBadItemPositionIndex, kept for FadeIn at the end of the round.
	/// </summary>
	private int badItemPos;
	public float moveTime = .3f;
	private int layerOrderStart = 6;
	public int toAsk = 3;
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;

	void Start()
	{
		SoundManager.reset();
		this._sManager = SoundManager.getInstance();
		this._goodFXSoundclip = this._sManager.addSound(_goodFXClip, "SFX");
		this._badFXSoundclip = this._sManager.addSound(_badFXClip, "SFX");

		itemsAlreadyInBox = new List<Transform>();
		rndGoodItem = new Randomizer(goodOrBadItems[0][0].children, true);
		rndBadItem = new Randomizer(goodOrBadItems[0][1].children, true);
		// Draws which item slot holds the bad variant.
		rndBadItemPosition = new Randomizer(items, true);

		foreach (ObjectSequence item in items) {
			item.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += ItemClicked;
		}
		DoAsk();
	}

	private void DoAsk()
	{
		layerOrder = layerOrderStart;
		goodItemsMoved = 0;
		alreadyClicked = new List<ObjectSequence>();
		currentBadItemPositionIndex = rndBadItemPosition.getRandom(false);
		for (int i = 0; i < items.Length; i++) {
			int goodItemIndex;
			// The drawn slot shows the bad variant with a random bad picture; every other slot
			// shows a random good picture.
			if (i == currentBadItemPositionIndex) {
				badItemPos = i;
				items[i].setCurrentChildIndex(1);
				int badItemIndex = rndBadItem.getRandom(false);
				goodOrBadItems[i][1].setCurrentChildIndex(badItemIndex);
			} else {
				items[i].setCurrentChildIndex(0);
				goodItemIndex = rndGoodItem.getRandom(false);
				goodOrBadItems[i][0].setCurrentChildIndex(goodItemIndex);
			}
			SpriteRenderer spriteRenderer = items[i].CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>();
			Color effectColor = spriteRenderer.color;
			// Alpha starts at 0 so that TraditionalItemController.FadeIn can raise it to 1 over
			// one second.
			effectColor.a = 0;
			spriteRenderer.color = effectColor;
			items[i].GetComponent<TraditionalItemController>().FadeIn();
		}
		foreach (Transform itemToRemove in itemsAlreadyInBox) {
			if (!itemToRemove.gameObject.activeSelf) {
				// Packed pictures were taken off their items, so the inactive ones among them are
				// shown again.
				itemToRemove.gameObject.SetActive(true);
			}
		}
		// Input opens at 1.01 s, after the one-second fade in has finished.
		Invoke("StartRound", 1f + 0.01f);
	}

	void StartRound()
	{
		canClick = true;
	}

	private void ItemClicked(ObjectSequence target, MouseEventType type)
	{
		if (type != MouseEventType.LEFT_CLICK || !canClick || alreadyClicked.Contains(target))
			return;

		int targetIndex = Array.IndexOf(items, target);
		// Any slot other than the bad one counts as good.
		if (targetIndex != currentBadItemPositionIndex) {
			// Input stays locked during the flight; GoodItemMoveDone opens it again, and the good
			// item stays in alreadyClicked.
			canClick = false;
			alreadyClicked.Add(target);
			Debug.Log("Good click!");
			_goodFXSoundclip.Play();
			Instantiate(goodEffect, target.transform.position, Quaternion.identity);
			var goodOrBadChildIndex = target.CurrentChildIndex;
			Transform goodItemTransform = goodOrBadItems[targetIndex][goodOrBadChildIndex].CurrentChild.transform;
			// Detaching the picture keeps it in the box when the item slot gets a new picture.
			goodItemTransform.parent = null;
			itemsAlreadyInBox.Add(goodItemTransform);
			var goodItemRenderer = goodItemTransform.gameObject.GetComponent<SpriteRenderer>();
			// While positionInBoxIndex is below 6, layerOrder is used and then decremented; after
			// that, the slot index itself is used.
			var orderInLayer = (positionInBoxIndex >= 6) ? positionInBoxIndex : layerOrder--;
			// For example, the first pick of a round with positionInBoxIndex 0 gets order 6, or 5
			// if its picture is child 0.
			if (goodOrBadItems[targetIndex][goodOrBadChildIndex].CurrentChildIndex == 0)
				orderInLayer--;
			goodItemRenderer.sortingOrder = orderInLayer;
			// The picture draws on foreground4 during the flight and switches to foreground1
			// before it drops into the box.
			goodItemRenderer.sortingLayerName = "foreground4";
			// The scale tween ends 0.01 s before the move.
			goodItemTransform.DOScale(0.6f, moveTime - 0.01f).SetEase(Ease.Linear);
			goodItemTransform.DOMove(positionAboveBox.position, moveTime).SetEase(Ease.Linear).OnComplete(() => {
				goodItemRenderer.sortingLayerName = "foreground1";
				goodItemTransform.DOScale(0.5f, moveTime / 2).SetEase(Ease.Linear);
				// positionInBoxIndex is read when the first leg ends and is only incremented in
				// GoodItemMoveDone.
				goodItemTransform.DOMove(positionsInBox[positionInBoxIndex].position, moveTime / 2).SetEase(Ease.Linear).OnComplete(GoodItemMoveDone);
			});
		} else {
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

	void GoodItemMoveDone()
	{
		positionInBoxIndex++;
		goodItemsMoved++;
		if (goodItemsMoved >= 3)
			RoundDone();
		else {
			// The bad item is unlocked after each good pick, so clicking it again costs another
			// life.
			alreadyClicked.Remove(items[currentBadItemPositionIndex]);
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
			FadeIn();
		}
	}

	private void FadeIn()
	{
		// The bad item fades out over one second, and then DoAsk builds the next round.
		var lastBadItemRenderer = items[badItemPos].CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>();
		lastBadItemRenderer.DOFade(0, 1).SetEase(Ease.Linear).OnComplete(() => DoAsk());
	}
}
