/*
 * Gives a monster card an element taken from its card data's web type, decides element matchups
 * between monsters, and attaches the card's effect scripts by duel outcome. Each attach override
 * runs the matching effects and then calls the base method. Scripts flagged "whenever" are
 * attached only by AttachCardEffectWhenever.
 */
using UnityEngine;

public class DuelCardMonster : DuelCard{

	public int retreatNumber = 0;

	public MonsterCardType MonsterType{
		get{
			if(cardData.webCardType == WebCardType.MonsterFire) return MonsterCardType.Fire;
			if(cardData.webCardType == WebCardType.MonsterWater) return MonsterCardType.Water;
			if(cardData.webCardType == WebCardType.MonsterWoods) return MonsterCardType.Woods;
			return MonsterCardType.None;
		}
		// Setting None leaves webCardType unchanged, so the getter keeps its previous value.
		set{
			if(value == MonsterCardType.Fire){
				cardData.webCardType = WebCardType.MonsterFire;
			} else if(value == MonsterCardType.Water){
				cardData.webCardType = WebCardType.MonsterWater;
			} else if(value == MonsterCardType.Woods){
				cardData.webCardType = WebCardType.MonsterWoods;
			}
		}
	}

	/// <summary>
	/// Fire beats Woods, Water beats Fire and Woods beats Water; LeftWin means this card wins. For
	/// example, Fire against Water gives RightWin. Same-type and None matchups fall through to
	/// Draw.
	/// </summary>
	public MonsterFightResult CanWinAgainst(MonsterCardType typeAgainst){
		if(MonsterType == MonsterCardType.Fire){
			if(typeAgainst == MonsterCardType.Woods) return MonsterFightResult.LeftWin;
			if(typeAgainst == MonsterCardType.Water) return MonsterFightResult.RightWin;
		}else if(MonsterType == MonsterCardType.Water){
			if(typeAgainst == MonsterCardType.Fire) return MonsterFightResult.LeftWin;
			if(typeAgainst == MonsterCardType.Woods) return MonsterFightResult.RightWin;
		}else if(MonsterType == MonsterCardType.Woods){
			if(typeAgainst == MonsterCardType.Water) return MonsterFightResult.LeftWin;
			if(typeAgainst == MonsterCardType.Fire) return MonsterFightResult.RightWin;
		}else{
			return MonsterFightResult.Draw;
		}
		return MonsterFightResult.Draw;
	}

	public override void AttachCardEffectWhenWin(){
		// Effects with no executable script are skipped. Whenever-flagged scripts are excluded
		// here so the whenever pass does not attach them a second time.
		foreach(WebEffectData d in WebEffectList){
			if(GetExecutableScript(d) != null){
				if(GetExecutableScript(d).whenWin && !GetExecutableScript(d).whenever){
					EffectScriptExecutor.Instance.ExecuteScriptForAttachAndOverride(this, d, d.effectPower, d.effectDuration);
				}
			}
		}
		base.AttachCardEffectWhenWin();
	}
	public override void AttachCardEffectWhenLose(){
		foreach(WebEffectData d in WebEffectList){
			if(GetExecutableScript(d) != null){
				if(GetExecutableScript(d).whenLose && !GetExecutableScript(d).whenever){
					EffectScriptExecutor.Instance.ExecuteScriptForAttachAndOverride(this, d, d.effectPower, d.effectDuration);
				}
			}
		}
		base.AttachCardEffectWhenLose();
	}
	public override void AttachCardEffectWhenever(){
		foreach(WebEffectData d in WebEffectList){
			if(GetExecutableScript(d) != null){
				if(GetExecutableScript(d).whenever){
					EffectScriptExecutor.Instance.ExecuteScriptForAttachAndOverride(this, d, d.effectPower, d.effectDuration);
				}
			}
		}
		base.AttachCardEffectWhenever();
	}

	public Transform duelCardMonsterEffectTemplate;
}
