/*
 * Builds area metadata as a page number and a one-based index joined by an underscore.
 */
using EduUtils.Interface.VirtualRevista.Areas;
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;

/// <summary>
/// Generates the metadata of an area for VirtualBookCreator
/// </summary>
[CreateAssetMenu(fileName = "VirutalBookMetadadaGenerator", menuName = "ScriptableObjects/VirtualBookMetadataGenerator", order = 1)]
public class VirtualBookMetadataGenerator : AbstractMetadataGenerator {
    public override string Generate(DrawnArea area, int leftPageNumber, int indexOnPage) {
        // Right-side areas belong to the page after the left one: left page 4, right side and
        // index 0 give "5_1".
        int pageNumber = area.Side == DrawnArea.AreaSide.LEFT ? leftPageNumber : leftPageNumber + 1;
        return $"{pageNumber}_{indexOnPage + 1}";
    }

    /// <summary>
    /// Holds no state, so there is nothing to clear.
    /// </summary>
    public override void Reset() { }
}
