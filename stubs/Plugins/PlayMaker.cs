/*
 * Stand-in for the PlayMaker plug-in: the component and Fsm.Event the code names. The graph a
 * PlayMakerFSM runs is scene content and is not here; an event sent to it goes nowhere.
 */
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	readonly HutongGames.PlayMaker.Fsm fsm = new HutongGames.PlayMaker.Fsm();

	public HutongGames.PlayMaker.Fsm Fsm
	{
		get { return fsm; }
	}
}

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public void Event(string fsmEventName)
		{
		}
	}
}
