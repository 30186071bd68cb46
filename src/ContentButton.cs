/*
 * Holds a chapter page index set in the inspector; the component has no behaviour of its own.
 */
using UnityEngine;

public class ContentButton : MonoBehaviour {
    public int chapterPageIndex;
}
