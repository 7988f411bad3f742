using UnityEngine;
using System;

[Serializable]
public enum TG_GameStatisticType{

  //each time kill a human
  KILL_HUMAN,
  //each time kill a human spesific type : depend on TG_CharacterHumanType
  KILL_HUMAN_TYPE,
  KILL_HUMAN_ID,
   //each time kill any human except civilian
  KILL_NON_CIVILLIAN,
  //Advanced : each time kill a human bnut using a weapon/support items
  KILL_HUMAN_USE,

  //unit_key = ID_Zombie
  SPAWN_ZOMBIE,
  //only count for W_keys
  USE_ITEM,
  //completing time limit , only for mainMap/Continent Map
  FINISH_LEVEL_BEFORE_SECOND,
  GATHER_COIN,
  SPEND_COIN,
  INFECT_CITY,
  //destroy a city but not continent
  DESTROY_CITY,
  TRIGGER_MUTATION, //when trigger at least once
  BREAKING_NEWS_AMOUNT,
  COLLECT_BODYBAG,
  DESTROY_LEVELOBJECT,
  DESTROY_WALL,
  KILL_HUMAN_IN_MAP_TYPE, // advance :  killing spesific type in certain map
  KILL_HUMAN_IN_CONTINENT, 
  //access page, at this point: store
  SPEND_COIN_ON, 
  //means gather maximum score in certain  map
  PERFECT_LEVEL, 
  //levelUp with used cost
  LEVELUP_ZOMBIE, 
  //levelUp with free coin
  CRAFT_ZOMBIE,
  DEFEAT_BOSS, //beside just kill a boss
  DESTROY_CONTINENT, //kill a boss and clear the infected-level (not mainLevel)
  PERFECT_LEVEL_IN_MAP, // get 3 star in certain map
  //cannot buy pure with coin, but using a purchase
  BUY_DNA, 
  //trigger only in one pageGame
  SPAWN_ZOMBIE_UNIQUE,
  CHALLENGES_COMPLETED,
  SPAWN_RANDOM_TARGETED_NORMAL_ZOMBIE,
  SPAWN_RANDOM_TARGETED_SPECIAL_ZOMBIE,
  INFECT_ALL_CONTINENTS,
  //dna page
  BUY_UPGRADE_STATS,

  VICTORY,
  FINAL_SCORE,
  LOSE,
  INCREASE_PANIC,

  SPAWN_HUMAN,
  //spawn by card event
  ZOMBIE_KILLED,

  PERFECT_ON_LARGE_MAP_WITHOUT_USING_VIRUS,
  UNLOCK_ZOMBIE,
  DEFEAT_ALL_BOSSES
}
