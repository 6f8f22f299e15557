// Stand-in for UnityEngine.UI's Canvas, Image, Text, InputField and Button (Unity is not here):
// they keep what the scripts set and draw nothing. Button.Press is the host's tap: it clicks the
// button as a touch would reach it, only when it is interactable, enabled and active in the hierarchy.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } }
        public bool interactable { get; set; } = true;

        /// <summary>The host's tap on this button; true when it was clicked. A script's exception is
        /// logged, as Unity's event system logs it.</summary>
        public bool Press()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            EventSystem.UIPressed();
            try { clicked.Invoke(); }
            catch (Exception e) { EngineLoop.ReportException(e); }
            return true;
        }
    }
}
