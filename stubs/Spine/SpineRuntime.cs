// Stand-in for the Spine runtime (spine-csharp 3.x, namespace Spine): plain bookkeeping with no
// skeleton data. Any animation name plays and lasts 1 s; AnimationState fires Start, Complete
// and End (and clears a finished non-looping track) as spine-csharp does, driven by Update;
// user events (AnimationState.Event) never fire, as there is no animation data.
// Skins and slots are recorded by name: FindSlot makes the slot on first use.
// Atlases know the regions listed in their .atlas text (none without one).
using System;
using System.Collections.Generic;
using System.IO;

namespace Spine
{
	public class Animation
	{
		public string Name { get; private set; }
		public float Duration { get; private set; }
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}

	public class EventData { public string Name { get; private set; } }

	public class Event
	{
		public EventData Data { get; private set; }
		public override string ToString() { return Data.Name; }
	}

	public class TrackEntry
	{
		internal TrackEntry next;
		internal float lastTime = -1f, delay;
		public Animation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float Time { get; set; }
		public float TimeScale { get; set; } = 1f;
		public float EndTime { get { return Animation.Duration; } }
		public override string ToString() { return Animation.Name; }
	}

	public class AnimationState
	{
		public const float AnimationDuration = 1f;
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event StartEndDelegate Start, End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;
		public float TimeScale { get; set; } = 1f;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry { Animation = new Animation(animationName, AnimationDuration), Loop = loop };
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queues after the last entry of the track; delay <= 0 counts from that entry's end.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = new TrackEntry { Animation = new Animation(animationName, AnimationDuration), Loop = loop };
			var last = GetCurrent(trackIndex);
			if (last == null) { SetCurrent(trackIndex, entry); return entry; }
			while (last.next != null) last = last.next;
			last.next = entry;
			entry.delay = delay <= 0f ? delay + last.EndTime : delay;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			var current = GetCurrent(trackIndex);
			if (current == null) return;
			tracks[trackIndex] = null;
			if (End != null) End(this, trackIndex);
		}

		// Drops every track without firing events (used when a renderer is rebuilt).
		internal void Forget() { tracks.Clear(); }

		void SetCurrent(int index, TrackEntry entry)
		{
			while (tracks.Count <= index) tracks.Add(null);
			var current = tracks[index];
			if (current != null) { tracks[index] = null; if (End != null) End(this, index); }
			tracks[index] = entry;
			if (Start != null) Start(this, index);
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				var current = tracks[i];
				if (current == null) continue;
				float time = current.Time + delta * current.TimeScale, end = current.EndTime, last = current.lastTime;
				current.Time = time;
				if (current.Loop ? (last % end > time % end) : (last < end && time >= end))
					if (Complete != null) Complete(this, i, (int)(time / end));
				if (tracks[i] != current) continue; // a handler changed the track
				var next = current.next;
				if (next != null)
				{
					next.Time = last - next.delay;
					if (next.Time >= 0f) { SetCurrent(i, next); continue; }
				}
				else if (!current.Loop && last >= end) { ClearTrack(i); continue; }
				current.lastTime = time;
			}
		}
	}

	public class Attachment
	{
		public string Name { get; private set; }
		public Attachment(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class RegionAttachment : Attachment
	{
		public string Path;
		public float Width, Height, RegionOriginalWidth, RegionOriginalHeight;
		public float R = 1f, G = 1f, B = 1f, A = 1f;
		public float[] Offset { get; private set; } = new float[8];
		public RegionAttachment(string name) : base(name) { }

		// The quad's corner offsets from its size, centred on the bone.
		public void UpdateOffset()
		{
			float w = Width / 2f, h = Height / 2f;
			Offset = new[] { -w, -h, -w, h, w, h, w, -h };
		}
	}

	public class Skin
	{
		public string Name { get; private set; }
		public Skin(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class SlotData { public string Name { get; private set; } public int Index { get; private set; } public SlotData(int index, string name) { Index = index; Name = name; } }

	public class Slot
	{
		public SlotData Data { get; private set; }
		public Attachment Attachment { get; set; }
		public float R = 1f, G = 1f, B = 1f, A = 1f;
		public Slot(SlotData data) { Data = data; }
		public override string ToString() { return Data.Name; }
	}

	public class SkeletonData
	{
		public string Name { get; set; }
		public float Scale = 1f;
	}

	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public Skin Skin { get; private set; }
		public List<Slot> Slots { get; private set; } = new List<Slot>();
		public float r = 1f, g = 1f, b = 1f, a = 1f;

		public Skeleton(SkeletonData data) { Data = data; }

		public void SetSkin(string skinName) { SetSkin(string.IsNullOrEmpty(skinName) ? null : new Skin(skinName)); }
		public void SetSkin(Skin newSkin) { Skin = newSkin; }

		public Slot FindSlot(string slotName)
		{
			if (slotName == null) return null;
			var slot = Slots.Find(s => s.Data.Name == slotName);
			if (slot == null) Slots.Add(slot = new Slot(new SlotData(Slots.Count, slotName)));
			return slot;
		}

		// No bones are modelled; slot colours go back to white, recorded attachments stay.
		public void SetToSetupPose() { SetBonesToSetupPose(); SetSlotsToSetupPose(); }
		public void SetBonesToSetupPose() { }
		public void SetSlotsToSetupPose() { foreach (var s in Slots) { s.R = s.G = s.B = s.A = 1f; } }
	}

	public class AtlasRegion
	{
		public string name;
		public int width, height, originalWidth, originalHeight;
		public bool rotate;
	}

	public class Atlas
	{
		readonly List<AtlasRegion> regions = new List<AtlasRegion>();

		// Reads the region names, sizes and rotation of a libGDX/Spine .atlas text.
		public Atlas(TextReader reader)
		{
			AtlasRegion region = null; bool pageNext = true; string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Trim().Length == 0) { pageNext = true; region = null; continue; }
				int colon = line.IndexOf(':');
				if (colon < 0)
				{
					if (pageNext) pageNext = false;
					else regions.Add(region = new AtlasRegion { name = line.Trim() });
					continue;
				}
				if (region == null) continue;
				string key = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
				var v = value.Split(',');
				int n0 = 0, n1 = 0;
				if (v.Length > 1) { int.TryParse(v[0].Trim(), out n0); int.TryParse(v[1].Trim(), out n1); }
				switch (key)
				{
					case "rotate": region.rotate = value == "true"; break;
					case "size": region.width = n0; region.height = n1; region.originalWidth = n0; region.originalHeight = n1; break;
					case "orig": region.originalWidth = n0; region.originalHeight = n1; break;
				}
			}
		}

		public AtlasRegion FindRegion(string name) { return regions.Find(r => r.name == name); }
	}

	public class AtlasAttachmentLoader
	{
		readonly Atlas[] atlasArray;
		public AtlasAttachmentLoader(params Atlas[] atlasArray) { this.atlasArray = atlasArray; }

		// A region attachment sized from the atlas region found by path; throws, as Spine does, when none has it.
		public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
		{
			AtlasRegion region = null;
			foreach (var atlas in atlasArray) if (atlas != null && (region = atlas.FindRegion(path)) != null) break;
			if (region == null) throw new ArgumentException(string.Format("Region not found in atlas: {0} (region attachment: {1})", path, name));
			return new RegionAttachment(name)
			{
				Path = path,
				RegionOriginalWidth = region.originalWidth, RegionOriginalHeight = region.originalHeight,
				Width = region.width, Height = region.height
			};
		}
	}
}
