// Stand-in for UILineRenderer of the Unity UI Extensions library: a UI graphic that draws a polyline through its
// points; here it keeps them.
namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A line through <see cref="Points"/>, in the local pixels of its rect; null draws nothing.
    /// </summary>
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_points;

        public Vector2[] Points
        {
            get { return m_points; }
            set { m_points = value; }
        }
    }
}
