/*
 * Marker attribute with no members, applied to serialized fields such as ClickablePageArea's
 * metadata.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute {
}
