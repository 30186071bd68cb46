using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;

namespace EduUtils.Interface.VirtualRevista.Areas
{
    /// <summary>
    /// Makes the metadata string of an area drawn on a book page.
    /// </summary>
    public abstract class AbstractMetadataGenerator : ScriptableObject
    {
        public abstract string Generate(DrawnArea area, int leftPageNumber, int indexOnPage);

        public abstract void Reset();
    }
}

namespace EduUtils.Interface.VirtualRevista.Areas.Internal
{
    /// <summary>
    /// An area drawn on one side of an open book.
    /// </summary>
    public class DrawnArea
    {
        public enum AreaSide { LEFT, RIGHT }

        public AreaSide Side;
        public Rect Rect;
    }
}
