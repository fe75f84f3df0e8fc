/*
 * Draws a two-point aim line each frame from the gun's shoot point along the joystick direction of
 * the gun's player. The line is styled once at Start from the global aim settings. It is hidden
 * when the gun has no player, when the player is holding a different gun's rigidbody, or when the
 * stick is centred.
 */
using UnityEngine;

/// <summary>
/// Simple line drawer. Draws line from shoot point of the gun controller to RaycastHit position
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class AimController : MonoBehaviour
{
    /// <summary>
    /// Never assigned here, so it must be set before the first LateUpdate, which dereferences it
    /// without a check.
    /// </summary>
    internal GunController gun;             // Link to parent Gun controller
    internal LineRenderer line;             // Line renderer component

    private void Start()
    {
        line = GetComponent<LineRenderer>(); // get link to line renderer component and material it
        SetLine();
    }

    /// <summary>
    /// Sets the default line parameters
    /// </summary>
    private void SetLine()
    {
        line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        line.material = GlobalController.instance.gameSettings.aimSettings.material;
        line.colorGradient = GlobalController.instance.gameSettings.aimSettings.color;
        line.receiveShadows = false;
        line.sortingLayerName = "bulletTrail";
        line.sortingOrder = 99;
        // Only the start width is set; the end width keeps whatever the LineRenderer already
        // holds.
        line.startWidth = GlobalController.instance.gameSettings.aimSettings.width;
    }

    /// <summary>
    /// Enables or disables line renderer
    /// </summary>
    /// <param name="b"></param>
    private void EnableLine(bool b)
    {
        // Writes only when the state changes, so calling this every frame does not touch the
        // renderer needlessly.
        if (line.enabled != b)
            line.enabled = b;
    }

    /// <summary>
    /// Draws a line from gun to angle
    /// </summary>
    private void DrawLine()
    {
        // Ray2D normalizes its direction, so stick tilt changes the line's angle but never its
        // length.
        var ray = new Ray2D(gun.shootPoint.position, gun.gp.joystick);         // make ray from shoot point of the gun controller by joystick direction
        // With margin 0.5 and aimLength 10, the line runs from 0.5 to 10 units out from the shoot
        // point, leaving a gap at the muzzle.
        line.SetPosition(0, ray.GetPoint(GlobalController.instance.gameSettings.aimSettings.margin));   // first position
        line.SetPosition(1, ray.GetPoint(gun.asset.aimLength));                                          // cast the ray by aim length

        // we don't use raycast, because we need only ending position for drawing line
    }

    /// <summary>
    /// Here we only control line renderer - so use lateupdate, not fixed update
    /// </summary>
    private void LateUpdate()
    {
        if (gun.gp == null)                           // if there is no gun player - disable line and return
        {
            EnableLine(false);
            return;
        }

        // Comparing the player's current gun rigidbody with this gun's rb means only the gun
        // actually held shows a line.
        if (gun.gp.gunRB != gun.rb || gun.gp.joystick == Vector2.zero) // if our rigidbody if not the same like in gun player or joystick = 0
        {
            EnableLine(false);                                      // disable line renderer
            return;
        }
        // if ok

        EnableLine(true);                                            // enable line renderer
        if (line.enabled)                                           // and if it is enabled - draw line
            DrawLine();
    }
}
