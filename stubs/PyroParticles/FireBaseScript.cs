// Stand-in for DigitalRuby.PyroParticles (plain): the base script of its fire effects. src/ only
// imports the namespace. Nothing burns headless: the effect lives Duration seconds after Start
// (when Duration > 0) and then destroys its GameObject; Stop ends it at once.
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
	public class FireBaseScript : MonoBehaviour
	{
		public float Duration = 2f;
		float left;

		protected virtual void Start() { left = Duration; }

		protected virtual void Update()
		{
			if (Duration <= 0f) return;
			left -= Time.deltaTime;
			if (left <= 0f) Stop();
		}

		public virtual void Stop() { Destroy(gameObject); }
	}
}
