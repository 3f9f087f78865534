using System.Collections.Generic;

namespace Spine {
	public class FlipXTimeline : Timeline {
		internal int boneIndex;
		internal float[] frames;		

		public FlipXTimeline (int frameCount) {
			// Two floats per key, time then flip (1 or 0); 3 keys take 6 floats.
			frames = new float[frameCount << 1];
		}

		public int BoneIndex { get { return boneIndex; } set { boneIndex = value; } }

		public float[] Frames { get { return frames; } set { frames = value; } } // time, flip, ...

		public int FrameCount { get { return frames.Length >> 1; } }

		/// <summary>Sets the time and value of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, bool flip) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = flip ? 1 : 0;
		}

		/// <summary>Applies the timeline to the skeleton.</summary>
		/// <param name="skeleton">The skeleton the timeline is being applied to.</param>
		/// <param name="lastTime">The time the timeline was last applied. Timelines before this time are not included in the applied output.</param>
		/// <param name="time">The time within the timeline to apply to the skeleton.</param>
		/// <param name="firedEvents">If not null, any events fired between lastTime, exclusive, and time, inclusive, are added to the list.</param>
		/// <param name="alpha">0 applies the timeline's setup pose, 1 applies the timeline's given pose, between 0 and 1 this timeline's pose is mixed with the skeleton's prior pose using Mix.</param> 
		public void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) {
				// The animation looped back before the first key, so this applies the keys between
				// lastTime and the end that the wrap skipped.
				if (lastTime > time)
					Apply(skeleton, lastTime, int.MaxValue, null, 0);
				return;
			} else if (lastTime > time)
				lastTime = -1f;

			// frameIndex points one past the active pair. With 3 keys, a time past the last key
			// gives 6, reading time at 4 and flip at 5.
			int frameIndex = time >= frames[frames.Length - 2] ? frames.Length : Animation.binarySearch(frames, time, 2);
			float before = frames[frameIndex - 2];
			// Only a key crossed since lastTime changes the bone; alpha is never used, so flips
			// are not mixed.
			if (before < lastTime) return; // Time is after first frame but not forward.

			SetFlip(skeleton.bones[boneIndex], frames[frameIndex - 1] != 0);
		}

		protected virtual void SetFlip (Bone bone, bool flip) {
			bone.flipX = flip;
		}
	}
}
