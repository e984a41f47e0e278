/*
 * Passes UI steps on to the scene's UI manager. Each method forwards one call, except
 * RefreshStateEffect, which refreshes the status icons of both players.
 */
using UnityEngine;

public class
DuelControllerUI : DuelControllerBase
{
#region Public
    public void
	SetUIForMonsterCardSelection ()
	{
		controllers.uiManager.SetUIForMonsterCardSelection ();
	}
        
	public void
	SetUIForTacticsCardSelection ()
	{
		controllers.uiManager.SetUIForTacticsCardSelection ();
	}
        
	public void
	SetUIForRetreatCardSelection ()
	{
		controllers.uiManager.SetUIForRetreatCardSelection ();
	}
        
	public void
	SetUIForAfterRetreat ()
	{
		controllers.uiManager.SetUIForAfterRetreat ();
	}
        
	public void
	SetUIForBattleAnimation ()
	{
		controllers.uiManager.SetUIForBattleAnimation ();
	}
        
	public void
	RefreshStateEffect ()
	{
		controllers.uiManager.myStatusIconManager.RefreshAppliedStatusEffect ();
		controllers.uiManager.yourStatusIconManager.RefreshAppliedStatusEffect ();
	}
        
	public void
	RefreshHUD ()
	{
		controllers.uiManager.RefreshHUD ();
	}
#endregion
}
