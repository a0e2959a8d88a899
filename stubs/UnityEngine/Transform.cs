// Stand-in of the Unity engine (not Unity's code): Transform (hierarchy, local/world TRS) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Vector3 eulerHint;
        Quaternion eulerHintFor;
        bool hasEulerHint;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentT != null)
            {
                if (p == null) gameObject.keep = root.gameObject.keep;
                parentT.children.Remove(this);
            }
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) gameObject.Activate();
            else if (was && !now) gameObject.Deactivate();
        }

        public void SetAsFirstSibling() { if (parentT != null && parentT.children.Remove(this)) parentT.children.Insert(0, this); }
        /// <summary>
        /// Matches only an exact name among direct children, unlike Unity's Find, which also takes
        /// a slash-separated path to reach deeper descendants.
        /// </summary>
        public Transform FindChild(string name) { return children.Find(c => c.name == name); }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Quaternion localRotation
        {
            get { return lr; }
            set
            {
                float m = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
                lr = m < 1e-6f ? Quaternion.identity : new Quaternion(value.x / m, value.y / m, value.z / m, value.w / m);
                hasEulerHint = false;
            }
        }
        public Vector3 localEulerAngles
        {
            get { return hasEulerHint && SameRotation(eulerHintFor, lr) ? eulerHint : lr.eulerAngles; }
            set
            {
                localRotation = Quaternion.Euler(value);
                eulerHint = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
                eulerHintFor = lr;
                hasEulerHint = true;
            }
        }
        static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
        static bool SameRotation(Quaternion a, Quaternion b) { return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w; }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT == null ? ls : Mul(parentT.lossyScale, ls); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentT) p = t.lp + t.lr * Mul(t.ls, p);
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(p.x / ls.x, p.y / ls.y, p.z / ls.z);
        }

        internal virtual void CopyLocal(Transform src)
        {
            lp = src.lp; lr = src.lr; ls = src.ls;
            eulerHint = src.eulerHint; eulerHintFor = src.eulerHintFor; hasEulerHint = src.hasEulerHint;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These five values are stored on their own and never read or change localPosition, unlike
        /// Unity, where anchoredPosition follows from localPosition together with the anchors and
        /// pivot, and setting it moves the transform.
        /// </summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; } = Vector2.zero;
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                anchorMin = r.anchorMin; anchorMax = r.anchorMax; anchoredPosition = r.anchoredPosition;
                sizeDelta = r.sizeDelta; pivot = r.pivot;
            }
        }
    }
}
