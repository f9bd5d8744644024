using System;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;

namespace Deform
{
	/// <summary>
	/// A bend that tapers its curvature toward an apex on the crease line and opens out into a
	/// cylindrical bend past the splice point.
	/// </summary>
	[Deformer(Name = "Developable Cone Bend", Description = "Stretch-free conical bend that opens out into a cylindrical bend", Type = typeof(DevelopableConeBendDeformer))]
	public class DevelopableConeBendDeformer : Deformer, IFactor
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
		private float apexCurvature;

		[SerializeField, HideInInspector]
		private float creaseTilt;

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
			set { top = value; }
		}

		public float Bottom
		{
			get { return bottom; }
			set { bottom = value; }
		}

		[Tooltip("Signed inverse distance from the crease's foot on the peel axis to the cone's apex, in mesh units. 0 = the apex is at infinity and this is exactly a cylindrical bend about the crease line, matching BendDeformer. The sign says which side of the peel axis (axis-local +Z or -Z) the apex sits on; the curl is tightest at that end of the crease and its radius grows linearly with distance from the apex.")]
		public float ApexCurvature
		{
			get { return apexCurvature; }
			set { apexCurvature = value; }
		}

		[Tooltip("Rotation of the crease line in the card plane about its foot on the peel axis, in degrees. Positive turns the crease's +Z end toward +Y (into the flap). 0 = the crease runs straight along axis-local Z, as BendDeformer's does.")]
		public float CreaseTilt
		{
			get { return creaseTilt; }
			set { creaseTilt = value; }
		}

		public Transform Axis
		{
			get
			{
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

		public override JobHandle Process(MeshData data, JobHandle dependency = default)
		{
			MeshTarget target = data.Target;
			float jobAngle = Angle * Factor;

			// The setters here do not clamp, so an inverted range is rejected too.
			if (Mathf.Abs(jobAngle) < minValidBendAngle || (Top - Bottom) < 1e-07f)
			{
				return dependency;
			}

			Matrix4x4 meshToAxis = DeformerUtils.GetMeshToAxisSpace(Axis, target.GetTransform());

			DevelopableConeBendJob job = new DevelopableConeBendJob()
			{
				parameters = DevelopableConeBendMath.Prepare(Bottom, Top, jobAngle, ApexCurvature, CreaseTilt),
				meshToAxis = meshToAxis,
				axisToMesh = meshToAxis.inverse,
				vertices   = data.DynamicNative.VertexBuffer,
			};

			return job.Schedule(data.Length, 64, dependency);
		}

		[BurstCompile(CompileSynchronously = true)]
		public struct DevelopableConeBendJob : IJobParallelFor
		{
			public DevelopableConeBendParams parameters;
			public float4x4 meshToAxis;
			public float4x4 axisToMesh;

			public NativeArray<float3> vertices;

			public void Execute(int index)
			{
				float4 vertex = mul(meshToAxis, float4(vertices[index], 1.0f));
				float3 deformed = DevelopableConeBendMath.Map(parameters, vertex.xyz);

				vertices[index] = mul(axisToMesh, float4(deformed, 1.0f)).xyz;
			}
		}
	}

	/// <summary>
	/// Deformation of <see cref="DevelopableConeBendDeformer"/> as a plain function of a single point,
	/// so it can be evaluated outside a job. Every vector is in the deformer's axis space.
	/// </summary>
	public static class DevelopableConeBendMath
	{
		/// <summary>
		/// Curvature below which the apex is treated as being at infinity and the bend is a cylinder.
		/// </summary>
		public const double CylinderCurvature = 1e-07;

		private const int SolveIterations = 64;

		/// <summary>
		/// Works in double precision. The result is shared by every vertex of one job.
		/// </summary>
		public static DevelopableConeBendParams Prepare(float bottom, float top, float angleDegrees, float apexCurvature, float creaseTiltDegrees)
		{
			DevelopableConeBendParams p = new DevelopableConeBendParams();

			double angle = math.radians((double)angleDegrees);
			// A negative bend angle mirrors x.
			p.liftSign = angle >= 0.0 ? 1.0 : -1.0;
			p.bottom = bottom;
			p.angle = angle;

			double tilt = math.radians((double)creaseTiltDegrees);
			double sinTilt = math.sin(tilt);
			double cosTilt = math.cos(tilt);
			// The crease runs along (creaseY, creaseZ) and the flap at right angles to it. At tilt
			// 0 the crease is along Z and the flap along Y.
			p.creaseY = sinTilt;
			p.creaseZ = cosTilt;

			p.flapY = cosTilt;
			p.flapZ = -sinTilt;

			// Flap height measured across the tilted crease. For example, a range of 2 at 60° tilt
			// gives 1.
			p.arcExtent = ((double)top - (double)bottom) * cosTilt;
			p.radius = p.arcExtent / angle;

			double kappa = math.abs(apexCurvature);
			p.cylinder = kappa < CylinderCurvature;

			if (p.cylinder)
			{
				return p;
			}

			// The sign of apexCurvature chooses the end of the crease the apex sits on.
			double end = apexCurvature >= 0.0f ? 1.0 : -1.0;
			// w points from the apex toward the crease foot. At tilt 0 with curvature 0.5, the
			// apex sits at z = +2.
			double r = 1.0 / kappa;

			p.w = double3(0.0, -end * sinTilt, -end * cosTilt);
			p.v = double3(0.0, cosTilt, -sinTilt);
			p.apex = double3(0.0, bottom, 0.0) - p.w * r;

			double3 toTop = double3(0.0, top, 0.0) - p.apex;
			// This is the flat angle at the apex between the crease and the top of the range.
			p.phiTop = math.atan2(math.dot(toTop, p.v), math.dot(toTop, p.w));

			p.psiTop = SolveAzimuth(p.phiTop, math.abs(angle));
			// Unrolling a cone gives flat angle = azimuth · sin(half-angle). Keeping psiTop >=
			// phiTop keeps this ratio at 1 or below.
			p.sinAlpha = math.clamp(p.phiTop / p.psiTop, 0.0, 1.0);
			p.cosAlpha = math.sqrt(math.max(0.0, 1.0 - p.sinAlpha * p.sinAlpha));

			double3 xAxis = double3(1.0, 0.0, 0.0);
			p.axisDir = p.cosAlpha * p.w + p.sinAlpha * xAxis;

			// e1, e2 and axisDir are orthonormal, because w, v and the x axis are.
			p.e1 = p.sinAlpha * p.w - p.cosAlpha * xAxis;
			p.e2 = p.v;

			return p;
		}

		/// <summary>
		/// Azimuth of the level set at the loose end, where the profile stops being the cone and
		/// becomes the cylinder. Found by bisection.
		/// </summary>
		private static double SolveAzimuth(double phiTop, double dihedral)
		{
			// Finds psi in [phiTop, π] where Fold reaches 1 − cos(bend angle). Fold is 0 at psi =
			// phiTop. If the target is beyond Fold at π, π is returned. A bend above π is taken as
			// π, since 1 − cos would turn it back toward 2π minus the angle. Sixty-four halvings
			// exhaust double precision.
			double target = 1.0 - cos(min(dihedral, PI_DBL));

			if (phiTop <= 0.0)
			{
				// The floor keeps phiTop / psiTop finite.
				return max(dihedral, 1e-12);
			}

			if (target >= Fold(phiTop, PI_DBL))
			{
				return PI_DBL;
			}

			double lo = phiTop;
			double hi = PI_DBL;

			for (int i = 0; i < SolveIterations; i++)
			{
				double mid = 0.5 * (lo + hi);

				if (Fold(phiTop, mid) < target)
				{
					lo = mid;
				}
				else
				{
					hi = mid;
				}
			}

			return max(0.5 * (lo + hi), phiTop);
		}

		private static double Fold(double phiTop, double psi)
		{
			double c = phiTop / psi;
			// For example, phiTop 0.5 and psi 1 give 0.75 · (1 − cos 1) ≈ 0.345.
			return (1.0 - c * c) * (1.0 - cos(psi));
		}

		public static float3 Map(in DevelopableConeBendParams p, float3 point)
		{
			if (p.cylinder)
			{
				return MapCylinder(p, point);
			}

			return MapCone(p, point);
		}

		private static float3 MapCylinder(in DevelopableConeBendParams p, float3 point)
		{
			float creaseY = (float)p.creaseY;
			float creaseZ = (float)p.creaseZ;
			float flapY   = (float)p.flapY;
			float flapZ   = (float)p.flapZ;

			// Along and across the upright flap, rather than axis-space y/z.
			float offset  = point.y - (float)p.bottom;
			// lateral runs along the crease and height across it. At tilt 0 these are z and y −
			// bottom.
			float lateral = offset * creaseY + point.z * creaseZ;
			float height  = offset * flapY   + point.z * flapZ;

			float arcExtent = (float)p.arcExtent;
			float radius    = (float)p.radius;
			float angle     = (float)p.angle;

			// Theta is clamped to [0, angle], so half the arc extent bends by half the angle.
			float theta  = min(arcExtent, max(0.0f, height)) / arcExtent * angle;
			float cosTheta = cos(PI - theta);
			float sinTheta = sin(PI - theta);

			float outX = radius * cosTheta + radius - point.x * cosTheta;
			float outU = radius * sinTheta         - point.x * sinTheta;

			// Beyond either end the flap continues straight along the end tangent.
			if (height > arcExtent)
			{
				outU += -cosTheta * (height - arcExtent);
				outX +=  sinTheta * (height - arcExtent);
			}
			else if (height < 0.0f)
			{
				outU += -cosTheta * height;
				outX +=  sinTheta * height;
			}

			// Rotates (U, lateral) back into axis y and z and restores bottom.
			return float3(outX,
				(float)p.bottom + outU * flapY + lateral * creaseY,
				outU * flapZ + lateral * creaseZ);
		}

		private static float3 MapCone(in DevelopableConeBendParams p, float3 point)
		{
			// x is mirrored so the cone math only sees a positive angle. The output is mirrored
			// back on return.
			double3 s = double3(point.x * p.liftSign, point.y, point.z);
			double3 toPoint = double3(0.0, s.y, s.z) - p.apex;

			double a = dot(toPoint, p.w);
			double b = dot(toPoint, p.v);
			double phi = atan2(b, a);

			// On or behind the crease: the point is unchanged.
			if (phi <= 0.0)
			{
				return point;
			}

			// Points with x = 0 keep distance rho from the apex, since ny is a unit vector. This
			// is what keeps the bend stretch-free.
			double rho = sqrt(a * a + b * b);
			double3 unit = toPoint / rho;

			double3 ny;
			double3 nx;

			if (phi < p.phiTop)
			{
				// Inside the splice the point lies on the cone, and its azimuth follows from the
				// unrolling relation.
				double psi = phi / p.sinAlpha;
				double3 rim = cos(psi) * p.e1 + sin(psi) * p.e2;

				ny =  p.sinAlpha * rim + p.cosAlpha * p.axisDir;
				nx =  p.sinAlpha * p.axisDir - p.cosAlpha * rim;
			}
			else
			{
				// Past the splice the normal nx is frozen and ny turns by the remaining flat
				// angle, so the surface continues as a cylinder.
				double3 rim = cos(p.psiTop) * p.e1 + sin(p.psiTop) * p.e2;
				double3 rimOut = p.sinAlpha * rim + p.cosAlpha * p.axisDir;
				double3 rot = -sin(p.psiTop) * p.e1 + cos(p.psiTop) * p.e2;

				double turn = phi - p.phiTop;
				ny = cos(turn) * rimOut + sin(turn) * rot;
				nx = p.sinAlpha * p.axisDir - p.cosAlpha * rim;
			}

			double3 innerAxis = double3(1.0, 0.0, 0.0);
			// Moves the in-plane offset onto ny and the thickness offset x onto the new normal nx.
			double3 result = s + rho * (ny - unit) + s.x * (nx - innerAxis);

			return float3((float)(result.x * p.liftSign), (float)result.y, (float)result.z);
		}
	}
}
