// Stand-in for Unity's UnityEngine.EventSystems (engine stand-in): UIBehaviour, EventSystem,
// BaseEventData/PointerEventData and the pointer/drag handler interfaces. Nothing raycasts: the
// host calls the handlers itself (a tap is OnPointerClick on the named object).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> all = new List<EventSystem>();
		public static EventSystem current
		{
			get { all.RemoveAll(e => e == null); return all.Count > 0 ? all[all.Count - 1] : null; }
			set { all.Remove(value); if (value != null) all.Add(value); }
		}
		/// <summary>
		/// Each enabling makes this instance current, as the last entry in the list, and the setter
		/// adds any value it is given; Unity's EventSystem appends on enable, keeps the first
		/// enabled one current, and logs an error for a value it does not hold.
		/// </summary>
		void OnEnable() { current = this; }
		void OnDisable() { all.Remove(this); }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		public readonly EventSystem eventSystem;
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position, pressPosition;
		public InputButton button;
		public int clickCount;
		public bool eligibleForClick;
		public GameObject pointerPress, rawPointerPress, pointerDrag;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
