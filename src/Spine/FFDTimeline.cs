using System;
using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// Deforms a slot's mesh vertices. frames holds one time per key, and frameVertices holds that
	/// key's vertices at the same index.
	/// </summary>
	public class FFDTimeline : CurveTimeline {
		internal int slotIndex;
        internal float[] frames;
        private float[][] frameVertices;
		internal Attachment attachment;

		public FFDTimeline(int frameCount) : base(frameCount) {
			frames = new float[frameCount];
			frameVertices = new float[frameCount][];
		}

		public int SlotIndex { get { return slotIndex; } set { slotIndex = value; } }

		public float[] Frames { get { return frames; } set { frames = value; } } // time, ...

		public float[][] Vertices { get { return frameVertices; } set { frameVertices = value; } }

		public Attachment Attachment { get { return attachment; } set { attachment = value; } }

		/// <summary>Sets the time and value of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float[] vertices) {
			frames[frameIndex] = time;
			frameVertices[frameIndex] = vertices;
		}

		/// <summary>Applies the timeline to the skeleton.</summary>
		/// <param name="skeleton">The skeleton the timeline is being applied to.</param>
		/// <param name="lastTime">The time the timeline was last applied. Timelines before this time are not included in the applied output.</param>
		/// <param name="time">The time within the timeline to apply to the skeleton.</param>
		/// <param name="firedEvents">If not null, any events fired between lastTime, exclusive, and time, inclusive, are added to the list.</param>
		/// <param name="alpha">0 applies the timeline's setup pose, 1 applies the timeline's given pose, between 0 and 1 this timeline's pose is mixed with the skeleton's prior pose using Mix.</param> 
		public override void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			Slot slotSlot = skeleton.slots[slotIndex];
			// Applies only while the slot shows the attachment this timeline was keyed for.
			if (slotSlot.attachment != attachment) return;

			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			float[][] frameVertices = this.frameVertices;
			// Every key is assumed to have as many vertices as key 0.
			int vertexCount = frameVertices[0].Length;

			float[] slotVertices = slotSlot.attachmentVertices;
			if (slotVertices.Length < vertexCount) {
				slotVertices = new float[vertexCount];
				slotSlot.attachmentVertices = slotVertices;
			}
			// A buffer longer than vertexCount is not mixed; the keyed pose is written outright.
			if (slotVertices.Length != vertexCount) alpha = 1;
			slotSlot.attachmentVerticesCount = vertexCount;

			if (time >= frames[frames.Length - 1]) { // Time is after last frame.
				float[] lastVertices = frameVertices[frames.Length - 1];
				if (alpha < 1) {
					for (int i = 0; i < vertexCount; i++) {
						float v = slotVertices[i];
						slotVertices[i] = v + (lastVertices[i] - v) * alpha;
					}
				} else
					Array.Copy(lastVertices, 0, slotVertices, 0, vertexCount);
				return;
			}
			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time);
			float frameTime = frames[frameIndex];
			// frameIndex is the first key later than time. For keys at 0 and 1 and time 0.25,
			// percent = 1 - (-0.75 / -1) = 0.25.
			float percent = 1 - (time - frameTime) / (frames[frameIndex - 1] - frameTime);
			// Clamped to 0..1 before easing with the curve of the earlier key.
			percent = GetCurvePercent(frameIndex - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			float[] prevVertices = frameVertices[frameIndex - 1];
			float[] nextVertices = frameVertices[frameIndex];

			if (alpha < 1) {
				for (int i = 0; i < vertexCount; i++) {
					float prev = prevVertices[i];
					float v = slotVertices[i];
					// Blends the current vertices toward the interpolated pose by alpha.
					slotVertices[i] = v + (prev + (nextVertices[i] - prev) * percent - v) * alpha;
				}
			} else {
				for (int i = 0; i < vertexCount; i++) {
					float prev = prevVertices[i];
					slotVertices[i] = prev + (nextVertices[i] - prev) * percent;
				}
			}
		}
	}
}
