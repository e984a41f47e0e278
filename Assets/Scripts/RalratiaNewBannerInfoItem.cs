/*
 * Serializable entry that links a platform and a premium flag to three banner ids, which
 * RalratiaUser reads from its androidBanners list.
 */
using System;

[Serializable]
public class RalratiaNewBannerInfoItem {
    // ios, android
    public Platform target;

    // premium
    public bool isForPremium;

    // banners
    public int banner1;
    public int banner2;
    public int banner3;
}
