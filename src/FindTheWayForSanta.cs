/*
 * Runs a path-building puzzle in which each upper slot shows a random shape, those shapes are
 * copied onto shuffled clickable road forms, and the player must click the road forms in the order
 * of the upper slots. Start registers sounds, hooks each road form's mouse event to
 * RoadFormClicked and calls DoAsk to deal the shapes. A correct click locks input and moves Santa
 * along a DOTween path chosen by the previous and current road form. SantaMoveComplete then either
 * reopens input for the next slot or, after the last one, runs the closing path, a particle effect
 * and die(1), while running out of lives on wrong clicks ends with die(0).
 */
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class FindTheWayForSanta : FendeTo_MainGameScript
{
    public LifeHUD lifeHUD;
    public ParticleSystemCleaner goodEffect;

    public AudioClip[] _clips;
    public AudioClip _goodFXClip;
    public AudioClip _badFXClip;
    
    public Transform santaTransform;
    /// <summary>
    /// Upper shape slots whose order is the click order; DoAsk draws road form indices in the range
    /// 0 to upForms.Length, so roadForms needs at least as many entries.
    /// </summary>
    public ObjectSequence[] upForms;

    public Transform roadEndTransform;
    public ObjectSequence[] roadForms;
    public FormsController[] roadFormController;

    public GameObject[] startingPaths;
    /// <summary>
    /// Indexed as paths[from][to], where from is the road form Santa last reached and to is the
    /// next one; index roadForms.Length holds the path from the last road form to the road end, so
    /// each row needs roadForms.Length + 1 entries.
    /// </summary>
    public MultiDimensionalGameObjectArray[] paths;

    /// <summary>
    /// Road forms clicked wrongly during the current step are ignored until a correct click clears
    /// this list, so one wrong form costs at most one life per step.
    /// </summary>
    List<ObjectSequence> alreadyClicked;

    /// <summary>
    /// Index in roadForms of the form Santa currently stands on, -1 before the first correct click.
    /// </summary>
    private int previousRoadFormIndex;
    /// <summary>
    /// Which upForms slot the next correct click must match; it also counts the completed steps.
    /// </summary>
    private int currentRoadFormIndex;

    Randomizer rndUpForm;

    bool canClick = false;
    
    //Sound
    private SoundManager _sManager;

    private List<SoundClip> _soundClips;
    private SoundClip _goodFXSoundclip;
    private SoundClip _badFXSoundclip;
    //
    
    void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        _soundClips = _sManager.addSounds(_clips, SOUND_TYPE.VOICE);

        _goodFXSoundclip = _sManager.addSound(_goodFXClip, SOUND_TYPE.SFX);
        _badFXSoundclip = _sManager.addSound(_badFXClip, SOUND_TYPE.SFX);
        
        // Draws child indices from the first upper slot's children and applies them to every upper
        // slot, so all slots need the same set of shapes.
        rndUpForm = new Randomizer(upForms[0].children, false);

        foreach (ObjectSequence roadForm in roadForms)
        {
            // Adds a SequenceMouseEvent at runtime so clicks reach RoadFormClicked; a correct
            // click later removes this handler from that form.
            roadForm.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += RoadFormClicked;
        }
        
        DoAsk();
    }

    void DoAsk()
    {
        //Santanin cikmak uzere bulundugu yolu bulalim
        for (int i = 0; i < upForms.Length; i++)
        {
            upForms[i].setCurrentChildIndex(rndUpForm.getRandom(false));
        }
        
        int j = 0;
        int k;
        List<int> records = new List<int>();
        // Gives each upper slot j a distinct road form k whose FormsController does not list j in
        // cantBeInSequence, then copies slot j's shape onto it; for example with three slots, if
        // road form 2 lists 0, slot 0 can only land on road form 0 or 1.
        while (j < upForms.Length)
        {
            int tryCount = 0;
            while (true)
            {
                k = Random.Range(0, upForms.Length);
                tryCount++;

                // After 1000 draws the search stops and the last drawn k is used as it is.
                if (tryCount >= 1000)
                {
                    break;
                }
                
                if (!roadForms[k].gameObject.GetComponent<FormsController>().cantBeInSequence.Contains(j) && !records.Contains(k))
                {
                    break;
                }
            }

            records.Add(k);
            roadForms[k].setCurrentChildIndex(upForms[j].CurrentChildIndex);
            j++;
        }

        // Resets the per-round state so the first correct click takes the startingPaths branch.
        alreadyClicked = new List<ObjectSequence>();
        
        currentRoadFormIndex = 0;

        previousRoadFormIndex = -1;

        canClick = true;
    }

    private void RoadFormClicked(ObjectSequence target, MouseEventType type)
    {
        // Ignores events other than mouse down, clicks while Santa is moving, and forms already
        // clicked wrongly in this step.
        if (type == MouseEventType.MouseDown && canClick && !alreadyClicked.Contains(target))
        {
            if (target.CurrentChildIndex == upForms[currentRoadFormIndex].CurrentChildIndex)
            {
                // Blocks clicks until SantaMoveComplete runs at the end of the tween.
                canClick = false;
                Debug.Log("Good click!");
                _goodFXSoundclip.Play();
                
                alreadyClicked = new List<ObjectSequence>();
                
                Instantiate(goodEffect, target.transform.position, Quaternion.identity);
                
                // Unhooks the matched form so it can't be clicked again for the rest of the round.
                target.gameObject.GetComponent<SequenceMouseEvent>().MouseEvent -= RoadFormClicked;
                int formIndex = System.Array.IndexOf(roadForms, target);
                
                // The first move starts from startingPaths; later moves use
                // paths[previous][current], and previousRoadFormIndex is updated only after that
                // lookup so the row still refers to the old form.
                if (currentRoadFormIndex == 0 )
                {
                    previousRoadFormIndex = formIndex;
                    
                    santaTransform.parent = startingPaths[formIndex].transform;
                    santaTransform.localPosition = Vector3.zero;
                    
                    Tween tween  = startingPaths[formIndex].GetComponent<DOTweenPath>().GetTween();
                
                    tween.OnComplete(SantaMoveComplete);
                    tween.Play();
                }
                else
                {
                    santaTransform.parent = paths[previousRoadFormIndex][formIndex].transform;
                    santaTransform.localPosition = Vector3.zero;
                    
                    Tween tween  = paths[previousRoadFormIndex][formIndex].GetComponent<DOTweenPath>().GetTween();
                    
                    tween.OnComplete(SantaMoveComplete);
                    tween.Play();
                    previousRoadFormIndex = formIndex;
                }
            }
            else
            {
                // Losing the last life calls die(0), but the method keeps going, so the bad sound
                // still plays and the form is still recorded.
                if (lifeHUD.decreaseLifes() <= 0)
                {
                    canClick = false;
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
                
                _badFXSoundclip.Play();
                Debug.Log("Bad click!");

                alreadyClicked.Add(target);
            }
        }
    }
    
    public void SantaMoveComplete()
    {
        // Hides the shape Santa just reached and dims the matched upper slot to 20% opacity,
        // marking the step as done.
        roadForms[previousRoadFormIndex].CurrentChild.GetComponent<SpriteRenderer>().enabled = false;
        SpriteRenderer _spriteRenderer = upForms[currentRoadFormIndex].CurrentChild.GetComponent<SpriteRenderer>();
        Color color = _spriteRenderer.color;
        color.a = 0.2f;
        _spriteRenderer.color = color;
        currentRoadFormIndex++;

        // After the last road form, for example the third of three, the index becomes 3, so Santa
        // follows paths[previous][3] to the road end and FinalSantaMoveDone takes over instead of
        // reopening input.
        if (currentRoadFormIndex >= roadForms.Length)
        {
            //Santay yola cikardik sonra oyunu bitiriyoruz
            
            santaTransform.parent = paths[previousRoadFormIndex][roadForms.Length].transform;

            santaTransform.localPosition = Vector3.zero;
                    
            Tween tween  = paths[previousRoadFormIndex][roadForms.Length].GetComponent<DOTweenPath>().GetTween();
            
            tween.OnComplete(FinalSantaMoveDone);
            tween.Play();

            return;
        }
        
        //Sirayi bir sonraki yol parcasina gecirelim
        canClick = true;
    }

    private void FinalSantaMoveDone()
    {
        // The win is reported only once this effect's ParticleSystemDone fires, so die(1) waits
        // for the particles to finish.
        ParticleSystemCleaner p = Instantiate(goodEffect, roadEndTransform.transform.position, Quaternion.identity);
        p.ParticleSystemDone += FinalParticleDone;
    }

    private void FinalParticleDone(ParticleSystemEvent target)
    {
        Debug.Log("END GAME GOOD!");
        die(1);
    }
}
