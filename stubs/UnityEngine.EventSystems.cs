// Stand-in for UnityEngine.EventSystems: no pointer raycasting; RaycastAll returns the object the host's swipe pressed on
// (Engine.Swipe), and UIBehaviour is the plain MonoBehaviour base of the UI components.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        internal static GameObject pressed;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (pressed != null && pressed.activeInHierarchy) raycastResults.Add(new RaycastResult { gameObject = pressed });
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
