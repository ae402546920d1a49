// Stand-in for the Unity engine's Transform and RectTransform: the scene hierarchy with real position,
// rotation and scale maths, and UI rectangles laid out from anchors, pivot and size.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal void AttachTo(Transform parent, int index)
        {
            _parent = parent;
            if (index < 0 || index > parent.children.Count) parent.children.Add(this);
            else parent.children.Insert(index, this);
            Host.ChildrenChanged(parent);
        }

        internal virtual void CopyTo(Transform t)
        {
            t._localPosition = _localPosition; t._localRotation = _localRotation; t._localScale = _localScale;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            var go = gameObject;
            if (_parent != null) { _parent.children.Remove(this); Host.ChildrenChanged(_parent); }
            else Host.roots.Remove(go);
            _parent = null;
            if (p != null) AttachTo(p, -1);
            else if (!go.isPrefab) Host.roots.Add(go);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Host.Refresh(go);
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = _parent == null ? p : _parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(_localRotation) * (v - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        /// <summary>A placeholder lacks the children its scene would hold; an index past them gives placeholder children, as Find does.</summary>
        public Transform GetChild(int index)
        {
            while (index >= children.Count && gameObject.placeholder) Host.NewPlaceholder("Child" + children.Count, this, false);
            // Past the children of an object that is not a placeholder, this throws from the list,
            // where Unity throws a UnityException for an out-of-bounds child.
            return children[index];
        }
        public void SetSiblingIndex(int index)
        {
            var list = _parent == null ? null : _parent.children;
            // A root object keeps its place here, whereas Unity reorders root objects within the
            // scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                var next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    if (!t.gameObject.placeholder) return null;
                    // Unity's Find returns null for a missing child; under a placeholder this stub
                    // creates one and goes on down the path.
                    next = Host.NewPlaceholder(part, t, false).transform;
                }
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 _sizeDelta = new Vector2(100f, 100f), _pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r) { r._anchorMin = _anchorMin; r._anchorMax = _anchorMax; r._sizeDelta = _sizeDelta; r._pivot = _pivot; }
        }

        Rect ParentRect { get { return _parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }

        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
                return new Vector2(pr.xMin + pr.width * a.x, pr.yMin + pr.height * a.y);
            }
        }

        public Vector2 anchorMin { get { return _anchorMin; } set { var p = anchoredPosition; _anchorMin = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { var p = anchoredPosition; _anchorMax = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; return new Vector2(_localPosition.x - r.x, _localPosition.y - r.y); }
            set { var r = AnchorReference; _localPosition = new Vector3(r.x + value.x, r.y + value.y, _localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { var p = anchoredPosition; return new Vector3(p.x, p.y, _localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var size = new Vector2(_sizeDelta.x + pr.width * (_anchorMax.x - _anchorMin.x), _sizeDelta.y + pr.height * (_anchorMax.y - _anchorMin.y));
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// Read-only here; Unity's offsetMin can also be set, moving the lower-left corner.
        /// </summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                var min = offsetMin;
                _sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(_sizeDelta, _pivot);
            }
        }
    }
}
