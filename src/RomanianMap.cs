/*
 * Runs a matching game between left-side forms and map zones. Each left form shows a random child,
 * and each map zone shows the child chosen for the left form indexed by its MapColorsEnum value.
 * The player selects a left form, which shows its highlight, and then clicks zones. A zone whose
 * shown child index equals the selection's takes its colored sprite. A wrong zone costs a life and
 * stays locked until a new selection or a correct match. After each good particle effect ends,
 * die(1) is called once every zone is colored.
 */
using System;
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// Each value is used as an index into formToColorIndexes, which has one slot per left form.
/// </summary>
public enum MapColorsEnum {
	ROMANIAN = 6,
	HUNGARIAN = 3,
	SEX_K = 4,
	SEX_N = 5,
	DOBROGEAN = 2,
	TRANSLYVANIAN = 1,
	VULCAN_PASS = 0,
}

/// <summary>
/// A map zone that carries its enum tag and the sprite it shows once matched.
/// </summary>
public class ColoredMapZones : MonoBehaviour
{
	public Sprite coloredSprite;
	public MapColorsEnum mapColorsEnum;
	private SpriteRenderer spriteRenderer;

	void Start()
	{
		// The renderer is fetched in Start, so ColorizeForm needs Start to have run.
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void ColorizeForm()
	{
		spriteRenderer.sprite = coloredSprite;
	}

}

public class RomanianMap : FendeTo_MainGameScript
{
	public LifeHUD lifeHUD;
	public ParticleSystemCleaner goodEffect;

	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;
	public AudioClip _clickFXClip;

	public ObjectSequence[] leftForms;
	public ObjectSequence[] leftColores;
	public ColoredMapZones[] mapColoredMapZones;
	public ObjectSequence[] mapForms;
    public GameObject[] mapColors;

    private Randomizer rndForm;
	private bool canClick;
	private int[] formToColorIndexes;
	private int selectedLeftFormIndex;
	private GameObject selectedLeftForm;
	private List<GameObject> alreadyClicked;
	private int mapFormsColored;
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;
	private SoundClip _clickFXSoundclip;

	// Start is called before the first frame update
	void Start()
	{
		SoundManager.reset();
		this._sManager = SoundManager.getInstance();
		this._goodFXSoundclip = this._sManager.addSound(_goodFXClip, "SFX");
		this._badFXSoundclip = this._sManager.addSound(_badFXClip, "SFX");
		this._clickFXSoundclip = this._sManager.addSound(_clickFXClip, "SFX");

		rndForm = new Randomizer(leftForms[0].children, true);

		foreach (var item in leftForms) {
			// The handlers are added once, here; left forms are never detached.
			item.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += LeftFormClicked;
		}

		mapFormsColored = 0;
		alreadyClicked = new List<GameObject>();
		// -1 means that no left form is selected.
		selectedLeftFormIndex = -1;
		selectedLeftForm = null;
		formToColorIndexes = new int[leftForms.Length];
		int rnd;
		for (int i = 0; i < leftForms.Length; i++) {
			rnd = rndForm.getRandom(false);
			leftForms[i].setCurrentChildIndex(rnd);
			// Keeps the child drawn for each left form, so the zones below can copy it.
			formToColorIndexes[i] = rnd;
		}
		for (int i = 0; i < mapForms.Length; i++) {
			// For example, a zone tagged HUNGARIAN (3) shows the child drawn for leftForms[3].
			// mapForms, mapColoredMapZones and mapColors are matched by position i.
			mapForms[i].setCurrentChildIndex(formToColorIndexes[(int)mapColoredMapZones[i].mapColorsEnum]);
			// MapColorClicked reads ColoredMapZones from the clicked object, so each mapColors
			// object needs that component.
			mapColors[i].gameObject.AddComponent<MouseEventSystem>().MouseEvent += MapColorClicked;
		}
		DoAsk();
	}

	private void DoAsk()
	{
		// A round here only reopens input; the zones keep their state.
		canClick = true;
	}

	private void LeftFormClicked(ObjectSequence target, MouseEventType type)
	{

		if (type != MouseEventType.LEFT_CLICK || !canClick)
			return;

		int targetIndex = Array.IndexOf(leftForms, target);
		if (selectedLeftFormIndex > -1 && selectedLeftForm != null) {
			// The previous highlight is hidden before toggling or switching.
			selectedLeftForm.SetActive(false);
		}
		// Clicking the selected form again clears the selection.
		if (selectedLeftFormIndex == targetIndex) {
			selectedLeftFormIndex = -1;
			selectedLeftForm = null;
		} else {
			this._clickFXSoundclip.Play();
			selectedLeftFormIndex = targetIndex;
			// A new selection unlocks every zone that was wrong before.
			alreadyClicked = new List<GameObject>();
			Debug.Log("selectedLeftFormIndex: " + selectedLeftFormIndex);
			// The highlight is the first child of the form's shown child.
			selectedLeftForm = target.CurrentChild.transform.GetChild(0).gameObject;
			selectedLeftForm.SetActive(true);
		}
	}

	private void MapColorClicked(GameObject target, MouseEventType type)
	{
		// Zone clicks do nothing until a left form is selected.
		if (type != MouseEventType.LEFT_CLICK || !canClick || selectedLeftFormIndex == -1 || alreadyClicked.Contains(target))
			return;

		ColoredMapZones coloredMapZone = target.GetComponent<ColoredMapZones>();
		int targetIndex = Array.IndexOf(mapColoredMapZones, coloredMapZone);
		Debug.Log("targetIndex: " + targetIndex);
		// The match is decided only by equal child indexes.
		if (mapForms[targetIndex].CurrentChildIndex == leftForms[selectedLeftFormIndex].CurrentChildIndex) {
			// A matched zone is detached, so it can't be scored twice.
			target.GetComponent<MouseEventSystem>().MouseEvent -= MapColorClicked;
			coloredMapZone.ColorizeForm();
			alreadyClicked = new List<GameObject>();
			mapFormsColored++;
			_goodFXSoundclip.Play();
			var goodEffect = Instantiate(this.goodEffect, target.transform.position, Quaternion.identity);
			// The completion check waits for the particle effect to report that it is done.
			goodEffect.ParticleSystemDone += GoodEffectDone;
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

	private void GoodEffectDone(ParticleSystemEvent target)
	{
		// This compares the running count with the number of map forms.
		if (mapFormsColored >= this.mapForms.Length) {
			canClick = false;
			Debug.Log("END GAME GOOD!");
			die(1);
		} else {
			DoAsk();
		}
	}

}
