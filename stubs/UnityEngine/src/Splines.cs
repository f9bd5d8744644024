// Stand-in for Unity's Splines package: a container of splines made of knots.
using System;
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    [Serializable]
    public struct BezierKnot
    {
        public float3 Position;
    }

    [Serializable]
    public class Spline
    {
        [SerializeField] private List<BezierKnot> m_Knots = new List<BezierKnot>();

        public IEnumerable<BezierKnot> Knots
        {
            get => m_Knots;
            set => m_Knots = new List<BezierKnot>(value ?? Array.Empty<BezierKnot>());
        }

        internal void Reverse() => m_Knots.Reverse();
    }

    public class SplineContainer : MonoBehaviour
    {
        [SerializeField] private List<Spline> m_Splines = new List<Spline> { new Spline() };

        public IReadOnlyList<Spline> Splines
        {
            get => m_Splines;
            set => m_Splines = new List<Spline>(value ?? Array.Empty<Spline>());
        }

        /// <summary>Reverses the order of the knots of one spline.</summary>
        public void ReverseFlow(int splineIndex) => m_Splines[splineIndex].Reverse();
    }
}
