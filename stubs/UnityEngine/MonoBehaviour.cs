// Stand-in for Unity's UnityEngine.MonoBehaviour (engine stand-in): coroutines and Invoke; the life-cycle messages are called by Engine through reflection.
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines and Invoke calls become entries in Engine's shared lists, tagged with this
	/// behaviour as owner so they can be stopped or cancelled.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine && routine != null).ToList()) c.Stop(); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopAllCoroutines() => Engine.StopCoroutines(this);

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
	}
}
