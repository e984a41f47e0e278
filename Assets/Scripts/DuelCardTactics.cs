/*
 * Reads a tactics card's kind from its card data, and its judge type and power from its effect
 * scripts.
 */
using UnityEngine;

public class DuelCardTactics : DuelCard {

	public int JudgeTypeAffectingPower{
		get{
			// Takes the first effect whose JudgeType is not None, scanning in the same order as
			// JudgeType(), so both report the same effect. Returns 0 if none match.
			foreach(WebEffectData d in WebEffectList){
				if(GetExecutableScript(d) != null){
					if(GetExecutableScript(d).JudgeType != DuelEffectJudgeType.None){
						return GetExecutableScript(d).affectingPower;
					}
				}
			}
			return 0;
		}
	}

	public DuelEffectJudgeType JudgeType(){
		foreach(WebEffectData d in WebEffectList){
			if(GetExecutableScript(d) != null){
				if(GetExecutableScript(d).JudgeType != DuelEffectJudgeType.None){
					return GetExecutableScript(d).JudgeType;
				}
			}
		}
		return DuelEffectJudgeType.None;
	}

	public TacticsCardType TacticsType{
		get{
			if(cardData.webCardType == WebCardType.TacticsMagic){
				return TacticsCardType.MagicCard;
			}else if(cardData.webCardType == WebCardType.TacticsItem){
				return TacticsCardType.ItemCard;
			}
			return TacticsCardType.None;
		}
	}

	/// <summary>
	/// Does not call the base method.
	/// </summary>
	public override void AttachCardEffectWhenWin(){
		EffectScriptExecutor.Instance.ExecuteScriptForAttach(this);
	}
}
