// Stand-in for Unity's RectTransform and Canvas: UI rectangles (anchors, pivot, size) over the plain Transform, and a canvas that shows or hides its UI.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        static readonly Vector2 Half = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get; set; } = Half;
        public Vector2 anchorMax { get; set; } = Half;
        public Vector2 pivot { get; set; } = Half;
        public Vector2 sizeDelta { get; set; }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parent is RectTransform p) size += Vector2.Scale(p.rect.size, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The point in the parent's rect the anchors give for this pivot; anchoredPosition is the pivot's offset from it.
        Vector2 AnchorReference
        {
            get
            {
                if (!(parent is RectTransform p)) return Vector2.zero;
                Rect r = p.rect;
                return r.min + Vector2.Scale(r.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
            }
        }
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y) - AnchorReference; }
            set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
    }

    public sealed partial class GameObject
    {
        // Makes t the object's transform, keeping the old one's parent, children and local values (Unity replaces Transform with RectTransform the same way).
        internal void AdoptTransform(Transform t)
        {
            Transform old = transformField;
            if (ReferenceEquals(old, t)) return;
            if (old is RectTransform)
            {
                Debug.LogWarning("Can't add component 'RectTransform' to " + name + " because such a component is already added to the game object!");
                t.destroyed = true;
                return;
            }
            if (!ReferenceEquals(old, null))
            {
                old.HandOver(t);
                components.Remove(old);
                old.destroyed = true;
            }
            transformField = t;
        }

        // For copies of UI objects: gives this object a RectTransform in place of its plain Transform.
        internal RectTransform MakeRectTransform()
        {
            if (transformField is RectTransform rt) return rt;
            return (RectTransform)AddComponentRaw(typeof(RectTransform), false);
        }
        // For Instantiate: when the source has a RectTransform, so does the copy, with the same anchors, pivot and size.
        internal void CopyTransformKind(Transform source)
        {
            if (!(source is RectTransform s)) return;
            RectTransform rt = MakeRectTransform();
            rt.anchorMin = s.anchorMin; rt.anchorMax = s.anchorMax; rt.pivot = s.pivot; rt.sizeDelta = s.sizeDelta;
        }
    }

    public partial class Transform
    {
        internal void HandOver(Transform to)
        {
            to.localPositionField = localPositionField;
            to.localRotationField = localRotationField;
            to.localScaleField = localScaleField;
            to.hasChanged = hasChanged;
            if (parentField != null)
            {
                parentField.children[parentField.children.IndexOf(this)] = to;
                to.parentField = parentField;
                parentField = null;
            }
            foreach (Transform c in children) c.parentField = to;
            to.children.AddRange(children);
            children.Clear();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        // A disabled canvas (or one above it) hides its UI: it is neither shown nor clickable.
        internal static bool Shows(Component c)
        {
            if (c == null || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) return false;
            for (Transform t = c.transform; t != null; t = t.parent)
                foreach (Canvas canvas in t.GetComponents<Canvas>())
                    if (!canvas.enabled) return false;
            return true;
        }
    }
}
