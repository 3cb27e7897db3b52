// A plain stand-in for Unity's UI controls (UnityEngine.UI and TMPro): only the members that the
// scripts in src/ and the start program use. It is not Unity.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Button : Selectable
    {
    }
}

namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
