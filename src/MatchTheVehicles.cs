/*
 * Runs a round-based matching game: a big vehicle drives in showing a randomly chosen vehicle and
 * type, and the player clicks the zone whose name matches that type. A correct click hides the big
 * vehicle and slides a small vehicle showing the same vehicle and type into its recorded place.
 * When that slide completes the next round starts, and once every entry of smallVehicles has
 * arrived the game ends through die(1). Wrong clicks cost a life, block that zone for the round
 * and end the game through die(0) when lives run out. canClick blocks input while vehicles are
 * moving.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class MatchTheVehicles : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;
    public ParticleSystemCleaner goodEffect;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    public ObjectSequence girl;
    public ObjectSequence bigVehicle;
    public ObjectSequence[] bigVehicleTypes;
    public ObjectSequence[] smallVehicles;
    public MultiDimensionalSpriteArray[] smallVehicleByZone;
    public GameObject[] zones;
    public float bigVehicleOutsideScreenPositionX = 12f;
    public float vehicleMoveInSpeed = 0.5f;
    public float bigVehicleMoveToSmallVehicleSpeed = 0.7f;
    public float smallVehicleHidePositionX = 12f;

    private Randomizer rndVehicle;
    private int currentVehicleIndex;
    private int currentVehicleTypeIndex;
    private bool canClick;
    private List<string> vehicleCombinationsUsed;
    private Vector3 bigVehicleOriginalPosition;
    private List<GameObject> alreadyClicked;
    private Vector3[] smallVehicleOriginalPositions;
    private int smallVehiclesInPosition;
    private bool trainAlreadyShown;

    EduUtils.Sound.SoundManager _sManager;
    EduUtils.Sound.SoundClip _goodFXSoundclip;
    EduUtils.Sound.SoundClip _badFXSoundclip;
    void Start()
    {
        EduUtils.Sound.SoundManager.reset();
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _goodFXSoundclip = _sManager.addSound(this._goodFXClip, "SFX");
        _badFXSoundclip = _sManager.addSound(this._badFXClip, "SFX");

        rndVehicle = new Randomizer(bigVehicle.children, true);
        vehicleCombinationsUsed = new List<string>();

        bigVehicleOriginalPosition = bigVehicle.transform.position;
        // Each small vehicle's start position is recorded, then it is moved to the hide X and
        // deactivated; ZoneClicked later tweens it back to the recorded X.
        smallVehicleOriginalPositions = new Vector3[smallVehicles.Length];
        Vector3 temp;
        for(int a = 0; a < smallVehicles.Length; a++)
        {
            smallVehicleOriginalPositions[a] = smallVehicles[a].transform.position;
            temp = smallVehicles[a].transform.position;
            temp.x = smallVehicleHidePositionX;
            smallVehicles[a].transform.position = temp;
            if (smallVehicles[a].gameObject.activeSelf)
            {
                smallVehicles[a].gameObject.SetActive(false);
            }
        }

        foreach(GameObject zone in zones)
        {
            // Zone names must contain a '-', since ZoneClicked reads the part after it.
            zone.AddComponent<MouseEventSystem>().MouseEvent += ZoneClicked;
        }

        // The big vehicle starts off-screen at bigVehicleOutsideScreenPositionX, and each round
        // tweens it back to its recorded X.
        temp = bigVehicle.transform.position;
        temp.x = bigVehicleOutsideScreenPositionX;
        bigVehicle.transform.position = temp;
        MoveBigVehicleIn();
    }

    /// <summary>
    /// Moves the big vehicle in.
    /// </summary>
    private void MoveBigVehicleIn()
    {
        // Wrong zones are blocked only within one round, since the list is replaced every time a
        // vehicle drives in.
        alreadyClicked = new List<GameObject>();
        // get a random index from the randomizer object.
        if (trainAlreadyShown)
        {
            // After index 2 has been drawn once, trainAlreadyShown makes later rounds redraw until
            // another index comes up.
            do
            {
                currentVehicleIndex = rndVehicle.getRandom();
            } while (currentVehicleIndex == 2);
        }
        else
        {
            currentVehicleIndex = rndVehicle.getRandom();
            if (currentVehicleIndex == 2)
            {
                trainAlreadyShown = true;
            }
        }

        bigVehicle.setCurrentChildIndex(currentVehicleIndex);
        string key = "";
        // pick vehicle type
        // to have variation we have a check to not recheck an already showed combination.
        do
        {
            // Range with int bounds excludes the upper bound, so any type child can be drawn;
            // vehicle 1 with type 3 gives key 1_3, and drawing repeats until the key has not been
            // used.
            currentVehicleTypeIndex = UnityEngine.Random.Range(0, bigVehicleTypes[currentVehicleIndex].children.Length);
            key = currentVehicleIndex.ToString() + "_" + currentVehicleTypeIndex.ToString();
        } while (vehicleCombinationsUsed.Contains(key));

        vehicleCombinationsUsed.Add(key);

        bigVehicleTypes[currentVehicleIndex].setCurrentChildIndex(currentVehicleTypeIndex);

        // move the vehicle in after the selection is done.
        bigVehicle.transform.DOMoveX(bigVehicleOriginalPosition.x, vehicleMoveInSpeed).SetEase(Ease.Linear).OnComplete(
            delegate ()
            {
                // Clicks are accepted only once the drive-in finishes.
                this.DoAsk();
            }
        );
    }

    /// <summary>
    /// Do ask.
    /// </summary>
    private void DoAsk()
    {
        this.canClick = true;
    }

    /// <summary>
    /// Handles the zone clicks.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    private void ZoneClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !alreadyClicked.Contains(target))
        {
            // For a zone named a-b, the part b must equal the name of the current vehicle's type
            // sequence.
            if (target.name.Split('-')[1] == this.bigVehicleTypes[currentVehicleIndex].name)
            {
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                girl.setCurrentChildIndex(1);
                
                Vector3 temp = bigVehicle.transform.position;
                temp.x = bigVehicleOutsideScreenPositionX;
                bigVehicle.transform.position = temp;

                ObjectSequence vehicle;
                // Each vehicle index has at least two small vehicle slots: the first inactive one
                // is used, else slot 1.
                if (!smallVehicleByZone[currentVehicleIndex][0].gameObject.activeSelf)
                {
                    vehicle = smallVehicleByZone[currentVehicleIndex][0];
                }
                else
                {
                    vehicle = smallVehicleByZone[currentVehicleIndex][1];
                }
                vehicle.gameObject.SetActive(true);
                vehicle.setCurrentChildIndex(currentVehicleIndex);
                vehicle.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(currentVehicleTypeIndex);
                // The slot's position in smallVehicles locates its recorded X, so every slot must
                // also be listed in smallVehicles.
                int realIndex = System.Array.IndexOf(smallVehicles, vehicle);
                vehicle.transform.DOMoveX(smallVehicleOriginalPositions[realIndex].x, bigVehicleMoveToSmallVehicleSpeed).SetEase(Ease.Linear).OnComplete(SmallVehicleMoveDone);
            }
            else
            {
                // After die(0) the method continues, so the bad sound, the girl's state and the
                // click record still happen.
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    this.canClick = false;
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
                Debug.Log("Bad click!");
                _badFXSoundclip.Play();
                girl.setCurrentChildIndex(2);
                alreadyClicked.Add(target);
            }
        }
    }

    /// <summary>
    /// Times to check if all the vehicles are done or move to the next set of vehicles.
    /// </summary>
    private void SmallVehicleMoveDone()
    {
        girl.setCurrentChildIndex(0);
        this.smallVehiclesInPosition++;
        // With six small vehicles, the sixth completed slide calls die(1), and each earlier one
        // starts a new round.
        if (this.smallVehiclesInPosition >= smallVehicles.Length)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            MoveBigVehicleIn();
        }
    }
}
