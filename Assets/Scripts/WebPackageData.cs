using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// For web rest parsing
/// </summary>
public class WebPackageData
{
    public List<WebCardData> unPackedCardsList;
    
    public PackageType packageType;
    public PackageSize packageSize;
}
