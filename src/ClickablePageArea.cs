/*
 * Turns a GameObject into a rectangular page hotspot that raises click, hover and exit events
 * carrying its metadata string. InitArea builds the sprite and collider, Start hooks up the mouse
 * event system, and hovering shows a translucent overlay that exiting hides again.
 */
using System;
using UnityEngine;

public class ClickablePageArea : MonoBehaviour {
    public bool CaptureEvents = true;
    
    [SerializeField] [ReadOnly]
    private string _metadata;
    
    public string Metadata {
        get => _metadata;
        private set => _metadata = value;
    }

    
    public event Action<string> OnAreaClick;
    public event Action<string> OnAreaOver;
    public event Action OnAreaExit;
    
    private SpriteRenderer _areaRenderer;

    /// <summary>
    /// Grey at 25% alpha, shown only while the pointer is over the area.
    /// </summary>
    private Vector4 _overlayColorVector = new Vector4(0.25f, 0.25f, 0.25f, 0.25f);
    
    public void Start() {
	    gameObject.AddComponent<EduUtils.Events.MouseEventSystem>().MouseEvent += OnBookAreaClick;

	    EduUtils.Events.MouseEventProccessor.Instance.captureMouseMouveEvents = true;
    }

    public void InitArea(Rect rect, string metadata) {
	    Metadata = metadata;

	    transform.position = rect.center;
	    
	    var layerName = "Default";

	    // Sprite.Create uses 100 pixels per unit by default, so a 2 by 1 rect becomes a 200 by 100
	    // pixel sprite spanning 2 by 1 world units.
	    var spr =
		    Sprite.Create(Resources.Load<Texture2D>("Draw/rect"),
			    new Rect(0f, 0f, rect.width * 100, rect.height * 100), new Vector2(0.5f, 0.5f));

	    _areaRenderer = gameObject.AddComponent<SpriteRenderer>();
	    _areaRenderer.sprite = spr;
	    _areaRenderer.sortingLayerName = layerName;
	    _areaRenderer.sortingOrder = 1;
	    // Starts fully transparent so the area stays invisible until hovered.
	    _areaRenderer.color = new Vector4(0, 0, 0, 0);

	    var collider = gameObject.AddComponent<BoxCollider2D>();

	    collider.size = _areaRenderer.bounds.size;
    }
    
    void OnBookAreaClick(GameObject target, EduUtils.Events.MouseEventType type) {
	    // CaptureEvents gates all three event kinds; when it is false the overlay also keeps its
	    // current state.
	    if (type == EduUtils.Events.MouseEventType.CLICK && CaptureEvents) {
		    OnAreaClick?.Invoke(Metadata);
	    }

	    if (type == EduUtils.Events.MouseEventType.OVER && CaptureEvents) {
		    OnAreaOver?.Invoke(Metadata);
		    ShowOverlay(true);
	    }
	    else if (type == EduUtils.Events.MouseEventType.EXIT && CaptureEvents) {
		    OnAreaExit?.Invoke();
		    ShowOverlay(false);
	    }
    }

    /// <summary>
    /// Needs InitArea to have run first, because the renderer is created there.
    /// </summary>
    public void ShowOverlay(bool show) {
	    _areaRenderer.color = show ? _overlayColorVector : Vector4.zero;
    }
}
