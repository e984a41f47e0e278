/*
 * Creates the in-scene visual for each duel card and shares materials by texture name, through a
 * singleton found or created on first access. AddCardVisualizationForGame instantiates the monster
 * or tactics prefab, links card and visual both ways, loads the illustration and parents the
 * visual under this object. LoadImageForMaterial keeps one material per texture name, so cards
 * using the same texture share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DuelSceneAssemblerCardVisualization : MonoBehaviour {
	
	// Singleton access for this class
	private static DuelSceneAssemblerCardVisualization instance;
	
	public Transform cardVisualForMonster;
	public Transform cardVisualForTactics;
	
	private Dictionary< string, Material > materialCache = new Dictionary<string, Material> ();
	
	public static DuelSceneAssemblerCardVisualization Instance {
		get{
			
			// Lookup order: the scene object named DuelSceneAssemblerCardVisualization, then
			// adding the component to that object, then creating a new object with the component.
			if ( instance == null ) {
				
				GameObject cachedGameobject = GameObject.Find("DuelSceneAssemblerCardVisualization");
				
				if ( cachedGameobject !=null ){
					var cachedComponent = cachedGameobject.GetComponent<DuelSceneAssemblerCardVisualization>();
					
					if ( cachedComponent != null ) {
						instance = cachedComponent;
					} else {
						instance = cachedGameobject.AddComponent<DuelSceneAssemblerCardVisualization>();
					}
				} else {
					// Just in case generate new object 
					instance = new GameObject("DuelSceneAssemblerCardVisualization").AddComponent<DuelSceneAssemblerCardVisualization>();
				}
			}
			
			return instance;
		}
	}
	
	public void AddCardVisualizationForGame ( DuelCard card )
	{
		DuelCardVisualization tmpVis; 
		
		
		// Any DuelCardMonster, subclasses included, gets the monster prefab. Every other card gets
		// the tactics prefab.
		if ( card is DuelCardMonster ) {
			tmpVis = ((Transform)Instantiate(cardVisualForMonster)).GetComponent<DuelCardVisualization>();
		} else {
			tmpVis = ((Transform)Instantiate(cardVisualForTactics)).GetComponent<DuelCardVisualization>();
		}
		
		tmpVis.duelCard = card;
		// The card's imageList must contain the Illust key.
		tmpVis.LoadIllust(card.CardData.imageList[ResourceImageType.Illust.ToString()],false);
		
		// A null name or description leaves the prefab's defaults in place.
		if ( card.CardName != null ) tmpVis.cardName = card.CardName;
		if ( card.CardDescription != null ) tmpVis.cardDescription = card.CardDescription;
		card.cardVisualization = tmpVis;
		tmpVis.transform.parent = transform;
	}
	
	/// <summary>
	/// For fast loading.
	/// If some problem, add more tmp variable for each criticial point for loading.
	/// </summary>
	/// <returns>
	/// The card visualization for game list.
	/// </returns>
	/// <param name='cards'>
	/// Cards.
	/// </param>
	public List<DuelCard> AddCardVisualizationForGameList ( List<DuelCard> cards )
	{
		
		// Returns null for null input. Otherwise every card gets a visual and the same list is
		// returned.
		if ( cards == null ) {
			return null;
		}
		
		foreach ( DuelCard duelcard in cards ) {
			AddCardVisualizationForGame ( duelcard );
		}
		
		return cards;
		
	}
	
	public Material LoadImageForMaterial ( Material inputMaterial, string resourceTextureName, bool shouldUpdateTexture )
	{
		// The first call for a texture name stores the passed material itself and adds "_Cached"
		// to its name. Later calls return that stored material and ignore inputMaterial. The
		// texture is reloaded only when shouldUpdateTexture is true.
		if ( materialCache.ContainsKey ( resourceTextureName ) ) {
			if ( shouldUpdateTexture ) {
				materialCache[resourceTextureName].SetTexture ( "_MainTex", Resources.Load(resourceTextureName) as Texture2D );
			}
			return materialCache[resourceTextureName];
		}
		
		inputMaterial.SetTexture ( "_MainTex", Resources.Load(resourceTextureName) as Texture2D );
		inputMaterial.name += "_Cached";
		materialCache.Add ( resourceTextureName, inputMaterial );
		
		return inputMaterial;
	}
	
	
}
