/*
 * The axes and length units that pg_Enum's helpers take.
 */
namespace ProGrids
{
	public enum Axis
	{
		X,
		Y,
		Z,
		NegX,
		NegY,
		NegZ
	}

	public enum SnapUnit
	{
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
	}
}
