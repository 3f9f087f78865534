// Stand-in for TickedPriorityQueue: a small working scheduler. Items (ITicked) are kept in the
// order of their next tick time, then priority (lower first); Update(time) runs every item
// that is due and schedules it again TickLength later. src/ only imports the namespace.
using System;
using System.Collections.Generic;

namespace TickedPriorityQueue
{
	public interface ITicked
	{
		int Priority { get; }
		float TickLength { get; }
		void OnTicked();
	}

	public class TickedObject : ITicked
	{
		readonly Action<object> callback;
		public object UserData;
		public int Priority { get; set; }
		public float TickLength { get; set; }

		public TickedObject(Action<object> callback, float tickLength = 0f, int priority = 0)
		{ this.callback = callback; TickLength = tickLength; Priority = priority; }

		public void OnTicked() { if (callback != null) callback(UserData); }
	}

	public class TickedQueue
	{
		sealed class Entry { public ITicked item; public float next; }
		readonly List<Entry> entries = new List<Entry>();
		float lastTime;

		public bool IsPaused { get; set; }
		public int Count { get { return entries.Count; } }

		// Adds item; it first ticks TickLength after the last time the queue was updated.
		public void Add(ITicked item) { Add(item, lastTime); }
		public void Add(ITicked item, float currentTime)
		{
			Insert(new Entry { item = item, next = currentTime + item.TickLength });
		}

		public bool Remove(ITicked item) { return entries.RemoveAll(e => e.item == item) > 0; }

		public void Update() { Update(UnityEngine.Time.time); }

		public void Update(float currentTime)
		{
			lastTime = currentTime;
			if (IsPaused) return;
			var due = new List<Entry>();
			while (entries.Count > 0 && entries[0].next <= currentTime) { due.Add(entries[0]); entries.RemoveAt(0); }
			foreach (var e in due)
			{
				e.next = currentTime + e.item.TickLength;
				Insert(e);
				e.item.OnTicked();
			}
		}

		void Insert(Entry e)
		{
			int i = entries.FindIndex(o => o.next > e.next || (o.next == e.next && o.item.Priority > e.item.Priority));
			entries.Insert(i < 0 ? entries.Count : i, e);
		}
	}
}
