/*
 * Drives one pony through a small state machine whose states are listed in AIStateList. Each
 * frame, Update checks whether the pony is being dragged, airborne or seated and switches state
 * with setAIState. It then lets stateMachineUpdate advance the current state. setAIState cancels
 * pending invokes and, for some states, runs onPrePhaseEnd to set ragdoll and animation on the
 * ponyController. stopEvent closes a state in two passes: the first marks the post phase and the
 * second records the state in a two-entry history. The phase flags and currentAIState are shared
 * by all of these methods, so they must be changed together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ponyAI : MonoBehaviour
{
    /// <summary>
    /// Set to true by every case of onPrePhaseEnd. It is cleared when stopEvent records history,
    /// and also before a Picking or Falling state gives way to the next state.
    /// </summary>
    public bool isExecuted;
    /// <summary>
    /// While true, Update makes no automatic Falling or SittingOnChair switch. Ending a chair sit
    /// in stopEvent clears it.
    /// </summary>
    public bool isCustomEvent;
    public bool prePhaseCompleted;
    /// <summary>
    /// Guards stateMachineUpdate so that a chair sit or a sleep calls stopEvent only once.
    /// onPrePhaseEnd resets it.
    /// </summary>
    public bool postPhaseStarted;
    /// <summary>
    /// The first stopEvent call sets this. A later call that finds it true takes the history branch
    /// instead.
    /// </summary>
    public bool postPhaseCompleted;
    public Vector2 targetPoint;
    public doorSpawnPoint targetDSP;
    public AIStateList currentAIState;
    public ponyController PC;
    private gameController gameController;
    public AIStateList customAIState = AIStateList.Standing;
    /// <summary>
    /// Index 0 holds the most recently closed state and index 1 the one before it. Start fills both
    /// with Empty so the writes in stopEvent never go out of range.
    /// </summary>
    public List<AIStateList> previousAIStates = new List<AIStateList>(2);

    private void Start()
    {
        this.gameController = FindObjectOfType<gameController>();
        this.PC = base.transform.GetComponent<ponyController>();
        this.previousAIStates.Clear();
        this.previousAIStates.Add(AIStateList.Empty);
        this.previousAIStates.Add(AIStateList.Empty);
        // Standing goes straight into onPrePhaseEnd, which calls into PC, so it is entered only
        // when a ponyController sits on this object.
        if (this.PC != null)
        {
            this.setAIState(AIStateList.Standing);
        }
    }

    public void stopEvent()
    {
        if (this.PC == null)
        {
            this.PC = base.transform.GetComponent<ponyController>();
        }
        if (!this.postPhaseCompleted)
        {
            this.postPhaseCompleted = true;
            // Standing, SittingOnChair, Picking, Falling and Dying call stopEvent again at once,
            // and that second call lands in the else branch, so one call both marks and records.
            // Sitting and Sleeping only mark here, and their history is shifted on the next call.
            switch (this.currentAIState)
            {
                case AIStateList.Standing:
                    this.stopEvent();
                    break;
                case AIStateList.Sitting:
                    break;
                case AIStateList.SittingOnChair:
                    this.PC.isSitDown = false;
                    if (this.isCustomEvent)
                    {
                        this.isCustomEvent = false;
                    }
                    this.stopEvent();
                    break;
                case AIStateList.Sleeping:
                    break;
                case AIStateList.Picking:
                    this.stopEvent();
                    break;
                case AIStateList.Falling:
                    this.stopEvent();
                    break;
                case AIStateList.Dying:
                    this.stopEvent();
                    break;
            }
        }
        else
        {
            // The history shifts down one slot. For example, with [Standing, Empty] and current
            // Sleeping, it becomes [Sleeping, Standing].
            this.previousAIStates[1] = this.previousAIStates[0];
            this.previousAIStates[0] = this.currentAIState;
            this.isExecuted = false;
        }
    }

    private void onPrePhaseEnd()
    {
        if (this.PC == null)
        {
            this.PC = base.transform.GetComponent<ponyController>();
        }
        // Resetting both post flags lets the new state's stopEvent run its first pass again.
        this.postPhaseCompleted = false;
        this.postPhaseStarted = false;
        switch (this.currentAIState)
        {
            case AIStateList.Standing:
                this.isExecuted = true;
                this.PC.restoreRagdoll();
                this.PC.setAnimation("Ragdoll");
                // Random.Range with int arguments excludes the maximum, so stopEvent fires after 3
                // to 9 whole seconds, unless setAIState cancels it first.
                base.Invoke("stopEvent", Random.Range(3, 10));
                break;
            case AIStateList.Sitting:
                this.isExecuted = true;
                this.PC.breakRagdoll();
                this.PC.setAnimation("Sit");
                base.Invoke("stopEvent", Random.Range(3, 10));
                break;
            case AIStateList.SittingOnChair:
                this.isExecuted = true;
                this.PC.breakRagdoll();
                this.PC.setAnimation("Sit");
                break;
            case AIStateList.Sleeping:
                this.isExecuted = true;
                this.PC.setAnimation("Sleeping");
                break;
            case AIStateList.Picking:
                this.isExecuted = true;
                this.PC.restoreRagdoll();
                this.PC.setAnimation("Ragdoll");
                break;
            case AIStateList.Falling:
                this.isExecuted = true;
                this.PC.restoreRagdoll();
                this.PC.setAnimation("Ragdoll");
                break;
            case AIStateList.Dying:
                this.isExecuted = true;
                break;
        }
        this.prePhaseCompleted = true;
    }

    public void setAIState(AIStateList AIState)
    {
        if (this.PC == null)
        {
            this.PC = base.transform.GetComponent<ponyController>();
        }
        this.currentAIState = AIState;
        switch (AIState)
        {
            case AIStateList.Standing:
                base.CancelInvoke();
                this.prePhaseCompleted = false;
                this.onPrePhaseEnd();
                break;
            // Sitting, Sleeping and Dying leave prePhaseCompleted false and do not call
            // onPrePhaseEnd here, so this method sets no animation for them.
            case AIStateList.Sitting:
                base.CancelInvoke();
                this.prePhaseCompleted = false;
                break;
            case AIStateList.SittingOnChair:
                base.CancelInvoke();
                this.prePhaseCompleted = false;
                this.onPrePhaseEnd();
                break;
            case AIStateList.Sleeping:
                base.CancelInvoke();
                this.prePhaseCompleted = false;
                break;
            case AIStateList.Picking:
                base.CancelInvoke();
                // Being picked up clears the toilet flag before the ragdoll is restored.
                if (this.PC.isOnToilet)
                {
                    this.PC.isOnToilet = false;
                }
                this.prePhaseCompleted = false;
                this.onPrePhaseEnd();
                break;
            case AIStateList.Falling:
                // Falling is the only case without CancelInvoke, so a timed stopEvent queued by
                // Standing or Sitting still fires during a fall.
                this.prePhaseCompleted = false;
                this.onPrePhaseEnd();
                break;
            case AIStateList.Dying:
                base.CancelInvoke();
                this.prePhaseCompleted = false;
                break;
        }
    }

    /// <summary>
    /// Moves at most Time.deltaTime units per frame, which is one world unit per second. At 60 fps
    /// that is about 0.0167 per frame. Both ends are placed on the current z layer, so only the x/y
    /// distance limits the step.
    /// </summary>
    public void MoveToPoint(Vector2 point)
    {
        float zLayer = this.gameController.getCurrentZLayer();
        Vector3 from = new Vector3(base.transform.position.x, base.transform.position.y, zLayer);
        Vector3 to = new Vector3(point.x, point.y, this.gameController.getCurrentZLayer());
        base.transform.position = Vector3.MoveTowards(from, to, Time.deltaTime);
    }

    private void stateMachineUpdate()
    {
        switch (this.currentAIState)
        {
            case AIStateList.SittingOnChair:
                // The chair sit ends once something clears PC.isSitDown. postPhaseStarted keeps
                // stopEvent from repeating on later frames.
                if (!this.PC.isSitDown && !this.postPhaseStarted)
                {
                    this.postPhaseStarted = true;
                    this.stopEvent();
                }
                break;
            case AIStateList.Sleeping:
                if (this.PC.currentPonyState.sleepValue > 99.9f)
                {
                    if (!this.postPhaseStarted)
                    {
                        this.postPhaseStarted = true;
                        this.stopEvent();
                    }
                }
                else
                {
                    // Sleep rises by 0.05 per frame and is capped at 100. Starting from 90, it
                    // passes 99.9 after roughly 200 frames, and stopEvent then fires once.
                    this.PC.currentPonyState.sleepValue = Mathf.Min(100f, this.PC.currentPonyState.sleepValue + 0.05f);
                }
                break;
            case AIStateList.Picking:
                // The pick ends when the game controller's dragged object is no longer this pony's
                // first grandchild. The pony then falls if airborne or stands if grounded.
                if (this.gameController.draggablePony != base.transform.GetChild(0).GetChild(0).gameObject)
                {
                    this.isExecuted = false;
                    if (!this.PC.isOnGround)
                    {
                        this.setAIState(AIStateList.Falling);
                    }
                    else
                    {
                        this.setAIState(AIStateList.Standing);
                    }
                }
                break;
            case AIStateList.Falling:
                // Landing turns a fall into Standing, which restores the ragdoll and queues a
                // timed stopEvent.
                if (this.PC.isOnGround)
                {
                    this.isExecuted = false;
                    this.setAIState(AIStateList.Standing);
                }
                break;
        }
    }

    private void Update()
    {
        if (this.gameController != null)
        {
            // The same grandchild test as the Picking case, so dragging always wins over the other
            // checks.
            if (this.gameController.draggablePony == base.transform.GetChild(0).GetChild(0).gameObject)
            {
                if (this.currentAIState != AIStateList.Picking)
                {
                    this.setAIState(AIStateList.Picking);
                }
            }
            else if (!this.PC.currentPonyState.isDead() && !this.isCustomEvent)
            {
                // A pony already Falling counts as not standing even on the ground. Update leaves
                // it alone, and stateMachineUpdate below switches it to Standing in the same
                // frame.
                bool isStanding = this.PC.isOnGround && this.currentAIState != AIStateList.Falling;
                if (!isStanding)
                {
                    if (!this.PC.isSitDown)
                    {
                        if (this.currentAIState != AIStateList.Falling)
                        {
                            this.setAIState(AIStateList.Falling);
                        }
                    }
                    else if (!this.PC.isAdvancedSitPoint && this.currentAIState != AIStateList.SittingOnChair)
                    {
                        this.setAIState(AIStateList.SittingOnChair);
                    }
                }
            }
            // This runs every frame while a gameController exists, including while the pony is
            // dragged, dead or in a custom event.
            this.stateMachineUpdate();
        }
    }

    public enum AIStateList
    {
        /// <summary>
        /// Empty fills unused history slots. setAIState has no case for it, so it only changes
        /// currentAIState.
        /// </summary>
        Empty,
        Standing,
        Sitting,
        SittingOnChair,
        Sleeping,
        Picking,
        Falling,
        Dying
    }
}
