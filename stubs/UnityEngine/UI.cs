// Stand-in for Unity's UI: the components keep what the scripts set (texts, sprites, colours, field values),
// for the host and tests to read. Nothing is drawn.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : EventSystems.UIBehaviour { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }
}
