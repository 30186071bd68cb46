/*
 * Sets one colour on the renderer and on every SpriteRenderer beneath it, with inactive children
 * included because of the true argument.
 */
using UnityEngine;

public static class SpriteRendererExtension {
    public static void SetColorWithChildren(this SpriteRenderer sRenderer, Color c){
		var children = sRenderer.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (var child in children) {
		    child.color = c;
		}
    }
}
