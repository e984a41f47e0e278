/*
 * Runs an ordered list of duel commands as one coroutine. Action commands run at once, while wait
 * commands hold the list either for a fixed time or until FireEvent sets the matching event.
 * Commands are parented under the phase's own GameObject, which New creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DuelPhase : MonoBehaviour
{
    /////////////////////////////////////
    // PUBLIC PROPERTIES
    public bool IsActive { get { return isActive; } }

    /////////////////////////////////////
    // PUBLIC METHODS
    public void
    AddCommand(DuelCommand command)
    {
        commands.Add(command);
    }

    public void
    AddWaitForSecond(float time)
    {
        // Uses the Wait event type with a time; ProcessWaitCommand treats it as a timed wait only
        // if the factory returns a DuelCommandWaitForSeconds.
        var waiter = DuelCommandFactory.CreateWaiter(ControllerEventType.Wait, time);
        waiter.gameObject.transform.parent = this.gameObject.transform; // for debug

        commands.Add(waiter);
    }

    public void
    AddActionCommand(DuelControllerType target, string method)
    {
        var command = DuelCommandFactory.CreateCommand(target, method);
        command.gameObject.transform.parent = this.gameObject.transform; // for debug
        
        commands.Add(command);
    }
    
    public void
    AddWaitCommand(ControllerEventType type)
    {
        var waiter = DuelCommandFactory.CreateWaiter(type);
        waiter.gameObject.transform.parent = this.gameObject.transform; // for debug
        
        commands.Add(waiter);
    }
    
    public IEnumerator
    ExcuteCommands()
    {
        isActive = true;

        int currentCmdIdx = 0;

        // Count is read again on each pass, so commands added while the phase runs are still
        // executed.
        while (currentCmdIdx < commands.Count) {
            var currentCommand = commands[currentCmdIdx++];
            
            if (currentCommand is DuelCommandWait) {
                // The loop does not continue until the wait ends, so no later command runs early.
                yield return StartCoroutine(ProcessWaitCommand(currentCommand as DuelCommandWait));
            } else {
                if (InterScene.Instance.settings.showLog)
                    Debug.Log("DuelPhase: Execute " + (currentCommand as DuelCommandAction).name);
                (currentCommand as DuelCommandAction).Excute();
            }
        }
        
        isActive = false;
    }
    
    IEnumerator ProcessWaitCommand(DuelCommandWait waiter)
    {
        if (waiter is DuelCommandWaitForSeconds) {
            if (InterScene.Instance.settings.showLog)
                Debug.Log("DuelPhase: Wait for " + (waiter as DuelCommandWaitForSeconds).TimeToWait.ToString() + " Seconds");
            yield return new WaitForSeconds((waiter as DuelCommandWaitForSeconds).TimeToWait);
        } else {
            if (InterScene.Instance.settings.showLog)
                Debug.Log("DuelPhase: Wait for event " + waiter.EventType);
            // Polls once per frame. A matching event fired before the wait began still counts,
            // since currentEvent keeps it until released. Only the latest event is kept, so a
            // later FireEvent overwrites one that has not been consumed.
            while (waiter.EventType != currentEvent) {
                yield return 1;
            }

            // Clearing the event stops one firing from also satisfying the next wait for the same
            // type.
            ReleaseEvent();
        }
    }
    
    public void
    ReleaseEvent()
    {
        currentEvent = ControllerEventType.None;
    }
    
    public static DuelPhase
    New(string name)
    {
        var newObj = new GameObject(name);
        
        return newObj.AddComponent<DuelPhase>();
    }
    
    public void
    FireEvent(ControllerEventType type)
    {
        currentEvent = type;
    }

    /////////////////////////////////////
    // PRIVATE VARIABLES
    bool isActive = false;

    List<DuelCommand> commands = new List<DuelCommand>();

    ControllerEventType currentEvent = ControllerEventType.None;
}
