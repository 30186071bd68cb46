/*
 * Returns the object's existing component of type T, adding one only when none is found.
 */
using UnityEngine;

public static class GameObjectExtension {
    public static T GetOrAddComponent<T>(this GameObject target) where T : Component {
		var c = target.GetComponent<T>();
		return c != null ? c : target.AddComponent<T>();
    }
}
