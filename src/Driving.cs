using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class Driving : FendeTo_MainGameScript
{
	// Prefabs
	public LifeHUD lifeHUD;
	public ParticleSystemCleaner goodEffect;
	public AudioClip _goodFXClip;
	public AudioClip _badFXClip;

	public GameObject stopSignPrefab;
	public GameObject zebraPrefab;
	public GameObject childPrefab;

	public GameObject[] housePrefabs;
	public GameObject[] treePrefabs;
	public GameObject[] spotPrefabs;
	// spawn transforms
	public Transform zebraSpawnPosition;
	public Transform stopSignSpawnPosition;
	public Transform childSpawnPosition;

	public Transform[] houseSpawnPositions;
	public Transform[] treeSpawnPositions;
	public Transform[] spotSpawnPositions;
	// click objects
	public GameObject[] signs;

	// spawn countdown
	public float spawnTime = 1.0f;
	public float childCrossTheRoadSpeed = 2.0f;
	
	// question stats
	[SerializeField] private int asked = 0;
	public int toAsk = 5;
	// can click on objects
	private bool canClick = false;
	private bool zebraAndStopSignSpawned = false;
	private bool canSignClick = false;
	// should start animation 
	private bool canAnimateChild = false;

	// store spawned prefabs for finished event removal or start&stop&pausing
	private List<GameObject> spawnedObjects;
	// currently spawned prefabs
	private GameObject zebra, stopSign, child;
	// store coroutine for stopping or other
	IEnumerator spawnObjects;

	private bool canSpawnObjects = false;

	private ObjectSequence stopSignSequence;
	
	// audio
	private SoundManager _sManager;
	private SoundClip _goodFXSoundclip;
	private SoundClip _badFXSoundclip;

	void Start()
	{
		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		_goodFXSoundclip = _sManager.addSound(_goodFXClip, "SFX");
		_badFXSoundclip = _sManager.addSound(_badFXClip, "SFX");
		
		// add mouse event listeners
		foreach (GameObject sign in signs)
		{
			MouseEventSystem mouseEventSystem = sign.AddComponent<MouseEventSystem>();
			mouseEventSystem.MouseEvent += SignClicked;
		}
		
		DoAsk();
	}
	
	private bool alreadyClickedBad;
	
	// mouse listener for clickable objects
	private void SignClicked(GameObject target, MouseEventType type)
	{
		if (type != MouseEventType.CLICK)
			return;

		if (!canSignClick)
			return;
		
		int signIndex = System.Array.IndexOf(signs, target);
		
		// currently is red
		if (stopSignSequence.CurrentChildIndex == 2)
		{
			// green
			if (signIndex == 0)
			{
				canSignClick = false;
				Instantiate(goodEffect.gameObject, target.transform.position, Quaternion.identity);
				_goodFXSoundclip.Play();
				
				Debug.Log("Good click!");
				StartMovingAllObjects();
				return;
			}
			else if (!alreadyClickedBad)
			{
				alreadyClickedBad = true;
				BadClick();
				return;
			}
		}
		// currently is green
		else if (stopSignSequence.CurrentChildIndex == 0)
		{
			// red
			if (signIndex == 1)
			{
				canSignClick = false;
				Instantiate(goodEffect.gameObject, target.transform.position, Quaternion.identity);
				_goodFXSoundclip.Play();
				
				Debug.Log("Good click!");
				StartChildCrossTheRoad();
				return;
			}
			else if (!alreadyClickedBad)
			{
				alreadyClickedBad = true;
				BadClick();
				return;
			}
		}

	}

	private void DoAsk()
	{
		spawnedObjects = new List<GameObject>();
		canSpawnObjects = true;
		SpawnZebraAndStopSignAndChild();
		spawnObjects = SpawnObjects();
		StartCoroutine(spawnObjects);
		canClick = true;
		canSignClick = false;
	}
	
	// coroutine for spawning the travel objects
	IEnumerator SpawnObjects()
	{
		while (true)
		{
			yield return new WaitForSeconds(spawnTime);
			if (canSpawnObjects)
			{
				SpawnZebraAndStopSignAndChild();
				int max = 2;
				
				// spawn spot
				int spotIndex = Random.Range(0, max);
				GameObject spot = Instantiate(spotPrefabs[spotIndex],
					spotSpawnPositions[spotIndex].position, Quaternion.identity);
				Tween spotTween = spot.GetComponent<DOTweenAnimation>().tween;
				// remove when finished
				spotTween.OnComplete(()=>
				{
					if (spawnedObjects.Contains(spot))
						spawnedObjects.Remove(spot);
					Destroy(spot);
				});
				spawnedObjects.Add(spot);

				// spawn random of either house or tree
				if (Random.Range(0.0f, 1.0f) > 0.5f)
				{
					// house
					int houseIndex = Random.Range(0, max);
					GameObject house = Instantiate(housePrefabs[houseIndex],
						houseSpawnPositions[houseIndex].position, Quaternion.identity);
					Tween houseTween = house.GetComponent<DOTweenAnimation>().tween;
					// remove when finished
					houseTween.OnComplete(()=>
					{
						if (spawnedObjects.Contains(house))
							spawnedObjects.Remove(house);
						Destroy(house);
					});
					spawnedObjects.Add(house);
				}
				else
				{
					// tree
					int treeIndex = Random.Range(0, max);
					GameObject tree = Instantiate(treePrefabs[treeIndex],
						treeSpawnPositions[treeIndex].position, Quaternion.identity);
					Tween treeTween = tree.GetComponent<DOTweenAnimation>().tween;
					// remove when finished
					treeTween.OnComplete(()=>
					{
						if (spawnedObjects.Contains(tree))
							spawnedObjects.Remove(tree);
						Destroy(tree);
					});
					spawnedObjects.Add(tree);
				}

				canClick = false;
			}
		}
	}

	// spawn logic for select logic
	private void SpawnZebraAndStopSignAndChild()
	{
		if (!zebraAndStopSignSpawned)
		{
			alreadyClickedBad = false;
			zebraAndStopSignSpawned = true;
			// spawn zebra
			zebra = Instantiate(zebraPrefab, zebraSpawnPosition.position, Quaternion.identity);
			Tween zebraTween = zebra.GetComponent<DOTweenAnimation>().tween;
			// finish the ask if zebra finish his movement
			zebraTween.OnComplete(ZebraFinishedMoving);

			// spawn stop sign
			stopSign = Instantiate(stopSignPrefab, stopSignSpawnPosition.position, Quaternion.identity);
			stopSignSequence = stopSign.GetComponent<ObjectSequence>();
			// random red truffic light
			if (Random.Range(0.0f, 1.0f) >= 0.5f)
			{
				// currently is red -> try click it as green
				stopSignSequence.setCurrentChildIndex(1);
				Invoke("StopSignTurnRed", 1.0f);
			}
			Tween stopSignTween = stopSign.GetComponent<DOTweenAnimation>().tween;
			// despawn
			stopSignTween.OnComplete(StopSignFinishedMoving);
            
			// spawn child
			child = Instantiate(childPrefab, childSpawnPosition.position, Quaternion.identity);
			Tween childTween = child.GetComponent<DOTweenAnimation>().tween;
			// despawn child
			childTween.OnComplete(ChildFinishedMoving);
		}
	}

	private void StopSignTurnRed()
	{
		stopSignSequence.setCurrentChildIndex(0);
	}

	// on zebra finish moving, stop all spawned object and enable to select correct answer
	public void ZebraFinishedMoving()
	{
		canSpawnObjects = false;
		StopAllObjects();
		canSignClick = true;
	}
	
	// kill tweens and stop spawn, turning off spot spawning, killing zebra and other tweens
	private void EndGame()
	{
		StopCoroutine(spawnObjects);
		canClick = false;
		canSpawnObjects = false;
		DestroyAllObjectTweens();

		foreach (DOTweenAnimation tween in zebra.GetComponents<DOTweenAnimation>())
		{
			tween.tween.Kill();
		}

		foreach (DOTweenAnimation tween in stopSign.GetComponents<DOTweenAnimation>())
		{
			tween.tween.Kill();
		}

		foreach (DOTweenAnimation tween in child.GetComponents<DOTweenAnimation>())
		{
			tween.tween.Kill();
		}
	}
	
	// kill the tweens of all spawned spots, houses and trees
	private void DestroyAllObjectTweens()
	{
		foreach (GameObject obj in spawnedObjects)
		{
			if (obj != null)
			{
				foreach (DOTweenAnimation tween in obj.GetComponents<DOTweenAnimation>())
				{
					tween.tween.Kill();
				}
			}
		}
	}
	
	// for zebra stopping - pauses its tweens
	private void StopAllObjects()
	{
		foreach (GameObject obj in spawnedObjects)
		{
			if (obj != null)
			{
				foreach (DOTweenAnimation tween in obj.GetComponents<DOTweenAnimation>())
				{
					tween.tween.Pause();
				}
			}
		}
	}
	
	
	// child and stop sign are now in their new form -> start moving everything
	private void StartChildCrossTheRoad()
	{
		StartMovingChildUpAndDown();

		child.transform.DOMoveX(11f, childCrossTheRoadSpeed).SetEase(Ease.Linear).OnComplete(StartMovingAllObjects);
	}
	
	private void StartMovingChildUpAndDown()
	{
		canAnimateChild = true;
		MoveChildUp();
	}
	
	// movement animation for child
	private void MoveChildUp()
	{
		// killed already
		if (child == null)
			return;
		
		// update
		if (canAnimateChild)
		{
			child.transform.DOMoveY(child.transform.position.y - 0.5f, 0.2f).SetEase(Ease.Linear)
				.OnComplete(MoveChildDown);
		}
	}
	
	// after moving up start moving down
	private void MoveChildDown()
	{
		// killed already
		if (child == null)
			return;
		
		// update
		if (canAnimateChild)
		{
			child.transform.DOMoveY(child.transform.position.y + 0.5f, 0.2f).SetEase(Ease.Linear)
				.OnComplete(MoveChildUp);
		}
	}
	
	// lets all spawned objects to move and despawn zebra, stop sign and child
	private void StartMovingAllObjects()
	{
		asked++;
		if (asked >= toAsk)
		{
			EndGame();
			Debug.Log("END GAME GOOD!");
			die(1);
			return;
		}
		canClick = true;
		// despawn
		DespawnZebra();
		DespawnStopSign();
		DespawnChild();
		// turn on all spawned object tweens
		foreach (GameObject obj in spawnedObjects)
		{
			if (obj != null)
			{
				foreach (DOTweenAnimation tween in obj.GetComponents<DOTweenAnimation>())
				{
					tween.tween.Play();
				}
			}
		}
		canSpawnObjects = true;
	}

	private void DespawnZebra()
	{
		// dont try despawn if it was despawned
		if (zebra == null)
			return;
		zebra.transform.DOScale(1.1f, 0.4f).SetEase(Ease.Linear);
		zebra.transform.DOMoveY(-7.0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			zebraAndStopSignSpawned = false;
			Destroy(zebra);
		});
	}
	
	// stop sign spawn actually it can only despawn
	public void StopSignFinishedMoving()
	{
		if (canClick)
			DespawnStopSign();
	}

	// despawns stop sign up-right
	private void DespawnStopSign()
	{
		// dont try despawn if it was despawned
		if (stopSign == null)
			return;
		stopSign.transform.DOMove(new Vector3(12.0f, -4.4f, 0.0f), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			zebraAndStopSignSpawned = false;
			Destroy(stopSign);
		});
	}
	
	// child spawn actually it can only despawn
	public void ChildFinishedMoving()
	{
		if (canClick)
			DespawnChild();
	}

	// despawns child down
	private void DespawnChild()
	{
		canAnimateChild = false;
		// dont try despawn if it was despawned
		if (child == null)
			return;
		child.transform.DOMoveY(-7.0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
		{
			zebraAndStopSignSpawned = false;
			Destroy(child);
		});
	}

	private void BadClick()
	{
		if (lifeHUD.decreaseLifes() <= 0)
		{
			EndGame();
			Debug.Log("END GAME BAD!");
			die(0);
		}
		_badFXSoundclip.Play();
		Debug.Log("Bad click!");
	}
}
