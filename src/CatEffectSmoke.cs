/*
 * Smoke effect that plays its Spine animation once, then destroys itself.
 */
using UnityEngine;

public class CatEffectSmoke : CatEffectSpine
{
	
}
