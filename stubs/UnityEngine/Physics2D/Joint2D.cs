// Stand-in for UnityEngine's 2D physics (Unity is not available here): bodies are not simulated beyond velocity.
// Joints and effectors keep their settings; a joint only carries its body along with the body it connects
// (Physics2D.Simulate), and nothing pushes them.
namespace UnityEngine
{
	public struct JointAngleLimits2D { public float min, max; }
	public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 connectedAnchor;
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		public bool useLimits, useMotor;
		public JointAngleLimits2D limits;
		public JointMotor2D motor;
	}

	public sealed class SpringJoint2D : AnchoredJoint2D
	{
		public float frequency = 1f;
	}

	public sealed class DistanceJoint2D : AnchoredJoint2D { }

	public class Effector2D : Behaviour { }

	public sealed class BuoyancyEffector2D : Effector2D { }
}
