using UnityEngine;

/// <summary>
/// Destroy the gameObject linked to the Animator
/// </summary>
public class DestroyState : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Entering this state destroys the whole animated object, not just the Animator.
        Destroy(animator.gameObject);
    }
}
