using System;

namespace ProGrids
{
	/**
	 * Designates that a vertex move that results in a grid snap
	 * should not snap the vertex to the grid.
	 */
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ProGridsNoSnapAttribute : Attribute
	{
		public ProGridsNoSnapAttribute()
		{}
	}

	/**
	 * Designates that a vertex move that results in a grid snap
	 * may snap to the grid if a snap setting is enabled.
	 */
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ProGridsConditionalSnapAttribute : Attribute
	{
		public ProGridsConditionalSnapAttribute() {}
	}
}
