/*
 * Adds no members; all card handling comes from DuelActor.
 */
using UnityEngine;

public class DuelActorDeckDead : DuelActor {

}
