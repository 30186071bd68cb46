/*
 * Builds a black sprite overlay that fills the main camera's orthographic view and runs a timed
 * cover, hold and uncover cycle on it with DOTween fades, reporting each stage through FadeEvent.
 * CreateFadeScreen must come first, since it sets the renderer that DoFadeInOut fades. The
 * coroutine waits out the fade time itself rather than using the tweens' completion, so each event
 * follows a wait as long as the fade.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace EduUtils.Visual.FadeScreen
{
    public enum FadeState { INVISIBLE, FADED, FADEIN, FADED_OUT, AFTER_FADE_OUT }

    /// <summary>
    /// A full-screen overlay. FadeInOut covers the screen, raises FADEIN, FADED, then after the hold
    /// FADED_OUT and AFTER_FADE_OUT while still covered, and INVISIBLE once clear again.
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        public delegate void FadeDeleage(FadeScreen target, FadeState state);

        public event FadeDeleage FadeEvent;

        private SpriteRenderer overlay;

        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer)
        {
            GameObject go = new GameObject("FadeScreen");
            Camera cam = Camera.main;
            if (cam != null)
            {
                go.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, 0);
                // A 100-pixel sprite at the default 100 pixels per unit is one unit wide, so this
                // scale makes it cover the view; for example, size 5 and aspect 16/9 give about
                // 17.8 by 10 units.
                go.transform.localScale = new Vector3(2 * cam.orthographicSize * cam.aspect, 2 * cam.orthographicSize, 1);
            }
            FadeScreen fadeScreen = go.AddComponent<FadeScreen>();
            fadeScreen.overlay = go.AddComponent<SpriteRenderer>();
            fadeScreen.overlay.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            fadeScreen.overlay.sortingLayerName = sortingLayer;
            // Any state other than INVISIBLE starts fully covered.
            fadeScreen.overlay.color = new Color(0, 0, 0, state == FadeState.INVISIBLE ? 0 : 1);
            return fadeScreen;
        }

        public void FadeInOut(float fadeTime, float holdTime)
        {
            StartCoroutine(DoFadeInOut(fadeTime, holdTime));
        }

        private IEnumerator DoFadeInOut(float fadeTime, float holdTime)
        {
            overlay.DOFade(1, fadeTime).SetEase(Ease.Linear);
            yield return new WaitForSeconds(fadeTime);
            Dispatch(FadeState.FADEIN);
            Dispatch(FadeState.FADED);
            yield return new WaitForSeconds(holdTime);
            Dispatch(FadeState.FADED_OUT);
            Dispatch(FadeState.AFTER_FADE_OUT);
            overlay.DOFade(0, fadeTime).SetEase(Ease.Linear);
            yield return new WaitForSeconds(fadeTime);
            Dispatch(FadeState.INVISIBLE);
        }

        private void Dispatch(FadeState state)
        {
            FadeEvent?.Invoke(this, state);
        }
    }
}
