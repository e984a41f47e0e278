namespace LibBattleSystem { }
