// Stand-in for spine-unity (namespace Spine.Unity): plain components around the Spine runtime
// stand-in. SkeletonRenderer builds its Skeleton on first use (Awake, or when read) and raises
// OnReset each time it is (re)built; SkeletonAnimation's AnimationState advances by the engine's
// frames (SdkSupport.FrameRunner) while the component is enabled and active, scaled by timeScale.
// Nothing is drawn; without a SkeletonDataAsset a blank one is made (scale 0.01).
using System;
using System.IO;
using SdkSupport;
using UnityEngine;

namespace Spine.Unity
{
	public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

	public class SkeletonDataAsset : ScriptableObject
	{
		public float scale = 0.01f;
		SkeletonData data;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			return data ?? (data = new SkeletonData { Name = name, Scale = scale });
		}
	}

	public class AtlasAsset : ScriptableObject
	{
		public TextAsset atlasFile;
		public Material[] materials = new Material[0];
		Atlas atlas;

		// The atlas read from atlasFile (empty when there is none).
		public Atlas GetAtlas()
		{
			return atlas ?? (atlas = new Atlas(new StringReader(atlasFile != null ? atlasFile.text : "")));
		}
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		public bool valid;
		public event SkeletonRendererDelegate OnReset;
		Skeleton sk;

		public Skeleton skeleton { get { Initialize(false); return sk; } }
		public Skeleton Skeleton { get { return skeleton; } }

		public virtual void Awake() { Initialize(false); }

		public virtual void Reset() { Initialize(true); }

		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;
			valid = true;
			if (skeletonDataAsset == null) skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			sk = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") sk.SetSkin(initialSkinName);
			if (OnReset != null) OnReset(this);
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public float timeScale = 1f;
		public bool loop;
		[SerializeField] string _animationName;
		readonly AnimationState st = new AnimationState();
		bool ticking;

		public AnimationState state { get { Initialize(false); return st; } }

		// The animation on track 0 (null when none); setting a new name plays it with loop.
		public string AnimationName
		{
			get { var e = state.GetCurrent(0); return e == null ? null : e.Animation.Name; }
			set
			{
				if (value == AnimationName) return;
				_animationName = value;
				if (string.IsNullOrEmpty(value)) state.ClearTrack(0); else state.SetAnimation(0, value, loop);
			}
		}

		public void SetAnimation(string animationName, bool loop)
		{
			this.loop = loop;
			_animationName = animationName;
			state.SetAnimation(0, animationName, loop);
		}

		// Advances the animation by deltaTime (scaled by timeScale).
		public void Update(float deltaTime)
		{
			if (!valid) return;
			st.Update(deltaTime * timeScale);
		}

		// Rebuilding keeps the AnimationState and its listeners, drops its tracks and plays the
		// last named animation again.
		public override void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;
			base.Initialize(overwrite);
			st.Forget();
			if (!string.IsNullOrEmpty(_animationName)) st.SetAnimation(0, _animationName, loop);
			if (ticking) return;
			ticking = true;
			FrameRunner.Add(() =>
			{
				if (this == null) return false;
				if (enabled && gameObject.activeInHierarchy) Update(Time.deltaTime);
				return true;
			});
		}
	}

	// Culls an off-screen skeleton in the game; nothing is drawn headless, so it holds nothing.
	public class SkeletonAnimationCuller : MonoBehaviour { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineSlot : Attribute
	{
		public string startsWith, dataField;
		public SpineSlot(string startsWith = "", string dataField = "") { this.startsWith = startsWith; this.dataField = dataField; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAtlasRegion : Attribute
	{
		public string atlasAssetField;
		public SpineAtlasRegion(string atlasAssetField = "") { this.atlasAssetField = atlasAssetField; }
	}

	public static class SkeletonExtensions
	{
		public static void SetColor(this Skeleton skeleton, Color color) { skeleton.r = color.r; skeleton.g = color.g; skeleton.b = color.b; skeleton.a = color.a; }
		public static void SetColor(this RegionAttachment attachment, Color color) { attachment.R = color.r; attachment.G = color.g; attachment.B = color.b; attachment.A = color.a; }
	}
}

namespace Spine.Unity.Modules
{
	// Namespace holder: src/MeowWearingHelper.cs imports Spine.Unity.Modules but uses nothing from
	// it (its AtlasRegionAttacher is the game's own, global one).
	internal static class ModulesNamespace { }
}
