// Stand-in for Firebase Cloud Storage for Unity (Firebase.Storage): plain, no network. Files live
// in the folder firebase/<bucket>/<path> under Application.persistentDataPath. PutBytesAsync,
// GetBytesAsync and DeleteAsync return finished System.Threading.Tasks tasks (a missing file, or
// one larger than the size asked for, faults the task with a StorageException). Unlike
// Firebase's thread-pool continuations, ContinueWith on these tasks runs the continuation at once
// on the calling thread, so the game's callbacks run inside the engine's frame like everything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Storage
{
	public class StorageException : Exception
	{
		public const int ErrorObjectNotFound = -13010, ErrorDownloadSizeExceeded = -13032;
		public int ErrorCode { get; private set; }
		public StorageException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
	}

	public class StorageMetadata
	{
		public string Bucket { get; internal set; }
		public string Path { get; internal set; }
		public long SizeBytes { get; internal set; }
	}

	// A task finished when made; ContinueWith runs the continuation at once.
	public sealed class StorageTask<T> : Task<T>
	{
		internal StorageTask(Func<T> work) : base(work) { RunSynchronously(); }

		public new Task ContinueWith(Action<Task<T>> continuationAction)
		{
			try { continuationAction(this); return Task.CompletedTask; }
			catch (Exception e) { Debug.LogException(e); return Task.FromException(e); }
		}
	}

	public class FirebaseStorage
	{
		static readonly Dictionary<string, FirebaseStorage> instances = new Dictionary<string, FirebaseStorage>();
		readonly string bucket;
		FirebaseStorage(string bucket) { this.bucket = bucket; }

		public static FirebaseStorage DefaultInstance { get { return GetInstance("gs://default"); } }

		public static FirebaseStorage GetInstance(string url)
		{
			string b = Split(url)[0];
			FirebaseStorage s;
			if (!instances.TryGetValue(b, out s)) instances[b] = s = new FirebaseStorage(b);
			return s;
		}

		// gs://bucket/path (the bucket named in the URL is used).
		public StorageReference GetReferenceFromUrl(string fullUrl)
		{
			var parts = Split(fullUrl);
			return new StorageReference(parts[0], parts[1]);
		}

		static string[] Split(string url)
		{
			string s = url ?? "";
			int scheme = s.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0) s = s.Substring(scheme + 3);
			int slash = s.IndexOf('/');
			return slash < 0 ? new[] { s, "" } : new[] { s.Substring(0, slash), s.Substring(slash + 1).Trim('/') };
		}
	}

	public class StorageReference
	{
		public string Bucket { get; private set; }
		public string Path { get; private set; }

		internal StorageReference(string bucket, string path) { Bucket = bucket; Path = path; }

		public StorageReference Child(string pathString)
		{
			string p = (pathString ?? "").Trim('/');
			return new StorageReference(Bucket, Path.Length == 0 ? p : p.Length == 0 ? Path : Path + "/" + p);
		}

		string File()
		{
			var parts = new List<string> { Application.persistentDataPath, "firebase", Bucket };
			parts.AddRange(Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
			return System.IO.Path.Combine(parts.ToArray());
		}

		StorageException NotFound() { return new StorageException(StorageException.ErrorObjectNotFound, "Object does not exist at location: gs://" + Bucket + "/" + Path); }

		public StorageTask<StorageMetadata> PutBytesAsync(byte[] bytes)
		{
			return new StorageTask<StorageMetadata>(() =>
			{
				string f = File();
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(f));
				System.IO.File.WriteAllBytes(f, bytes);
				return new StorageMetadata { Bucket = Bucket, Path = Path, SizeBytes = bytes.Length };
			});
		}

		public StorageTask<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
		{
			return new StorageTask<byte[]>(() =>
			{
				string f = File();
				if (!System.IO.File.Exists(f)) throw NotFound();
				if (new FileInfo(f).Length > maxDownloadSizeBytes)
					throw new StorageException(StorageException.ErrorDownloadSizeExceeded, "The file is larger than " + maxDownloadSizeBytes + " bytes");
				return System.IO.File.ReadAllBytes(f);
			});
		}

		public Task DeleteAsync()
		{
			string f = File();
			if (!System.IO.File.Exists(f)) return Task.FromException(NotFound());
			System.IO.File.Delete(f);
			return Task.CompletedTask;
		}
	}
}
