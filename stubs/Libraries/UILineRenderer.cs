// Stand-in for UILineRenderer of the Unity UI Extensions library: a UI graphic that draws a polyline through its points.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Draws a line of LineThickness through <see cref="Points"/>, in the local pixels of its rect;
    /// null or fewer than two points draw nothing. Setting the points redraws the line.
    /// </summary>
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_points;
        public float LineThickness = 2f;

        public Vector2[] Points
        {
            get { return m_points; }
            set
            {
                if (m_points == value)
                {
                    return;
                }
                m_points = value;
                SetAllDirty();
            }
        }

        /// <summary>One quad per segment, LineThickness wide and centred on it.</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            if (m_points == null || m_points.Length < 2)
            {
                return;
            }

            for (int i = 1; i < m_points.Length; i++)
            {
                Vector2 start = m_points[i - 1];
                Vector2 end = m_points[i];
                Vector2 direction = end - start;
                if (direction.magnitude == 0f)
                {
                    continue;
                }
                Vector2 offset = new Vector2(-direction.y, direction.x).normalized * (LineThickness / 2f);

                int index = vh.currentVertCount;
                vh.AddVert(start - offset, color, Vector2.zero);
                vh.AddVert(start + offset, color, Vector2.zero);
                vh.AddVert(end + offset, color, Vector2.zero);
                vh.AddVert(end - offset, color, Vector2.zero);
                vh.AddTriangle(index, index + 1, index + 2);
                vh.AddTriangle(index + 2, index + 3, index);
            }
        }
    }
}
