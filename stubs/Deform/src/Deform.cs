// Stand-in for the Deform package's base types: the deformer base class and attribute, the mesh data
// a deformer works on, and the bend deformer. No mesh pipeline runs here: nothing calls Process.
using System;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Deform
{
    [Flags]
    public enum DataFlags
    {
        None = 0,
        Vertices = 1,
    }

    public enum BoundsMode
    {
        Unlimited,
        Limited,
    }

    public interface IFactor
    {
        float Factor { get; set; }
    }

    /// <summary>Names a deformer for the editor's menus.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DeformerAttribute : Attribute
    {
        public string Name;
        public string Description;
        public Type Type;
    }

    public abstract class Deformer : MonoBehaviour
    {
        /// <summary>Which mesh data the deformer changes.</summary>
        public abstract DataFlags DataFlags { get; }

        /// <summary>Schedules the deformation of the data's vertices after the dependency.</summary>
        public abstract JobHandle Process(MeshData data, JobHandle dependency = default(JobHandle));
    }

    public class NativeMeshData
    {
        public NativeArray<float3> VertexBuffer;
    }

    public class MeshTarget
    {
        private readonly Transform transform;

        public MeshTarget(Transform transform)
        {
            this.transform = transform;
        }

        public Transform GetTransform() => transform;
    }

    /// <summary>The vertices being deformed and the object that owns the mesh.</summary>
    public class MeshData
    {
        public NativeMeshData DynamicNative;

        public MeshData(MeshTarget target, NativeArray<float3> vertices)
        {
            Target = target;
            DynamicNative = new NativeMeshData { VertexBuffer = vertices };
        }

        public MeshTarget Target { get; }

        public int Length => DynamicNative.VertexBuffer.Length;
    }

    public static class DeformerUtils
    {
        /// <summary>The matrix taking points from the mesh's local space into the axis' local space.</summary>
        public static Matrix4x4 GetMeshToAxisSpace(Transform axis, Transform mesh)
        {
            Vector3 origin = axis.InverseTransformPoint(mesh.TransformPoint(Vector3.zero));
            Vector3 x = axis.InverseTransformPoint(mesh.TransformPoint(new Vector3(1, 0, 0))) - origin;
            Vector3 y = axis.InverseTransformPoint(mesh.TransformPoint(new Vector3(0, 1, 0))) - origin;
            Vector3 z = axis.InverseTransformPoint(mesh.TransformPoint(new Vector3(0, 0, 1))) - origin;
            return new Matrix4x4
            {
                m00 = x.x, m10 = x.y, m20 = x.z,
                m01 = y.x, m11 = y.y, m21 = y.z,
                m02 = z.x, m12 = z.y, m22 = z.z,
                m03 = origin.x, m13 = origin.y, m23 = origin.z,
                m33 = 1f,
            };
        }
    }

    /// <summary>Bends a mesh between Bottom and Top by Angle; here it keeps its settings only.</summary>
    public class BendDeformer : Deformer, IFactor
    {
        [SerializeField] private float angle;
        [SerializeField] private float factor = 1f;
        [SerializeField] private float bottom;
        [SerializeField] private float top = 1f;

        public float Angle
        {
            get => angle;
            set => angle = value;
        }

        public float Factor
        {
            get => factor;
            set => factor = value;
        }

        public float Bottom
        {
            get => bottom;
            set => bottom = value;
        }

        public float Top
        {
            get => top;
            set => top = value;
        }

        public override DataFlags DataFlags => DataFlags.Vertices;

        public override JobHandle Process(MeshData data, JobHandle dependency = default(JobHandle)) => dependency;
    }
}
