using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class AtlasRegionAttacher : MonoBehaviour
{
    public AtlasAsset atlasAsset;
    public SlotRegionPair[] attachments;
    Spine.Atlas atlas;

    void Awake()
    {
        // Hooked to OnReset so the regions are attached again each time the renderer reinitializes
        // its skeleton.
        GetComponent<SkeletonRenderer>().OnReset += Apply;
    }

    void Apply(SkeletonRenderer skeletonRenderer)
    {
        atlas = atlasAsset.GetAtlas();
        var atlasAttacher = new Spine.AtlasAttachmentLoader(new Spine.Atlas[] { atlas });
        float scale = skeletonRenderer.skeletonDataAsset.scale;

        foreach (var pair in attachments)
        {
            // The region name serves as both attachment name and atlas path.
            var region = atlasAttacher.NewRegionAttachment(null, pair.region, pair.region);
            // Size is the region's original pixel size times the skeleton data scale. For example,
            // 200 px at 0.01 gives 2 units.
            region.Width = region.RegionOriginalWidth * scale;
            region.Height = region.RegionOriginalHeight * scale;

            region.SetColor(new Color(1, 1, 1, 1));
            // Runs after Width and Height are set, so the offsets use the scaled size.
            region.UpdateOffset();

            // The slot name must exist in the skeleton.
            var slot = skeletonRenderer.skeleton.FindSlot(pair.slot);
            slot.Attachment = region;
        }
    }

    SkeletonRenderer skeletonRenderer;

    /// <summary>
    /// Binds the attacher to the skeleton it dresses: its own renderer, or the one it was parented under.
    /// </summary>
    public void Setup()
    {
        skeletonRenderer = GetComponentInParent<SkeletonRenderer>();
    }

    /// <summary>
    /// Shows the named atlas region in every slot of this attacher.
    /// </summary>
    public void SetRegion(string region)
    {
        foreach (var pair in attachments)
        {
            pair.region = region;
        }
        if (skeletonRenderer != null)
        {
            Apply(skeletonRenderer);
        }
    }

    /// <summary>
    /// Empties the slots of this attacher.
    /// </summary>
    public void ClearAttachment()
    {
        if (skeletonRenderer == null)
        {
            return;
        }
        foreach (var pair in attachments)
        {
            var slot = skeletonRenderer.skeleton.FindSlot(pair.slot);
            if (slot != null)
            {
                slot.Attachment = null;
            }
        }
    }

    /// <summary>
    /// Serializable structure associating an atlas region with a slot.
    /// </summary>
    [Serializable]
    public class SlotRegionPair
    {
        [SpineSlot]
        public string slot;

        [SpineAtlasRegion]
        public string region;
    }
}
