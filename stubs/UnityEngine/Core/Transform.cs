// Stand-in for the Unity engine's Transform and RectTransform: local/world position, rotation, scale, hierarchy.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => par is null ? lp : par.TransformPoint(lp);
            set => lp = par is null ? value : par.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        /// <summary>
        /// Parent scales multiply axis by axis here, ignoring any rotation between levels, whereas
        /// Unity derives lossyScale from the full world matrix, so rotated, non-uniformly scaled
        /// parents give different values.
        /// </summary>
        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 w = lp + lr * Vector3.Scale(ls, p);
            return par is null ? w : par.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
            return Divide(v, ls);
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z));

        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
        public void Rotate(Vector3 axis, float angle) => lr = lr * Quaternion.AngleAxis(angle, axis);

        public Transform parent { get => par; }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.par is null)) t = t.par;
                return t;
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, par)) return;
            bool was = go.running;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            par?.children.Remove(this);
            par = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = parent is null ? ws : Divide(ws, parent.lossyScale);
            }
            if (go.running != was) World.Propagate(go, !was);
        }

        // A direct child by name, or a path "a/b" of children; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // AddComponent<RectTransform> on an object with a plain Transform: the new one takes its place.
        internal Transform ReplaceWith(Transform t)
        {
            t.lp = lp; t.lr = lr; t.ls = ls; t.par = par;
            t.children.AddRange(children);
            foreach (Transform c in children) c.par = t;
            if (!(par is null)) par.children[par.children.IndexOf(this)] = t;
            t.go = go;
            t.msgs = msgs;
            go.components[0] = t;
            World.components[World.components.IndexOf(this)] = t;
            go.tr = t;
            destroyed = true;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
