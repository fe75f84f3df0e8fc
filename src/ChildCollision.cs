/*
 * Tracks contacts for the collider it sits on. It sets flags for touching a platSide-tagged object
 * or an object on a walkable layer, and keeps the latest collision so other code can read its
 * contact state.
 */
using UnityEngine;

/// <summary>
/// Простой контроллер повешенный на колайдер на которого возлагают задания по его обнаружению
/// </summary>
public class ChildCollision : MonoBehaviour
{
    internal bool touchWalkable;
    internal bool touchSide;
    internal Collision2D collision;

    private const string platSide = "platSide";

    //Получаем информацию о касании
    private void OnCollisionEnter2D(Collision2D other) {
        // Holds the most recent contact and is cleared to null on any exit.
        collision = other;
        if(other.gameObject.CompareTag(platSide))
            touchSide = true;
        // Mask OR'd with the layer bit equals the mask only when the other object's layer is
        // already in walkableLayer.
        if (GlobalController.instance.gameSettings.layerMask.walkableLayer.value == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer)))
            touchWalkable = true;
    }

    //Информацию о касании потеряли
    private void OnCollisionExit2D(Collision2D other) {
        if (other.gameObject.CompareTag(platSide))
            touchSide = false;
        if (GlobalController.instance.gameSettings.layerMask.walkableLayer.value == (GlobalController.instance.gameSettings.layerMask.walkableLayer | (1 << other.gameObject.layer)))
            touchWalkable = false;
        collision = null;
    }
}
