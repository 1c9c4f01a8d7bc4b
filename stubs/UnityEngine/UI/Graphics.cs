// Stand-in for Unity's UI graphics (UnityEngine.UI): Text and Image keep what is set on them; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public virtual Material material { get; set; }

        public virtual void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public Font font { get; set; }

        public void FontTextureChanged() { SetAllDirty(); }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }
}
