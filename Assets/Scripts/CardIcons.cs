/*
 * Shows one icon per effect: every sprite is made transparent, then the first sprites take the
 * effects' sprite names in order. Effects beyond the sprite count are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardIcons : MonoBehaviour
{	
	public List<tk2dSprite> spriteList;
	
	public void GetIconsList (List<WebEffectData> effectDataList)
	{
		foreach (tk2dSprite f in spriteList)
		{
			f.color = new Color(1, 1, 1, 0);
		}
		
		int i = 0;
		foreach (WebEffectData f in effectDataList)
		{
			if (i < spriteList.Count)
			{
				spriteList[i].spriteId = spriteList[i].GetSpriteIdByName(f.resourceName);
				spriteList[i].color = new Color(1, 1, 1, 1);
				i++;
			}
		}
	}
}
