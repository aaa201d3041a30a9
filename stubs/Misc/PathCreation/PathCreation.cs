// Stand-in for Path Creator (PathCreation): cubic Bezier paths with automatic control points, sampled into a vertex path with arc lengths.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum PathSpace { xyz, xy, xz }
    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class PathCreator : MonoBehaviour
    {
        BezierPath bezier;
        VertexPath vertexPath;
        public event Action pathUpdated;

        public BezierPath bezierPath
        {
            get => bezier ??= new BezierPath(new[] { Vector3.left, Vector3.right }, false, PathSpace.xyz);
            set { bezier = value; vertexPath = null; pathUpdated?.Invoke(); }
        }

        public VertexPath path => vertexPath ??= new VertexPath(bezierPath, transform);

        public void TriggerPathUpdate() { vertexPath = null; pathUpdated?.Invoke(); }
    }

    /// <summary>Points are anchor, control, control, anchor, ...; the controls are placed automatically from the neighbouring anchors.</summary>
    public class BezierPath
    {
        public const float AutoControlLength = 0.3f;
        readonly List<Vector3> points = new List<Vector3>();
        public bool IsClosed { get; }
        public PathSpace Space { get; }

        public BezierPath(IEnumerable<Transform> transforms, bool isClosed = false, PathSpace space = PathSpace.xy)
            : this(Positions(transforms), isClosed, space) { }

        public BezierPath(IEnumerable<Vector3> anchors, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            IsClosed = isClosed; Space = space;
            var a = new List<Vector3>();
            foreach (var p in anchors) a.Add(Flatten(p, space));
            if (a.Count == 0) a.Add(Vector3.zero);
            if (a.Count == 1) a.Add(a[0] + Vector3.right);
            int n = a.Count, segs = isClosed ? n : n - 1;
            var before = new Vector3[n]; var after = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                bool hasPrev = i > 0 || isClosed, hasNext = i < n - 1 || isClosed;
                Vector3 prev = a[(i - 1 + n) % n], next = a[(i + 1) % n];
                Vector3 dir = hasPrev && hasNext ? ((a[i] - prev).normalized + (next - a[i]).normalized).normalized
                            : hasNext ? (next - a[i]).normalized : (a[i] - prev).normalized;
                before[i] = a[i] - dir * (hasPrev ? Vector3.Distance(a[i], prev) * AutoControlLength : 0);
                after[i] = a[i] + dir * (hasNext ? Vector3.Distance(a[i], next) * AutoControlLength : 0);
            }
            for (int s = 0; s < segs; s++)
            {
                if (s == 0) points.Add(a[0]);
                points.Add(after[s]); points.Add(before[(s + 1) % n]);
                if (!(isClosed && s == segs - 1)) points.Add(a[(s + 1) % n]);
            }
        }

        public int NumPoints => points.Count;
        public int NumAnchorPoints => IsClosed ? points.Count / 3 : (points.Count + 2) / 3;
        public int NumSegments => IsClosed ? points.Count / 3 : (points.Count - 1) / 3;
        public Vector3 GetPoint(int i) => points[i];
        public void SetPoint(int i, Vector3 p) => points[i] = Flatten(p, Space);
        public Vector3[] GetPointsInSegment(int s) => new[] { points[s * 3], points[s * 3 + 1], points[s * 3 + 2], points[(s * 3 + 3) % points.Count] };

        static IEnumerable<Vector3> Positions(IEnumerable<Transform> ts) { foreach (var t in ts) yield return t.position; }
        static Vector3 Flatten(Vector3 p, PathSpace s) => s == PathSpace.xy ? new Vector3(p.x, p.y, 0) : s == PathSpace.xz ? new Vector3(p.x, 0, p.z) : p;
    }

    /// <summary>The Bezier path sampled into vertices; distances run along the path in its local space, points come out in world space.</summary>
    public class VertexPath
    {
        public readonly PathSpace space;
        public readonly bool isClosedLoop;
        public readonly Vector3[] localPoints, localTangents;
        public readonly float[] times, cumulativeLengthAtEachVertex;
        public readonly float length;
        readonly Transform transform;

        /// <summary>
        /// maxAngleError is ignored, and every segment is cut into a fixed 64 steps, with
        /// minVertexDst only dropping points that sit too close together. Path Creator instead
        /// places vertices adaptively so that the bend between neighbours stays within
        /// maxAngleError, so vertex counts and spacing differ from the real path.
        /// </summary>
        public VertexPath(BezierPath bezierPath, Transform transform, float maxAngleError = 0.3f, float minVertexDst = 0)
        {
            this.transform = transform; space = bezierPath.Space; isClosedLoop = bezierPath.IsClosed;
            int segs = bezierPath.NumSegments, steps = 64;
            var pts = new List<Vector3>(); var tans = new List<Vector3>();
            for (int s = 0; s < segs; s++)
            {
                var c = bezierPath.GetPointsInSegment(s);
                for (int k = s == 0 ? 0 : 1; k <= steps; k++)
                {
                    float t = k / (float)steps, u = 1 - t;
                    var p = c[0] * (u * u * u) + c[1] * (3 * u * u * t) + c[2] * (3 * u * t * t) + c[3] * (t * t * t);
                    if (minVertexDst > 0 && pts.Count > 0 && k < steps && Vector3.Distance(p, pts[pts.Count - 1]) < minVertexDst) continue;
                    var d = (c[1] - c[0]) * (3 * u * u) + (c[2] - c[1]) * (6 * u * t) + (c[3] - c[2]) * (3 * t * t);
                    if (d.sqrMagnitude < 1e-12f) d = c[3] - c[0];
                    pts.Add(p); tans.Add(d.normalized);
                }
            }
            localPoints = pts.ToArray(); localTangents = tans.ToArray();
            cumulativeLengthAtEachVertex = new float[pts.Count];
            for (int i = 1; i < pts.Count; i++) cumulativeLengthAtEachVertex[i] = cumulativeLengthAtEachVertex[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            length = cumulativeLengthAtEachVertex[pts.Count - 1];
            times = new float[pts.Count];
            for (int i = 0; i < pts.Count; i++) times[i] = length > 0 ? cumulativeLengthAtEachVertex[i] / length : 0;
        }

        public int NumPoints => localPoints.Length;
        public Vector3 GetPoint(int i) => ToWorld(localPoints[i]);

        public Vector3 GetPointAtDistance(float dst, EndOfPathInstruction end = EndOfPathInstruction.Loop) => GetPointAtTime(length > 0 ? dst / length : 0, end);
        public Vector3 GetDirectionAtDistance(float dst, EndOfPathInstruction end = EndOfPathInstruction.Loop) => GetDirection(length > 0 ? dst / length : 0, end);
        /// <summary>
        /// Path Creator builds this rotation from per-vertex normals stored on the vertex path.
        /// This stub has no normals and picks the up vector from the path space instead:
        /// perpendicular to the direction in xy, world up in xz, and the transform's up in xyz.
        /// </summary>
        public Quaternion GetRotationAtDistance(float dst, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            var dir = GetDirectionAtDistance(dst, end);
            var up = space == PathSpace.xy ? Vector3.Cross(dir, Vector3.forward) : space == PathSpace.xz ? Vector3.up : WorldDir(Vector3.up);
            return Quaternion.LookRotation(dir, up);
        }

        public Vector3 GetPointAtTime(float t, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            Locate(t, end, out int i, out float f);
            return ToWorld(Vector3.Lerp(localPoints[i], localPoints[Math.Min(i + 1, localPoints.Length - 1)], f));
        }

        public Vector3 GetDirection(float t, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            Locate(t, end, out int i, out float f);
            return WorldDir(Vector3.Lerp(localTangents[i], localTangents[Math.Min(i + 1, localTangents.Length - 1)], f)).normalized;
        }

        void Locate(float t, EndOfPathInstruction end, out int i, out float f)
        {
            if (end == EndOfPathInstruction.Loop) { t %= 1; if (t < 0) t += 1; }
            else if (end == EndOfPathInstruction.Reverse) { t %= 2; if (t < 0) t += 2; if (t > 1) t = 2 - t; }
            else t = Mathf.Clamp01(t);
            int lo = 0, hi = times.Length - 1;
            while (hi - lo > 1) { int mid = (lo + hi) / 2; if (times[mid] <= t) lo = mid; else hi = mid; }
            i = lo;
            float span = times[hi] - times[lo];
            f = hi == lo || span <= 0 ? 0 : (t - times[lo]) / span;
        }

        Vector3 ToWorld(Vector3 p) => transform != null ? transform.TransformPoint(p) : p;
        Vector3 WorldDir(Vector3 d) => transform != null ? transform.TransformDirection(d) : d;
    }
}
