/*
 * Distinct power-of-two notification kinds, combinable by bitwise OR; None is zero.
 */
using UnityEngine;

public enum RemoteNotificationType
{
	None	= 0,
	Badge	= 1 << 0,
	Sound	= 1 << 1,
	Alert	= 1 << 2
};
