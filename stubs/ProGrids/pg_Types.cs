// Stands in for the ProGrids editor tool's types: the axes and length units that its pg_Enum helpers
// (in src/ProGrids) take.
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
