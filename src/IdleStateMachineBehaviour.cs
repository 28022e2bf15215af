using UnityEngine;

/// <summary>
/// Reports entry to and exit from the idle animator state to the scan scene manager.
/// </summary>
public class IdleStateMachineBehaviour : StateMachineBehaviour
{
    private ScanSceneManager scanSceneManager;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Looked up on every entry rather than cached, so the lookup must succeed the first time
        // or OnStateExit fails on a null field.
        scanSceneManager = GameObject.Find("ScanSceneManager").GetComponent<ScanSceneManager>();
        scanSceneManager.InsectIdleStarted();
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        scanSceneManager.InsectIdleFinished();
    }
}
