/*
 * Makes hanging parts (hair, cloth) sway. Each spring bone turns so that its tip, its first child,
 * trails behind as the body moves: the tip keeps its motion less the drag, and the stiffness pulls
 * it towards the bone's rest direction each frame. The bones use the stiffness taken from
 * stiffnessForce at start and on UpdateStiffnessForce, which the fighters call after mirroring the
 * body, with the sign flipped, so the pull follows the mirrored side.
 */
using UnityEngine;

namespace UnityChan
{
	public class SpringManager : MonoBehaviour
	{
		public float stiffnessForce = 0.01f;
		public float dragForce = 0.4f;
		public Transform[] springBones = new Transform[0];

		float boneStiffness;
		Quaternion[] restRotations;
		Vector3[] tipAxes;
		float[] lengths;
		Vector3[] currTips;
		Vector3[] prevTips;

		void Start()
		{
			UpdateStiffnessForce();
			int count = springBones.Length;
			restRotations = new Quaternion[count];
			tipAxes = new Vector3[count];
			lengths = new float[count];
			currTips = new Vector3[count];
			prevTips = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				Transform tip = springBones[i].GetChild(0);
				restRotations[i] = springBones[i].localRotation;
				tipAxes[i] = tip.localPosition.normalized;
				lengths[i] = Vector3.Distance(springBones[i].position, tip.position);
				currTips[i] = prevTips[i] = tip.position;
			}
		}

		public void UpdateStiffnessForce()
		{
			boneStiffness = stiffnessForce;
		}

		void LateUpdate()
		{
			for (int i = 0; i < springBones.Length; i++)
			{
				Transform bone = springBones[i];
				bone.localRotation = restRotations[i];
				Vector3 restDirection = bone.TransformDirection(tipAxes[i]);

				Vector3 nextTip = currTips[i] + (currTips[i] - prevTips[i]) * (1f - dragForce) + restDirection * boneStiffness;
				nextTip = bone.position + (nextTip - bone.position).normalized * lengths[i];
				prevTips[i] = currTips[i];
				currTips[i] = nextTip;

				bone.rotation = Quaternion.FromToRotation(restDirection, nextTip - bone.position) * bone.rotation;
			}
		}
	}
}
