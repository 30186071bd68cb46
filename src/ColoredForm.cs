/*
 * Holds one paintable region: its colour key and the filled sprite that ColorizeForm swaps in,
 * which works only after Start has cached the renderer.
 */
using UnityEngine;

public class ColoredForm : MonoBehaviour {
    public Sprite coloredSprite;
    public ColorsEnum colorsEnum;

    private SpriteRenderer spriteRenderer;

    // Use this for initialization
    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void ColorizeForm() {
        this.spriteRenderer.sprite = coloredSprite;
    }

}
