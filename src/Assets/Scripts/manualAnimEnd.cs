/*
 * Clears the animator's animEnabled flag whenever a state using this behaviour is entered.
 */
using UnityEngine;

public class manualAnimEnd : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetBool("animEnabled", false);
    }
}
