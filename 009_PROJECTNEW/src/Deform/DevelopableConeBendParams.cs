/*
 * Carries one developable cone bend as public double fields and Unity.Mathematics double3 vectors;
 * it has no methods, so whatever fills it and whatever reads it must agree on each field's
 * meaning.
 */
using Unity.Mathematics;

namespace Deform
{
	/// <summary>
	/// Holds the math representation of a DevelopableConeBend deformer
	/// </summary>
	public struct DevelopableConeBendParams
	{
		public bool cylinder;
		public double liftSign;
		public double bottom;
		public double angle;
		public double creaseY;
		public double creaseZ;
		public double flapY;
		public double flapZ;
		public double arcExtent;
		public double radius;
		public double3 apex;
		public double3 w;
		public double3 v;
		public double phiTop;
		public double sinAlpha;
		public double cosAlpha;
		public double psiTop;
		public double3 axisDir;
		public double3 e1;
		public double3 e2;
	}
}
