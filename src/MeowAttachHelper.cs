using UnityEngine;

/// <summary>
/// Puts clothes on a cat shown outside the garden (the old cat-info panel and cloth-shop
/// preview); it wears them the way a garden cat's MeowWearingHelper does.
/// </summary>
public class MeowAttachHelper : MeowWearingHelper
{
}
