// Stand-in for the engine's transforms (UnityEngine.Transform, RectTransform, RectTransformUtility): the
// hierarchy, local and world position, rotation and scale, and UI rects from anchors and offsets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        Vector3 _localPosition = Vector3.zero;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public bool hasChanged { get; set; } = true;
        void Changed() { hasChanged = true; foreach (var child in _children) child.Changed(); }

        public Transform parent => _parent;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = newParent;
            _parent?._children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                Vector3 parentScale = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            Changed();
            if (wasActive != gameObject.activeInHierarchy) EngineHost.RefreshActivation(gameObject);
        }

        public Vector3 localPosition { get => _localPosition; set { _localPosition = value; Changed(); } }
        public Quaternion localRotation { get => _localRotation; set { _localRotation = value; Changed(); } }
        public Vector3 localScale { get => _localScale; set { _localScale = value; Changed(); } }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Scaling by lossyScale before a single rotation equals Unity's result only when no
        /// rotated parent has non-uniform scale; Unity's localToWorldMatrix keeps the skew that
        /// this drops.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        /// <summary>Rotates in local space, as the engine's default does.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        /// <summary>Replaces this transform by a RectTransform, as adding a UI component does.</summary>
        internal void BecomeRect()
        {
            var rect = new RectTransform { gameObject = gameObject, _parent = _parent, _children = _children };
            rect._localPosition = _localPosition; rect._localRotation = _localRotation; rect._localScale = _localScale;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = rect;
            foreach (var child in _children) child._parent = rect;
            gameObject._components[gameObject._components.IndexOf(this)] = rect;
            gameObject.transform = rect;
        }

        /// <summary>Copies the local values (Instantiate).</summary>
        internal virtual void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition; _localRotation = other._localRotation; _localScale = other._localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These fields are independent of localPosition here, whereas in Unity anchoredPosition,
        /// the anchors and the pivot move the transform's position.
        /// </summary>
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        /// <summary>The size is the parent's times the anchors' span plus sizeDelta; a root's is its sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = _parent is RectTransform p ? Vector2.Scale(p.rect.size, anchorMax - anchorMin) + sizeDelta : sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Where this rect's pivot lies in its parent's local space.</summary>
        internal Vector2 PivotInParent()
        {
            if (!(_parent is RectTransform p)) return anchoredPosition;
            Rect parentRect = p.rect;
            Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
            return parentRect.min + Vector2.Scale(parentRect.size, anchor) + anchoredPosition;
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (!(other is RectTransform r)) return;
            anchorMin = r.anchorMin; anchorMax = r.anchorMax; anchoredPosition = r.anchoredPosition; sizeDelta = r.sizeDelta; pivot = r.pivot;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>For a screen-space canvas whose root rect covers the screen from (0, 0); the camera is unused.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (rect._parent is RectTransform parent && ScreenPointToLocalPointInRectangle(parent, screenPoint, cam, out Vector2 inParent))
            {
                localPoint = inParent - rect.PivotInParent();
            }
            else
            {
                localPoint = screenPoint + rect.rect.min;
            }
            // This stub returns true for every point, ignores the camera and the rects' rotation
            // and scale, and puts a root rect's lower left at screen (0, 0); Unity maps through
            // the world transform and the camera and returns false when the point cannot reach the
            // rect's plane.
            return true;
        }
    }
}
