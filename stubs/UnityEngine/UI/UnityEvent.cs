// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity is not here): a list of
// listeners added at run time, called in order on Invoke. Like Unity's run-time listeners they are
// not serialized, so a clone made by Instantiate starts with none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // Listeners added or removed while invoking take effect on the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}
