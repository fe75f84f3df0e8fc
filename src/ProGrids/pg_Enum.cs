/*
 * Helpers that mask vectors by axis and convert snap units to lengths. Negative axes mask the same
 * component as positive ones, and any unlisted value returns the input or 1.
 */
using UnityEngine;

namespace ProGrids
{
	/**
	 * Class for misc enum helper functions specific to ProGrids.
	 */
	public static class pg_Enum
	{
		/**
		 * Get a value with the given axis zeroed out.
		 */
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			// Example: InverseAxisMask((1,2,3), Axis.NegY) gives (1,0,3), while AxisMask with the
			// same arguments gives (0,2,0).
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(0f, 1f, 1f));
					
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(1f, 0f, 1f));
					
				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(1f, 1f, 0f));
					
				default:
					return v;
			}
		}

		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(1f, 0f, 0f));
					
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(0f, 1f, 0f));

				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(0f, 0f, 1f));

				default:
					return v;
			}
		}	

		/**
		 * Get the length representation for a SnapUnit enum;
		 */
		public static float SnapUnitValue(SnapUnit su)
		{
			// Returned lengths are relative to Meter, which returns 1; unlisted units also return
			// 1.
			switch(su)
			{
				case SnapUnit.Meter:
					return 1f;

				case SnapUnit.Centimeter:
					return 1f/100f;

				case SnapUnit.Millimeter:
					return 1f/1000f;

				case SnapUnit.Inch:
					return 0.025399987f;

				case SnapUnit.Foot:
					return 0.3048f;

				case SnapUnit.Yard:
					return 0.9144f;

				case SnapUnit.Parsec:
					return 5f;

				default:
					return 1f;
			}
		}
	}
}
