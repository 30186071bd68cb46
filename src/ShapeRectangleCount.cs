/*
 * Runs a counting quiz: each question instantiates a shape prefab showing one child. The player
 * presses the answer button whose position in _answerButtons plus one equals that child's
 * rectangle count. Start draws two children from each of three index ranges, shuffles the six
 * draws and shows them in order through PutQ. A right answer hides the other buttons and, after
 * the particle effect, either ends the game or drops the shape and calls PutQ. A wrong answer
 * grays that button, detaches it, shakes it and costs a life.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class ShapeRectangleCount : FendeTo_MainGameScript
{
	public LifeHUD _lifeHUD;
	public ParticleSystemCleaner _goodEffect;

	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public ObjectSequence _shapePrefab;
	public GameObject[] _answerButtons;
	public Material _matGrayscaleMaterial;
	public Material _defaultMaterial;

	[ReadOnly] public int _toAsk;
	[ReadOnly] public int _asked = 0;

	private Randomizer[] _shapesRandom;
	private int[] _sequence;
	private ObjectSequence _shape;
	private int _sequenceIndex;
	[SerializeField] private int _rectanglesCount;
	private bool _canClick = true;
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;

	void Start()
	{
		SoundManager.reset();
		this._sManager = SoundManager.getInstance();
		this._goodFXSoundclip = this._sManager.addSound(_goodFXClip, "SFX");
		this._badFXSoundclip = this._sManager.addSound(_badFXClip, "SFX");

		// The ranges line up with GetRectanglesCount: indexes up to 4 count 1, 5 to 9 count 2, and
		// higher ones count 3.
		_shapesRandom = new Randomizer[3] {
			new Randomizer(0, 4, false),
			new Randomizer(5, 9, false),
			new Randomizer(10, 12, false),
		};
		// Shuffled by sorting on a random key per entry.
		_sequence = GetRandomSequence().OrderBy(x => UnityEngine.Random.value).ToArray();
		// The number of questions equals the sequence length, six.
		_toAsk = _sequence.Length;

		PutQ();
	}

	private void OnButtonClick(GameObject target, MouseEventType type)
	{
		if (type != MouseEventType.LEFT_CLICK || !_canClick)
			return;

		// For example, the button at index 1 is correct when the shape has 2 rectangles.
		if (Array.IndexOf(_answerButtons, target) + 1 == _rectanglesCount) {
			_goodFXSoundclip.Play();
			ParticleSystemCleaner effect = Instantiate(_goodEffect, _shape.transform.position, transform.rotation);
			effect.ParticleSystemDone += EffectDone;
			_canClick = false;
			Debug.Log("GOOD!");
			// Only the chosen button stays visible; PutQ reactivates the others.
			foreach (var buttonToDisable in this._answerButtons) {
				if (buttonToDisable != target) {
					buttonToDisable.SetActive(false);
				}
			}
		} else {
			target.GetComponentInChildren<SpriteRenderer>().material = _matGrayscaleMaterial;
			// The grayed button can't be pressed again during this question; PutQ restores its
			// material and handler.
			target.GetComponent<MouseEventSystem>().MouseEvent -= OnButtonClick;
			if (_lifeHUD.decreaseLifes() <= 0) {
				_canClick = false;
				Debug.Log("GAME END BAD LOOSER!");
				die(0);
				// Returning here skips the shake and the bad sound.
				return;
			}
			Vector3 targetPosition = target.transform.position;
			// The start position is restored after the shake, so repeated shakes don't move the
			// button.
			target.transform.DOShakePosition(0.5f, 0.5f, 10).OnComplete(() => {
				target.transform.position = targetPosition;
			});
			_badFXSoundclip.Play();
			Debug.Log("BAD!");
		}
	}

	private void EffectDone(ParticleSystemEvent target)
	{
		_asked++;
		if (_asked >= _toAsk) {
			Debug.Log("GAME DONE!");
			die(1);
		} else {
			// The shape slides down to y -10, then PutQ destroys it and shows the next one.
			_shape.transform.DOMoveY(-10, 0.5f).SetEase(Ease.InOutBack).OnComplete(PutQ);
		}
	}

	private int[] GetRandomSequence()
	{
		List<int> rndSequence = new List<int>();
		int shapeTypeNr = 3;
		for (int i = 0; i < shapeTypeNr; i++) {
			for (int j = 0; j < 2; j++) {
				// Two draws per range give the six questions.
				rndSequence.Add(_shapesRandom[i].getRandom(false));
			}
		}
		return rndSequence.ToArray();
	}

	private void PutQ()
	{
		if (_shape != null) {
			Destroy(_shape.gameObject);
		}
		_shape = Instantiate(_shapePrefab);
		// _sequenceIndex is advanced only after this read; EffectDone stops the game before it
		// passes the end.
		_shape.setCurrentChildIndex(_sequence[_sequenceIndex]);
		_rectanglesCount = GetRectanglesCount(_shape.CurrentChildIndex);
		_canClick = true;
		foreach (var item in _answerButtons) {
			if (!item.activeSelf) {
				item.SetActive(true);
			}
			// Removing before adding keeps exactly one handler, whether or not the button kept it.
			item.GetOrAddComponent<MouseEventSystem>().MouseEvent -= OnButtonClick;
			item.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnButtonClick;
			item.GetComponentInChildren<SpriteRenderer>().material = _defaultMaterial;
		}
		_sequenceIndex++;
	}

	private int GetRectanglesCount(int shapeChildIndex)
	{
		// For example, index 7 fails this test, passes the next, and returns 2.
		if (shapeChildIndex <= 4) {
			return 1;
		}
		if (shapeChildIndex > 4 && shapeChildIndex <= 9) {
			return 2;
		}
		return 3;
	}
}
