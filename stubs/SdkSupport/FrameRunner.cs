// Shared helper of the SDK stand-ins (no SDK of its own): per-frame work of the tween and
// animation stand-ins runs from one hidden DontDestroyOnLoad GameObject whose runner behaviour
// is created lazily and re-created when it is Unity-null (e.g. after Engine.Reset).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SdkSupport
{
	internal class FrameRunner : MonoBehaviour
	{
		static FrameRunner instance;
		readonly List<Func<bool>> jobs = new List<Func<bool>>();

		// Adds a job run once a frame until it returns false.
		public static void Add(Func<bool> job)
		{
			if (instance == null)
			{
				var go = new GameObject("[SdkFrameRunner]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FrameRunner>();
			}
			instance.jobs.Add(job);
		}

		void Update()
		{
			var now = jobs.ToArray();
			jobs.Clear();
			var keep = new List<Func<bool>>();
			foreach (var job in now)
			{
				bool again = false;
				try { again = job(); }
				catch (Exception e) { Debug.LogException(e); }
				if (again) keep.Add(job);
			}
			keep.AddRange(jobs); // jobs added while running start next frame
			jobs.Clear();
			jobs.AddRange(keep);
		}
	}
}
