using UnityEngine;

public class MovingStateMachineBehaviour : StateMachineBehaviour
{
    private ScanSceneManager scanSceneManager;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        scanSceneManager = GameObject.Find("ScanSceneManager").GetComponent<ScanSceneManager>();
        scanSceneManager.InsectMoveStarted();
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        scanSceneManager.InsectMoveFinished();
    }
}
