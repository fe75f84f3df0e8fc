using UnityEngine;
using UnityEngine.UI;

internal class CharacterAnimationHandler : MonoBehaviour
{
    // To increase speed of run animation when character on accerlator!
    [SerializeField]
    private Animator animator;

    internal void SetAnimator()
    {
        animator.speed = 1f; // or whatever speed needed
    }

    internal void ResetAnimator()
    {
        animator.Rebind(); // just sets animator to default
    }

    private readonly int CustomAnimationHash = Animator.StringToHash("Custom");
}
