// Stand-in for UnityEngine (Unity engine): Transform and RectTransform. Simple model: world position =
// parent world position + localPosition; scale and rotation are kept as values only.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 m_LocalPosition;
        public Vector3 m_LocalScale = Vector3.one;
        public Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        /// <summary>
        /// World rotation equals the local rotation even under a rotated parent, unlike Unity,
        /// which combines it with the parents' rotations.
        /// </summary>
        public Quaternion rotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
        public Vector3 position
        {
            get => parentT == null ? m_LocalPosition : parentT.position + m_LocalPosition;
            set => m_LocalPosition = parentT == null ? value : value - parentT.position;
        }
        /// <summary>
        /// Gives only the local scale, unlike Unity, which multiplies in the parents' scales.
        /// </summary>
        public Vector3 lossyScale => m_LocalScale;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        internal Transform Root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public Transform root => Root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.InScene && go.activeInHierarchy;
            var wp = position;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) position = wp;
            Engine.Transition(go, was);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// A root transform reports index 0 here, unlike Unity, which gives its position among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT?.children.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            // Root transforms are not reordered here, unlike Unity, which moves them among the
            // scene's root objects.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        internal void MoveTo(Transform r)
        {
            r.parentT = parentT; r.children = children;
            r.m_LocalPosition = m_LocalPosition; r.m_LocalScale = m_LocalScale; r.m_LocalRotation = m_LocalRotation;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (var c in children) c.parentT = r;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left, Right, Top, Bottom }
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }
        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }

        Vector2 ParentSize => parentT is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
        public Rect rect
        {
            get
            {
                if (!(parentT is RectTransform) && go?.GetComponent<Canvas>() != null)
                    return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
                var ps = ParentSize;
                float w = sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), h = sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
        internal Rect WorldRect { get { var r = rect; var p = position; return new Rect(r.x + p.x, r.y + p.y, r.width, r.height); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            if (axis == Axis.Horizontal) sizeDelta.x = size - ps.x * (anchorMax.x - anchorMin.x);
            else sizeDelta.y = size - ps.y * (anchorMax.y - anchorMin.y);
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            var pr = parentT is RectTransform p ? p.rect : new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
            var lp = m_LocalPosition;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                anchorMin.x = anchorMax.x = edge == Edge.Left ? 0 : 1;
                sizeDelta.x = size;
                lp.x = edge == Edge.Left ? pr.xMin + inset + size * pivot.x : pr.xMax - inset - size * (1 - pivot.x);
            }
            else
            {
                anchorMin.y = anchorMax.y = edge == Edge.Bottom ? 0 : 1;
                sizeDelta.y = size;
                lp.y = edge == Edge.Bottom ? pr.yMin + inset + size * pivot.y : pr.yMax - inset - size * (1 - pivot.y);
            }
            m_LocalPosition = lp;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = WorldRect;
            corners[0] = new Vector3(r.xMin, r.yMin);
            corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax);
            corners[3] = new Vector3(r.xMax, r.yMin);
        }
    }

    public static class RectTransformUtility
    {
        static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            var p = rect.position;
            // The camera and the rectangle's rotation and scale are ignored, and the result is
            // always true, unlike Unity, which returns false when the screen ray misses the
            // rectangle's plane.
            localPoint = screenPoint - Centre - new Vector2(p.x, p.y);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y) + Centre;

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => rect.WorldRect.Contains(screenPoint - Centre);
    }
}
