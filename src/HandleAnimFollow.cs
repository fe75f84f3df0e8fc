/*
 * While both the target and the animator are active, keeps this object level with the target along
 * x. It tints the image white during the "FingerSwype" clip and restores the starting color
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandleAnimFollow : MonoBehaviour
{
	[SerializeField]
	private RectTransform toFollow;

	[SerializeField]
	private Animator anim;

	[SerializeField]
	private Image thisImage;

	private Color startColor;

	private void Start()
	{
		startColor = thisImage.color;
	}

	private void Update()
	{
		if (!(!toFollow.gameObject.activeInHierarchy || !anim.gameObject.activeInHierarchy))
		{
			base.transform.position = new Vector3(toFollow.position.x, base.transform.position.y, base.transform.position.z);
			// Reads the first clip on layer 0; a state without a clip counts as another clip.
			if (anim.GetCurrentAnimatorClipInfo(0).Length > 0 && anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "FingerSwype")
			{
				thisImage.color = Color.white;
			}
			else
			{
				thisImage.color = startColor;
			}
		}
	}
}
