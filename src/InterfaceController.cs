/*
 * Drives the main menu. In Start it registers hover handling on every listed button that has a
 * SpriteRenderer, pops in the cap buttons with a staggered scale tween and schedules a repeating
 * pulse on them. HandleButton tilts a hovered button by a random 10 degrees either way, moves the
 * shared hover marker under hovered caps and plays the hover sound; on exit it tilts the button
 * back. Hover input is ignored while the Navigator is loading.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Sound;
using UnityEngine;
using EduUtils.Interface.Navigation;
using UnityEngine.UI;

public class InterfaceController : MonoBehaviour
{
    public AudioClip _mouseOverClip;
    public Transform _mouseOverTarget;
    public Transform[] _clickableButtons;
    public Ease _easeType = Ease.Linear;
    public float _focusTime;
    public float _focusRepeatTime;

    EduUtils.Sound.SoundManager _sManager;
    EduUtils.Sound.SoundClip _mouseOverSoundclip;

    /// <summary>
    /// Initialize sounds and animations and events for the main menu.
    /// </summary>
    void Start()
    {
        _sManager = EduUtils.Sound.SoundManager.getInstance();
        _mouseOverSoundclip = _sManager.addSound(_mouseOverClip, "SFX");

        // Parents the marker to the first button before any hover happens; an empty
        // _clickableButtons array throws here.
        _mouseOverTarget.SetParent(_clickableButtons[0]); // make sure we attach the target somewhere.
        _mouseOverTarget.localPosition = Vector3.zero;
        _mouseOverTarget.localScale = Vector3.one;
        _mouseOverTarget.localRotation = Quaternion.Euler(Vector3.zero);
        // The stagger counter starts at 3, so the first cap pops in after 0.15 s, the second after
        // 0.2 s, and so on.
        int index = 3;
        foreach (Transform button in _clickableButtons)
        {
            if (button.GetComponent<SpriteRenderer>() != null)
            {
                button.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(HandleButton);

                if (button.name.StartsWith("cap"))
                {
                    button.DOScale(1, 0.5f).From(0).SetEase(_easeType).SetDelay(index * 0.05f);
                    index++;
                }
            }
        }

        // The first pulse runs _focusTime seconds after Start, then again every _focusRepeatTime
        // seconds.
        InvokeRepeating("DoFocus", _focusTime, _focusRepeatTime);
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

    public void OnPointerEnter()
    {
        _sManager.CleanUp();
        _mouseOverSoundclip.Play();
    }

    /// <summary>
    /// Do a focus animation on all caps.
    /// </summary>
    private void DoFocus()
    {
        int index = 0;
        foreach (Transform button in _clickableButtons)
        {
            if (button.name.StartsWith("cap"))
            {
                // Each cap grows to 1.1 over 0.5 s and a second tween returns it to 1 after that;
                // the third cap, index 2, starts growing at 0.1 s and starts shrinking at 0.6 s.
                button.DOScale(1.1f, 0.5f).From(1).SetEase(_easeType).SetDelay(index * 0.05f);
                button.DOScale(1, 0.5f).SetDelay(index * 0.05f + 0.5f).SetEase(Ease.InOutBack); // get it back to original scale after delay.
                index++;
            }
        }
    }

    /// <summary>
    /// Handle all buttons on main menu.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    private void HandleButton(GameObject target, MouseEventType type)
    {
        if (Navigator.getInstance().isLoading)
        {
            return;
        }

        if (type == MouseEventType.ENTER)
        {
            if (target.name.StartsWith("cap"))
            {
                _mouseOverTarget.SetParent(target.transform);
                _mouseOverTarget.localPosition = Vector3.zero;
                _mouseOverTarget.localScale = Vector3.one;
                _mouseOverTarget.localRotation = Quaternion.Euler(Vector3.zero);
            }
            // hover scaling animation
            target.transform.DOKill();
            // DOKill stops any pulse or tilt on this button, and the scale is reset so an
            // interrupted pulse does not leave it enlarged.
            target.transform.localScale = Vector3.one;
            target.transform.DORotate(new Vector3(0, 0, Random.value <= 0.5f ? -10 : 10), 0.25f).SetEase(Ease.OutExpo);
            _sManager.CleanUp();
            _mouseOverSoundclip.Play();
        }
        else if (type == MouseEventType.EXIT)
        {
            // unhover
            target.transform.DOKill();
            target.transform.DORotate(Vector3.zero, 0.25f).SetEase(Ease.OutExpo);
        }
    }
}
