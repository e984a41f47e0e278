/*
 * Holds one player's profile as parsed from the web service; the duel manager hands out two, for
 * the local player and the opponent.
 */
using UnityEngine;

/// <summary>
/// For web rest parsing
/// </summary>
public class WebUserData {
    public string nickName;
    public int level;
    public int playedTutorialLevel;
    public int wincount;
    public int HP;
    public string avatarId;
    public string nationality;
    public string signiture;
    public int numberOfUserCards;
    public int numberOfUserPlatinumCards;
    public bool runePurchasedEver;
    public string notification;
}
