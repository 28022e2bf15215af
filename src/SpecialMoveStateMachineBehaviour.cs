/*
 * Animator state hook that tells the scan scene manager when the special move animation starts and
 * ends. The manager is found by object name on enter, and that reference is reused on exit.
 */
using UnityEngine;

public class SpecialMoveStateMachineBehaviour : StateMachineBehaviour
{
    private ScanSceneManager scanSceneManager;

     override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        scanSceneManager = GameObject.Find("ScanSceneManager").GetComponent<ScanSceneManager>();
        scanSceneManager.InsectSpecialMoveStarted();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        scanSceneManager.InsectSpecialMoveFinished();
    }
}
