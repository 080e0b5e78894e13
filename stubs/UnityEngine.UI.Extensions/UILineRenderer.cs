// Stand-in for the UI Extensions package's line renderer (UnityEngine.UI.Extensions.UILineRenderer): keeps its
// points, in the rect's normalised space; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : Graphic
    {
        public Vector2[] Points = new Vector2[0];
    }
}
