/*
 * Commands are GameObject components built by DuelCommandFactory. An action sends a named message
 * to a manager, while waiters only carry a controller event type and, in the timed form, a delay
 * in seconds. Setters return the instance so the factory can chain them, and each new GameObject
 * is named after the enum value, plus the method for actions.
 */
using System;
using UnityEngine;

public class DuelCommand : MonoBehaviour
{
}

public class DuelCommandAction : DuelCommand
{
	private MonoBehaviour manager = null;
	private string methodName;
	
	/// <summary>
	/// Every listed target resolves to DuelSequenceManager.Instance. A value outside the switch
	/// leaves manager unchanged, which is null on a new command.
	/// </summary>
	public DuelCommandAction SetTarget(DuelControllerType target) {
		switch (target) {
		case DuelControllerType.Animation:
			manager = DuelSequenceManager.Instance;
			break;
		case DuelControllerType.Camera:
			manager = DuelSequenceManager.Instance;
			break;
		case DuelControllerType.Effect:
			manager = DuelSequenceManager.Instance;
			break;
		case DuelControllerType.Logic:
			manager = DuelSequenceManager.Instance;
			break;
		case DuelControllerType.UI:
			manager = DuelSequenceManager.Instance;
			break;
		}
		
		return this;
	}
	
	public DuelCommandAction SetMethod(string method) {
		methodName = method;
		return this;
	}
	
	/// <summary>
	/// SendMessage calls the method named methodName on the MonoBehaviours of the manager's
	/// GameObject, so SetTarget and SetMethod must run first.
	/// </summary>
	public void Excute() {
		manager.SendMessage(methodName);
	}
}

public class DuelCommandWait : DuelCommand
{
	private ControllerEventType eventType; 
	
	public DuelCommandWait SetEventType(ControllerEventType type) {
		eventType = type;
		return this;
	}
	
	public ControllerEventType EventType {
		get {
			return eventType;
		}
	}
}

public class DuelCommandWaitForSeconds : DuelCommandWait
{
	private float timeToWait;
	
	public DuelCommandWaitForSeconds SetTimeToWait (float time) {
		timeToWait = time;
		return this;
	}
	
	public float TimeToWait {
		get {
			return timeToWait;
		}
	}
}

public class DuelCommandFactory
{
	public static DuelCommandAction CreateCommand(DuelControllerType target, string method) {
		// For target Camera and method "X", the object is named "Camera-X".
		DuelCommandAction command = new GameObject(Enum.GetName(typeof(DuelControllerType), target) + "-" + method).AddComponent<DuelCommandAction>();
		return command.SetTarget(target).SetMethod(method);
	}
	
	public static DuelCommandWait CreateWaiter(ControllerEventType type) {
		DuelCommandWait wait = new GameObject(Enum.GetName(typeof(ControllerEventType), type)).AddComponent<DuelCommandWait>();
		return wait.SetEventType(type);	
	}
	
	public static DuelCommandWaitForSeconds CreateWaiter(ControllerEventType type, float time) {
		DuelCommandWaitForSeconds wait = new GameObject(Enum.GetName(typeof(ControllerEventType), type)).AddComponent<DuelCommandWaitForSeconds>();
		// SetEventType returns the base type, so the chained result is cast back.
		return wait.SetTimeToWait(time).SetEventType(type) as DuelCommandWaitForSeconds;	
	}
}
