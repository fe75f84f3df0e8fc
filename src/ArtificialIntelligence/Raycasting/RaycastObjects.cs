using UnityEngine;

namespace ArtificialIntelligence.Raycasting
{
    // Looks ahead of the bot for a level collider (wall, step, box) that it must jump over
    internal class RaycastObjects : MonoBehaviour
    {
        [SerializeField]
        private float originOffsetY = -0.5f;

        [SerializeField]
        private float rayLength = 2f;

        internal void Check(out bool blocked, float dirX)
        {
            blocked = false;

            if (dirX == 0) return;

            Vector2 origin = transform.position + Vector3.up * originOffsetY;
            Vector2 direction = new Vector2(Mathf.Sign(dirX), 0);

            blocked = Physics2D.Raycast(origin, direction, rayLength, GlobalController.instance.gameSettings.layerMask.walkableLayer);
        }
    }
}
