// Stand-in for UnityEngine.EventSystems.EventSystem (Unity is not here): the enabled one is
// EventSystem.current. With no UI layout to hit-test, the pointer counts as over a UI object in the
// frame in which a Button was pressed (Button.Press), until that frame ends.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static bool pressedUIThisFrame;

        static EventSystem() { EngineLoop.EndFrame += () => pressedUIThisFrame = false; }

        public static EventSystem current { get; set; }

        internal static void UIPressed() { pressedUIThisFrame = true; }

        public bool IsPointerOverGameObject() { return pressedUIThisFrame; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
