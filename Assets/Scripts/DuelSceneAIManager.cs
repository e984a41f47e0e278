/*
 * AI opponent for a duel. It scores every ordered pair of its hand's monster cards against every
 * tactics combination and keeps the best pick. Separately, it decides which battle-zone monster to
 * retreat. ThinkAboutMonster must run before ThinkAboutTactics, because the tactics answer is read
 * from the combination saved in bestTacticsCombo. ExpectResult produces the scores by asking the
 * sequence manager's judge for the winner, then adding or subtracting points per tactics effect
 * script. Picks are card identification numbers, where -1 means no card.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class DuelSceneAIManager : MonoBehaviour {
	public bool isDebug;
	public DuelSceneNetworkManager networkManager;
	public DuelSequenceManager sequenceManager;
	public DuelActorPlayer aiPlayer;
	public DuelActorPlayer userPlayer;
	
	/// <summary>
	/// Best picks from the last ThinkAboutMonster call: the fight card then the retreat card, the
	/// tactics pair, and their score.
	/// </summary>
	private List<DuelCardMonster> bestMonsterCombo;
	private List<DuelCardTactics> bestTacticsCombo;
	private int bestExpectation;
	
	public List<int> ThinkAboutMonster(int userPlayerSelection1, int userPlayerSelection2){
		List<int> AIPlayerTakes = new List<int>();
		
		List<List<DuelCardMonster>> cardsToJudge = MonsterPermutation();
		List<List<DuelCardTactics>> ListOfTacticsCombo = TacticsCombination();
		
		// First throws if either user-selected id is not in the opponent's hand.
		DuelCardMonster cardToBeJudged1 = aiPlayer.opponent.handOfThisActor.PossessingMonsterCards.First(n => n.identification == userPlayerSelection1);
		DuelCardMonster cardToBeJudged2 = aiPlayer.opponent.handOfThisActor.PossessingMonsterCards.First(n => n.identification == userPlayerSelection2);
		
		bestMonsterCombo = new List<DuelCardMonster>();
		bestTacticsCombo = new List<DuelCardTactics>();
		// Starting at Int32.MinValue lets any score win. A later candidate replaces the best only
		// when strictly higher, so ties keep the earliest.
		bestExpectation = Int32.MinValue;
		
		foreach(List<DuelCardMonster> tempCardIdea in cardsToJudge){
			if(ListOfTacticsCombo.Count != 0){
				foreach(List<DuelCardTactics> tempTacticsIdea in ListOfTacticsCombo){
					int judge1 = ExpectResult(tempCardIdea[0], cardToBeJudged1, tempTacticsIdea, null);
					int judge2 = ExpectResult(tempCardIdea[0], cardToBeJudged2, tempTacticsIdea, null);
					// Only the pair's first card, the one that fights, is scored. It is scored
					// against each of the user's two picks, and the higher result counts.
					int judgeMax = Mathf.Max(judge1, judge2);
					
					if(bestExpectation < judgeMax){
						bestMonsterCombo = tempCardIdea;
						bestTacticsCombo = tempTacticsIdea;
						bestExpectation = judgeMax;
					}
				}
			}else{
				int judge1 = ExpectResult(tempCardIdea[0], cardToBeJudged1, null, null);
				int judge2 = ExpectResult(tempCardIdea[0], cardToBeJudged2, null, null);
				int judgeMax = Mathf.Max(judge1, judge2);
				if(bestExpectation < judgeMax){
					bestMonsterCombo = tempCardIdea;
					bestTacticsCombo = new List<DuelCardTactics>();
					bestExpectation = judgeMax;
				}
			}
		}
		
		// Every permutation holds two cards, so this check fails only when the hand has fewer than
		// two monsters and no pair exists.
		if(cardsToJudge.Count > 0 && cardsToJudge[0].Count > 1){
			AIPlayerTakes.Add(bestMonsterCombo[0].identification);
			AIPlayerTakes.Add(bestMonsterCombo[1].identification);
		}else{
			DebugText("There are less than two monster cards to select. This is a bug.");
			AIPlayerTakes.Add(-1);
			AIPlayerTakes.Add(-1);
		}
		
		return AIPlayerTakes;
	}
	
	public List<int> ThinkAboutTactics(int userPlayerSelection1, int userPlayerSelection2){
		List<int> AIPlayerTakes = new List<int>();
		
		// Returns -1 twice when ThinkAboutMonster found no tactics combination or has not run yet.
		if(bestTacticsCombo == null || bestTacticsCombo.Count == 0){
			AIPlayerTakes.Add(-1);
			AIPlayerTakes.Add(-1);
			return AIPlayerTakes;
		}
		
		if(bestTacticsCombo.Count != 0 && bestTacticsCombo[0] != null){
			AIPlayerTakes.Add(bestTacticsCombo[0].identification);	
		}
		else{
			AIPlayerTakes.Add(-1);
		}
		
		// A single-use combination stores null as its second card, which also yields -1.
		if(bestTacticsCombo.Count != 1 && bestTacticsCombo[1] != null){
			AIPlayerTakes.Add(bestTacticsCombo[1].identification);		
		}
		else{
			AIPlayerTakes.Add(-1);	
		}
		
		return AIPlayerTakes;
	}

	public int ThinkAboutRetreating(int userPlayerRetreat){
		// Sorted strongest first. Both battle zones must hold at least two monsters, because
		// indexes 0 and 1 are read.
		List<DuelCardMonster> aiFirstMonsters = aiPlayer.battleZoneOfThisActor.PossessingMonsterCards.OrderByDescending(n => n.Power).ToList();
		List<DuelCardMonster> aiSecondMonsters = aiPlayer.opponent.battleZoneOfThisActor.PossessingMonsterCards.ToList();
		
		List<DuelCardTactics> aiFirstcontain = aiPlayer.battleZoneOfThisActor.PossessingTacticsCards.ToList();
		List<DuelCardTactics> aiSecondcontain = aiPlayer.opponent.battleZoneOfThisActor.PossessingTacticsCards.ToList();

		int retCommit = aiFirstMonsters[0].identification;
		
		int judTempValue;
		int judCurrentValue = Int32.MinValue;
		
		// Net result of the four pairings, from -4 (all lost) to 4 (all won), in steps of 2.
		int winCountSum = 0;
		
		if(ExpectWinner(aiFirstMonsters[0],  aiSecondMonsters[0], aiFirstcontain, aiSecondcontain)){
			winCountSum++;
		}else{
			winCountSum--;
		}

		if(ExpectWinner(aiFirstMonsters[0],  aiSecondMonsters[1], aiFirstcontain, aiSecondcontain)){
			winCountSum++;
		}else{
			winCountSum--;
		}
		
		if(ExpectWinner(aiFirstMonsters[1],  aiSecondMonsters[0], aiFirstcontain, aiSecondcontain)){
			winCountSum++;
		}else{
			winCountSum--;
		}

		if(ExpectWinner(aiFirstMonsters[1],  aiSecondMonsters[1], aiFirstcontain, aiSecondcontain)){
			winCountSum++;
		}else{
			winCountSum--;
		}

		//first
		judTempValue = (ExpectResult(aiFirstMonsters[0], aiSecondMonsters[0], aiFirstcontain, aiSecondcontain)
				+ ExpectResult(aiFirstMonsters[0], aiSecondMonsters[1], aiFirstcontain, aiSecondcontain));

		// Each AI monster's score is the sum of its results against both opponent monsters. The
		// first monster's score always replaces the Int32.MinValue start.
		if(judCurrentValue < judTempValue){
			judCurrentValue = judTempValue;
			retCommit = aiFirstMonsters[0].identification;
		}
		
		//second
		judTempValue = (ExpectResult(aiFirstMonsters[1], aiSecondMonsters[0], aiFirstcontain, aiSecondcontain)
				+ ExpectResult(aiFirstMonsters[1], aiSecondMonsters[1], aiFirstcontain, aiSecondcontain));

		if(judCurrentValue < judTempValue){
			judCurrentValue = judTempValue;
			retCommit = aiFirstMonsters[1].identification;
		}else if(judCurrentValue == judTempValue){
			if(winCountSum > 0){
				if(aiFirstMonsters[0].Power < aiFirstMonsters[1].Power){

					judCurrentValue = judTempValue;
					retCommit = aiFirstMonsters[1].identification;
				}
			}else if(winCountSum < 0){
				if(aiFirstMonsters[0].Power > aiFirstMonsters[1].Power){
					judCurrentValue = judTempValue;
					retCommit = aiFirstMonsters[1].identification;
				}
			}
		}

		// The monster chosen to stay is not returned; the other one is returned as the retreat
		// choice.
		if(retCommit == aiFirstMonsters[0].identification){
			return aiFirstMonsters[1].identification;
		}else{
			return aiFirstMonsters[0].identification;
		}
	}
	
	private List<List<DuelCardMonster>> MonsterPermutation(){
		List<DuelCardMonster> firstPossess = aiPlayer.handOfThisActor.PossessingMonsterCards;
		// Ordered pairs of distinct cards, the first to fight and the second to retreat. For
		// example, 3 cards give 6 pairs.
		IEnumerable<List<DuelCardMonster>> input =
			from CardToFight in firstPossess
			from CardToRetreat in firstPossess
			where CardToFight != CardToRetreat
			select new List<DuelCardMonster> { CardToFight, CardToRetreat };
		
		return input.ToList();
	}
	
	private List<List<DuelCardTactics>> TacticsCombination(){
		List<DuelCardTactics> firstPossess = aiPlayer.handOfThisActor.PossessingTacticsCards;
		
		// Single cards padded with null, plus unordered pairs kept in hand order. For example, 3
		// cards give 3 singles and 3 pairs.
		IEnumerable<List<DuelCardTactics>> singleUse = from Card1 in firstPossess select new List<DuelCardTactics> { Card1, null };
		
		IEnumerable<List<DuelCardTactics>> doubleUse =
			from Card1 in firstPossess
			from Card2 in firstPossess
			where Card1 != Card2 && firstPossess.IndexOf(Card1) < firstPossess.IndexOf(Card2)
			select new List<DuelCardTactics> { Card1, Card2 };
		
		// Union compares lists by reference, so every newly built combination is kept.
		return singleUse.Union(doubleUse).ToList();
	}
	
	private bool ExpectWinner(DuelCardMonster mySelection, DuelCardMonster userSelection,List<DuelCardTactics> tacticsCards, List<DuelCardTactics> userTacticsCards){
		bool judgeLastResult = false;
		if(userTacticsCards != null){
			// When the user's tactics are given, both sides' cards are judged together.
			judgeLastResult = DuelSequenceManager.Instance.judge.CheckWin(mySelection, userSelection, tacticsCards.Union(userTacticsCards));
		}else{
			judgeLastResult = DuelSequenceManager.Instance.judge.CheckWin(mySelection, userSelection, tacticsCards);
		}
		return judgeLastResult;
	}
	
	private int ExpectResult(DuelCardMonster mySelection, DuelCardMonster userSelection,List<DuelCardTactics> tacticsCards, List<DuelCardTactics> userTacticsCards){
		int expectValue = 0;
		
		if(tacticsCards != null){
			// Two or more cards with a judge type other than None score a flat -1.
			IEnumerable<DuelCardTactics> reverseCheck = tacticsCards.Where(n => n != null && n.JudgeType() != DuelEffectJudgeType.None);
			if(reverseCheck != null && reverseCheck.Count() >= 2){
				return -1;
			}
		}
		
		bool judgeLastResult = ExpectWinner(mySelection, userSelection, tacticsCards, userTacticsCards);
		
		// The base score is 0 for a win and -3 for a loss. Passing no tactics adds 3, so a bare
		// win scores 3 and a bare loss scores 0.
		if(!judgeLastResult) expectValue -= 3;
		
		if(tacticsCards != null){
			foreach(DuelCardTactics myTactics in tacticsCards){
				if(myTactics == null) continue;
				foreach(WebEffectData effectData in myTactics.WebEffectList){
					ExecutableScript execScript = myTactics.GetExecutableScript(effectData);

					if(execScript != null){
						// Each effect script adds 1 if it is always useful, 1 if it helps a win
						// that happens, or 3 if it helps a loss that happens.
						if(execScript.always){
							expectValue += 1;
						}else if(execScript.forWin && judgeLastResult){
							expectValue += 1;
						}else if(execScript.forLose && !judgeLastResult){
							expectValue += 3;
						}
						
						// Each hint that rules out the current situation subtracts 99, which
						// outweighs any bonus. An example is a sole-use card paired with another.
						if(tacticsCards.Count(n => n != null) >= 2 && execScript.hintShouldBeUsedSolely){
							expectValue -= 99;
						}
						
						if(DuelSequenceManager.Instance.currentTurn == 1 && execScript.hintShouldntBeUsedWhen1Turn){
							expectValue -= 99;
						}
						
						if(judgeLastResult && execScript.hintShouldntBeUsedForWin){
							expectValue -= 99;
						}
						
						if(!judgeLastResult && execScript.hintShouldntBeUsedForLose){
							expectValue -= 99;
						}
						
						if(mySelection.MonsterType == MonsterCardType.Fire && execScript.hintShouldntBeUsedForFire){
							expectValue -= 99;
						}
						
						if(mySelection.MonsterType == MonsterCardType.Water && execScript.hintShouldntBeUsedForWater){
							expectValue -= 99;
						}
						
						if(mySelection.MonsterType == MonsterCardType.Woods && execScript.hintShouldntBeUsedForWood){
							expectValue -= 99;
						}
					}
				}
			}
		}else{
			expectValue += 3;
		}
		
		return expectValue;
	}
	
	public void DebugText(string text){
		if(isDebug) Debug.Log("AI :: " + text);
	}
}
