/*
 * Bends mesh vertices about a crease in the axis transform's space, and the bend fades along
 * axis-local Z. Process scales the angle by Factor and returns the incoming dependency untouched
 * when there is nothing to bend. Otherwise it schedules a Burst parallel job. The job moves each
 * vertex into axis space, wraps its height between bottom and top onto an arc, and lets parts
 * beyond a limited bound follow the arc's end tangent. It then maps the result back into mesh
 * space.
 */
using UnityEngine;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using static Unity.Mathematics.math;

namespace Deform
{
	[Deformer(Name = "Conical Bend", Description = "Bend that fades out along the crease", Type = typeof(ConicalBendDeformer))]
	public class ConicalBendDeformer : Deformer, IFactor
	{
		
		[SerializeField, HideInInspector]
		private float factor = 1.0f;
		
		[SerializeField, HideInInspector]
		private float angle;
		
		[SerializeField, HideInInspector]
		private float bottom;
		
		[SerializeField, HideInInspector]
		private float top = 1.0f;
		
		[SerializeField, HideInInspector]
		private BoundsMode topMode = BoundsMode.Limited;
		
		[SerializeField, HideInInspector]
		private BoundsMode bottomMode = BoundsMode.Limited;
		
		[SerializeField, HideInInspector]
		private float span = 0.0f;
		
		[SerializeField, HideInInspector]
		private float taper = 1.5f;
		
		[SerializeField, HideInInspector]
		private Transform axis;
		
		[HideInInspector]
		public float minValidBendAngle = 0.001f;
		
		public float Angle
		{
			get { return angle; }
			set { angle = value; }
		}
		
		public float Factor
		{
			get { return factor; }
			set { factor = value; }
		}
		
		public float Top
		{
			get { return top; }
			// Top is clamped against the current bottom, so a value below Bottom leaves the two
			// equal. Bottom clamps the same way against top, so the order of assignment matters.
			set { top = Mathf.Max(value, bottom); }
		}

		public float Bottom
		{
			get { return bottom; }
			set { bottom = Mathf.Min(value, top); }
		}

		public BoundsMode TopMode
		{
			get { return topMode; }
			set { topMode = value; }
		}

		public BoundsMode BottomMode
		{
			get { return bottomMode; }
			set { bottomMode = value; }
		}
		
		public float Span
		{
			get { return span; }
			set { span = value; }
		}
		
		public float Taper
		{
			get { return taper; }
			set { taper = Mathf.Max(0.05f, value); }
		}
		
		public Transform Axis
		{
			get
			{
				// When no axis is assigned, the deformer's own transform is stored and used.
				if (axis == null)
				{
					axis = transform;
				}
				
				return axis;
			}
			
			set { axis = value; }
		}
		
		public override DataFlags DataFlags
		{
			get { return DataFlags.Vertices; }
		}
		
		public override JobHandle Process (MeshData data, JobHandle dependency = default)
		{
			MeshTarget target = data.Target;
			float jobAngle = Angle * Factor;

			// A tiny angle or equal bounds would make the radius (top − bottom) / angle blow up or
			// collapse. Returning the dependency leaves every vertex untouched.
			if (Mathf.Abs(jobAngle) < minValidBendAngle || Mathf.Approximately(Top, Bottom))
			{
				return dependency;
			}
			
			Matrix4x4 meshToAxis = DeformerUtils.GetMeshToAxisSpace(Axis, target.GetTransform());
			
			ConicalBendJob job = new ConicalBendJob()
			{
				angle      = jobAngle,
				top        = Top,
				bottom     = Bottom,
				limitTop   = TopMode == BoundsMode.Limited,
				limitBottom= BottomMode == BoundsMode.Limited,
				span       = Span,
				taper      = max(0.05f, Taper),
				meshToAxis = meshToAxis,
				axisToMesh = meshToAxis.inverse,
				vertices   = data.DynamicNative.VertexBuffer,
			};
			
			// Work is split into batches of 64 vertices, and the job runs only after dependency
			// completes.
			return job.Schedule(data.Length, 64, dependency);
		}
		
		[BurstCompile(CompileSynchronously = true)]
		public struct ConicalBendJob : IJobParallelFor
		{
			public float angle;
			public float top;
			public float bottom;
			public bool limitTop;
			public bool limitBottom;
			public float span;
			public float taper;
			public float4x4 meshToAxis;
			public float4x4 axisToMesh;
			
			public NativeArray<float3> vertices;

			public void Execute(int index)
			{
				float4 vertex		= mul(meshToAxis, float4(vertices[index], 1.0f));
				float4 deformedPoint = vertex;
				float radianAngle	= radians(angle);
				// The arc length top − bottom is divided by the angle. For example, top 1, bottom
				// 0 and 90° give a radius of 2/π ≈ 0.64.
				float radius		= (top - bottom) / radianAngle;
				
				//bend strength, fading out with the distance from the crease line
				float bendLerp = 1.0f;

				// With span 0 every vertex gets the full bend. Otherwise, span 2 and taper 1.5 at
				// |z| = 1 give 0.5^1.5 ≈ 0.35.
				if (span > 1e-06f)
				{
					//distance from crease line (local Z axis)
					//1 = at the crease line
					//0 = at span distance away from the crease line
					bendLerp = pow(saturate(1.0f - abs(vertex.z) / span), taper);
				}

				// A weaker bend raises the height where bending starts. bendLerp 1 keeps bottom
				// and 0 moves it to top, which leaves the vertex unmoved when both bounds are
				// limited.
				float deformBottom = bottom + (top - bottom) * (1f - bendLerp);

				float height = vertex.y;
		
				if (limitTop)
				{
					height = min(top, height);
				}
		
				if (limitBottom)
				{
					height = max(deformBottom, height);
				}
		
				float lerp = (height - deformBottom) / radius;
				float cosTheta = cos(PI - lerp);
				float sinTheta = sin(PI - lerp);
		
				deformedPoint.xy = float2(
					radius * cosTheta + radius - vertex.x * cosTheta,
					radius * sinTheta - vertex.x * sinTheta
				);
		
				// Beyond a limited bound, the point carries on straight along the tangent at the
				// arc's end.
				if (limitTop && vertex.y > top)
				{
					deformedPoint.y += -cosTheta * (vertex.y - top);
					deformedPoint.x += +sinTheta * (vertex.y - top);
				}
				else if (limitBottom && vertex.y < deformBottom)
				{
					deformedPoint.y += -cosTheta * (vertex.y - deformBottom);
					deformedPoint.x += +sinTheta * (vertex.y - deformBottom);
				}

				// The arc was built relative to deformBottom, so its height is added back here.
				deformedPoint.y += deformBottom;
				
				vertices[index] = mul(axisToMesh, deformedPoint).xyz;
			}
		}
	}
}
