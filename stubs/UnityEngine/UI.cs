// Stand-in for Unity's UI event system: the types the loader names, with nothing that raises them here.
using System;

namespace UnityEngine.EventSystems
{
    public class UIEventData { }

    public class UIBehaviour : MonoBehaviour
    {
        public static event Action<UIBehaviour, string, UIEventData> BordcastEvent;
    }
}

namespace UnityEngine.UI
{
    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
    }
}
