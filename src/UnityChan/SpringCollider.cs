/*
 * Shows a green wire sphere of the set radius around the object in the Unity editor, only while
 * the object is selected.
 */
using UnityEngine;

namespace UnityChan
{
	// このスクリプトは揺れものにコライダー（衝突判定）を
	// つけるために使います。

	public class SpringCollider : MonoBehaviour
	{
		public float radius = 0.5f;	// コライダーの半径

		void OnDrawGizmosSelected()
		{
			// セレクトされた時にコライダーの範囲をデバッグ表示します。
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, radius);
		}
	}
}
