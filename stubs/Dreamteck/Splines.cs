// Stand-in for Dreamteck Splines (Dreamteck.Splines): a spline kept as its control points,
// straight between them. The tube's mesh is for the renderer, so TubeGenerator is plain; the
// projector puts its apply target on the spline at its project target's z.
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;
        public Vector3 normal;
        public Color color;
        public float size;
    }

    public class SplineResult
    {
        public Vector3 position;
    }

    public class SplineComputer : MonoBehaviour
    {
        public enum Space
        {
            World,
            Local
        }

        [SerializeField] private SplinePoint[] _points = new SplinePoint[0];

        public Space space = Space.World;

        public int iterations => (_points.Length - 1) * 10 + 1;

        public SplinePoint[] GetPoints() => (SplinePoint[])_points.Clone();

        public void SetPoints(SplinePoint[] points) => _points = (SplinePoint[])points.Clone();

        public void Rebuild()
        {
        }

        /// <summary>
        /// Fills the results with points spread evenly between the two percents.
        /// </summary>
        public void Evaluate(ref SplineResult[] results, double from, double to)
        {
            for (int i = 0; i < results.Length; i++)
            {
                double percent = results.Length > 1 ? from + (to - from) * i / (results.Length - 1) : from;
                double at = percent * (_points.Length - 1);
                int k = System.Math.Min((int)at, _points.Length - 2);
                results[i] = new SplineResult { position = Point(k) + (Point(k + 1) - Point(k)) * (float)(at - k) };
            }
        }

        /// <summary>
        /// The point of the spline at a world z; before the first or after the last point, that
        /// point.
        /// </summary>
        internal Vector3 PositionAtZ(float z)
        {
            for (int i = 1; i < _points.Length; i++)
            {
                Vector3 a = Point(i - 1), b = Point(i);
                if (z <= b.z) return z <= a.z ? a : a + (b - a) * ((z - a.z) / (b.z - a.z));
            }
            return Point(_points.Length - 1);
        }

        private Vector3 Point(int i) => space == Space.Local ? transform.position + _points[i].position : _points[i].position;
    }

    public class TubeGenerator : MonoBehaviour
    {
        public void Rebuild(bool sampleComputer)
        {
        }
    }

    /// <summary>
    /// Each frame puts the apply target on the spline at the project target's z.
    /// </summary>
    public class SplineProjector : MonoBehaviour
    {
        public SplineComputer computer;
        public Transform projectTarget;
        public Transform applyTarget;

        private void LateUpdate()
        {
            var z = projectTarget.position.z;
            var p = computer.PositionAtZ(z);
            applyTarget.position = new Vector3(p.x, p.y, z);
        }
    }
}
