using System;
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class FindBigVehicles : FendeTo_MainGameScript
{
	// Prefabs
	public LifeHUD lifeHUD;
	public ParticleSystemCleaner goodEffect;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public ObjectSequence topCar;
	public ObjectSequence[] topCarTypes;

	public ObjectSequence[] cars;

	public MultiDimensionalSpriteArray[] carTypes;
	// half the number of cars - how many matching cars are shown per round
	private int halfArrayIndex = 0;

	// current index of top display
	private int currentTopCarIndex = 0;
	// question stats
	private int asked = 0;

	// randomizers for random car index, type car index and type index setter
	private Randomizer rndTopCar;
	private Randomizer rndTopCarType;
	private Randomizer rndCar;
	// check if can click currently
	private bool canClick;
	// the list with already clicked bad objects
	private List<ObjectSequence> alreadyClicked;
	private List<ObjectSequence> alreadyClickedGood;
	
	//audio:
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;
	
	void Start()
	{
		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		_goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");

		rndTopCar = new Randomizer(topCar.children);
		rndTopCarType = new Randomizer(topCarTypes[0].children);
		rndCar = new Randomizer(cars);
		
		// add mouse event listeners
		foreach (ObjectSequence car in cars)
		{
			SequenceMouseEvent mouseEventSystem = car.gameObject.AddComponent<SequenceMouseEvent>();
			mouseEventSystem.MouseEvent += CarClicked;
		}
		
		DoAsk();
	}
	
	// car ask logic
	private void DoAsk()
	{
		asked = 0;
		
		// get random top car index and sets index for top car and top car type 
		currentTopCarIndex = rndTopCar.getRandom();
		
		// set random type
		topCar.setCurrentChildIndex(currentTopCarIndex);
		topCarTypes[currentTopCarIndex].setCurrentChildIndex(rndTopCarType.getRandom());
		
		// first half of randomly picked cars gets type 0, the other half type 1
		halfArrayIndex = cars.Length / 2;
		int nextCarTypeIndex;
		int randomizedCarIndex;
		for (int i = 0; i < cars.Length; i++)
		{
			// rnd type
			randomizedCarIndex = rndCar.getRandom();
			cars[randomizedCarIndex].setCurrentChildIndex(currentTopCarIndex);
			nextCarTypeIndex = i < halfArrayIndex ? 0 : 1;
			carTypes[randomizedCarIndex][currentTopCarIndex].setCurrentChildIndex(nextCarTypeIndex);
		}

		// clear clicked tries
		alreadyClicked = new List<ObjectSequence>();
		alreadyClickedGood = new List<ObjectSequence>();
		canClick = true;
	}

	// mouse listener for clickable objects
	private void CarClicked(ObjectSequence target, MouseEventType type)
	{
		if (type != MouseEventType.CLICK)
			return;

		if (!canClick)
			return;

		if (alreadyClicked.Contains(target) || alreadyClickedGood.Contains(target))
			return;
		
		int carIndex = System.Array.IndexOf(cars, target);

		// get child object and its sequence
		ObjectSequence childSeq = carTypes[carIndex][currentTopCarIndex].CurrentChild.GetComponent<ObjectSequence>();
		
		// if it is big vehicle look into big group
		if (carTypes[carIndex][currentTopCarIndex].CurrentChildIndex == topCarTypes[currentTopCarIndex].CurrentChildIndex)
		{
			// green filter
			alreadyClickedGood.Add(target);
			childSeq.setCurrentChildIndex(1);
			Debug.Log("Good click!");
			_goodFXSoundclip.Play();
			asked++;
				
			// once we clicked all big objects of the top selected type
			// switch to other sequence and wipe out bad tries
			// open random type from the other group
			if (asked >= halfArrayIndex)
			{
				canClick = false;
				GameObject effect = Instantiate(goodEffect.gameObject, target.transform.position, Quaternion.identity);
				ParticleSystemCleaner blobEffect = effect.GetComponent<ParticleSystemCleaner>();
				blobEffect.ParticleSystemDone += GoodEffectDone;
			}
			// if not reset clicked tries
			else
			{
				alreadyClicked = new List<ObjectSequence>();
				// and spawn sparkles
				Instantiate(goodEffect.gameObject, target.transform.position, Quaternion.identity);
			}
		}
		// else if it was a bad click
		else
		{
			// check if we clicked enough for end game
			if (lifeHUD.decreaseLifes() <= 0)
			{
				canClick = false;
				Debug.Log("END GAME BAD!");
				die(0);
			}
			
			Debug.Log("Bad click!");
			_badFXSoundclip.Play();
			alreadyClicked.Add(target);
		}
	}
	
	// last good effect is done, play another around or end game if all cars exhausted
	private void GoodEffectDone(ParticleSystemEvent target)
	{
		// if got to the end end game good!
		if (!rndTopCar.randomRule.hasNumbersLeft())
		{
			Debug.Log("END GAME GOOD!");
			die(1);
			return;
		}
		DoAsk();
	}
}
