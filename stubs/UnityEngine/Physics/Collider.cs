// Stand-in for UnityEngine's 3D Collider (Unity is not available here): a plain component; 3D physics is not simulated.
namespace UnityEngine
{
	public class Collider : Component
	{
	}
}
