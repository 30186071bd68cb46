using System;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// A serializable row of an array of arrays, as the inspector shows them.
/// </summary>
[Serializable]
public class MultiDimensionalArray<T> {
    public T[] elements;

    public T this[int index] {
        get { return elements[index]; }
    }

    public int Length {
        get { return elements.Length; }
    }
}

[Serializable]
public class MultiDimensionalSpriteArray : MultiDimensionalArray<ObjectSequence> {
}

[Serializable]
public class MultiDimensionalColoredFormArray : MultiDimensionalArray<ColoredForm> {
}

[Serializable]
public class MultiDimensionalGameObjectArray : MultiDimensionalArray<GameObject> {
}
