// Stands in for UnityChan's SpringManager (the hair and cloth sway of the character models): no sway is
// drawn here, so it keeps only the stiffness that the fighters flip after mirroring the body.
using UnityEngine;

namespace UnityChan
{
	public class SpringManager : MonoBehaviour
	{
		public float stiffnessForce = 0.01f;

		public void UpdateStiffnessForce()
		{
		}
	}
}
