/*
 * Collects per-run statistics for the current level and passes them to the quest manager. Awake
 * makes this component the shared instance and subscribes to the player character's trigger
 * events. It also records whether the next location was already unlockable when the level started.
 * OnPlayerTriggerEnter sends each collider to one check; that check bumps a counter in a
 * dictionary under a composed string key and reports the whole dictionary. Boost distance is
 * measured between a BoostPickUp call and the BoostFinish call after it. Obstacle, coin and
 * cabbage contacts zero the matching streak counters in distanceInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelStatistics : MonoBehaviour {

    /// <summary>
    /// Overwritten in Awake, so it points at the most recently awakened component.
    /// </summary>
    public static LevelStatistics instance;

    /// <summary>
    /// Total distance per boost id, summed over every BoostFinish in the run.
    /// </summary>
    Dictionary<int, int>             boostsDistance       = new Dictionary<int, int>();
    /// <summary>
    /// Count per obstacle key, where the key joins obstacle type, action and obstacle id.
    /// </summary>
    Dictionary<string, int>          obstaclesActionsCount = new Dictionary<string, int>();
    /// <summary>
    /// Count per collectable key: coins and cabbage use the item name alone, while boosts append
    /// the boost id.
    /// </summary>
    Dictionary<string, int>          collectCounts        = new Dictionary<string, int>();

    public bool boostUsed;

    public bool coins;

    public DistanceInfo distanceInfo = new DistanceInfo();
    public int          pickedUpBoostID;
    /// <summary>
    /// Distance for the boost in progress; BoostFinish adds to it, folds it into boostsDistance,
    /// then zeroes it.
    /// </summary>
    public int          currentBoostDistance;

    public int simpleDistance;
    /// <summary>
    /// passDistance truncated to int at pickup; BoostFinish measures the boost's distance from this
    /// baseline.
    /// </summary>
    int      startBoostDistance;

    /// <summary>
    /// Snapshot taken in Awake of whether the star record already met the unlock condition;
    /// CheckNextLevelUnlocked compares the current state against it.
    /// </summary>
    bool nextLocationUnlocked;

    void Awake(){
        instance = this;

        // OnDestroy removes this subscription; without that, the character would keep calling into
        // a destroyed component.
        Player.Contollers.character.OnTriggerEnter += OnPlayerTriggerEnter;

        QuestManager.instance.currentLevelQuest.ResetQuestProgress();
        // When the current quest is completed, obstacle quests tied to another location are
        // regenerated. This repeats until the quest is not an ObstacleQuest or targets this
        // level's id; the loop has no cap and ends only when GenerateNewLevelQuest yields such a
        // quest.
        var breakLoop = false;
        if (QuestManager.instance.currentLevelQuest.isCompleted) {
            while (!breakLoop) {
                if (!(QuestManager.instance.currentLevelQuest.bQuest is ObstacleQuest)) {
                    breakLoop = true;
                } else if ((QuestManager.instance.currentLevelQuest.bQuest as ObstacleQuest).locationID != LevelController.id) {
                    QuestManager.instance.GenerateNewLevelQuest();
                } else {
                    breakLoop = true;
                }
            }
        }

        // Takes the snapshot at start so that a change made during this run can be detected later.
        MarkForUnlockCheck();
    }

    void MarkForUnlockCheck() {
        if (GetConditionStarsToUnlock() <= UserData.instance.locations.GetRecord(LevelController.id)) {
            nextLocationUnlocked = true;
        }
    }

    /// <summary>
    /// Returns true only when the unlock state differs from the Awake snapshot. Example: with a
    /// condition of 3 stars, a record of 2 at start and 3 now gives true, while 3 at both times
    /// gives false.
    /// </summary>
    public bool CheckNextLevelUnlocked() {
        var isUnlocked = GetConditionStarsToUnlock() <= UserData.instance.locations.GetRecord(LevelController.id);

        //у уровней которые ниже по ид может быть меньшее кол-во звезд на открытие и они откроются раньше
        //но мы не можем им показать окно об открытии уровня, они уже открыты(проверили)
        if (isUnlocked == nextLocationUnlocked) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the star count needed by the first location below the under-construction id whose
    /// unlock condition names the current level, skipping the current level itself. With no match
    /// it returns int.MaxValue, so no record passes the &lt;= comparison.
    /// </summary>
    int GetConditionStarsToUnlock() {
        foreach (var l in LocationLibrary.instance.items) {
            if (l.id >= Controls.instance.underConstructionLocation)
                continue;

            if (l.unlockData.locationId == LevelController.id) {
                if (l.id == LevelController.id) {
                    continue;
                }
                return l.unlockData.count;
            }
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first component found. A collider carrying
    /// several of these components is therefore counted once: as an obstacle before cabbage, then
    /// coin, then boost.
    /// </summary>
    void OnPlayerTriggerEnter(Collider2D collider) {
        if (CheckObstacle(collider))
            return;
        if (CheckCabbage(collider))
            return;
        if (CheckCoin(collider))
            return;
        if (CheckBoost(collider))
            return;
    }

    /// <summary>
    /// Builds a key from the obstacle's type, the player's action and the obstacle id, increments
    /// its count and reports the full dictionary. Example: a breakable, non-movable obstacle with
    /// id 5 met while jumping gives the key "destroyablejump5".
    /// </summary>
    bool CheckObstacle(Collider2D collider) {
        var obstacle = collider.GetComponent<Obstacle>();
        if (obstacle != null) {
            var obstacleKey = string.Empty;
            // Movable takes precedence over breakable when choosing the type part of the key.
            if (obstacle.properties.isMovable) {
                obstacleKey += ObstacleQuest.ObstacleType.moving;
            } else {
                if (obstacle.properties.isBreakable) {
                    obstacleKey += ObstacleQuest.ObstacleType.destroyable;
                } else {
                    obstacleKey += ObstacleQuest.ObstacleType.undestroyable;
                }
            }

            PlayerStateController state = Player.Contollers.state;
            // A jumping player always records jump and keeps the obstacle-free streak.
            if (state.currentState == PlayerState.Jump) {
                obstacleKey += ObstacleQuest.ObstacleAction.jump;
            } else {
                // Compares the x positions of the obstacle and this component, both truncated to
                // int; equal values count as destruction.
                if ((int)collider.transform.position.x != (int)transform.position.x) {
                    if (!obstacle.properties.isJumpable) {
                        // On the rocket, a non-jumpable obstacle counts as destroyed.
                        if (Player.Contollers.boost.currentState == BoostState.OnRocket 
                            || Player.Contollers.boost.currentState == BoostState.OnRocket) {
                                obstacleKey += ObstacleQuest.ObstacleAction.destruction;
                                instance.ResetWithoutObstacleDistance();
                        } else {
                            // When the obstacle lies below this component's y, no action part is
                            // added and the obstacle-free streak is kept, so the key is only type
                            // plus id.
                            if(collider.transform.position.y >= transform.position.y){
                                if (!obstacle.properties.isBreakable) {
                                    obstacleKey += ObstacleQuest.ObstacleAction.dodge;
                                } else {
                                    obstacleKey += ObstacleQuest.ObstacleAction.destruction;
                                }
                                instance.ResetWithoutObstacleDistance();
                            }
                        }
                    } else {
                        // A jumpable obstacle met without jumping counts as destroyed.
                        obstacleKey += ObstacleQuest.ObstacleAction.destruction;
                        instance.ResetWithoutObstacleDistance();
                    }
                } else {
                    obstacleKey += ObstacleQuest.ObstacleAction.destruction;
                    instance.ResetWithoutObstacleDistance();
                }
            }

            obstacleKey += obstacle.id;

            if (!obstaclesActionsCount.ContainsKey(obstacleKey)) {
                obstaclesActionsCount.Add(obstacleKey, 1);
            } else {
                obstaclesActionsCount[obstacleKey]++;
            }

            // The whole dictionary is reported, so the counts are cumulative for the run.
            QuestManager.instance.ReportObstacleQuest(obstaclesActionsCount);
            return true;
        }
        return false;
    }

    bool CheckCoin(Collider2D collider) {
        var coin = collider.GetComponent<Coint>();
        if (coin != null) {
            // Zeroes the coin-free streak before counting the coin.
            ResetWithoutCoinsDistance();

            var cKey = CollectQuest.CollectItem.coins.ToString();
            if (!collectCounts.ContainsKey(cKey)) {
                collectCounts.Add(cKey, 1);
            } else {
                collectCounts[cKey]++;
            }
            QuestManager.instance.ReportCollectQuest(collectCounts);
            return true;
        }
        return false;
    }

    bool CheckCabbage(Collider2D collider) {
        var cabbage = collider.GetComponent<Cabage>();
        if (cabbage != null) {
            // Zeroes the cabbage-free streak before counting the cabbage.
            ResetWithoutCabbageDistance();

            var cKey = CollectQuest.CollectItem.cabbage.ToString();
            if (!collectCounts.ContainsKey(cKey)) {
                collectCounts.Add(cKey, 1);
            } else {
                collectCounts[cKey]++;
            }
            QuestManager.instance.ReportCollectQuest(collectCounts);
            return true;
        }
        return false;
    }

    bool CheckBoost(Collider2D collider) {
        var boost = collider.GetComponent<Boost>();
        if (boost != null) {
            // Boost id 3 gives "boost3", so each boost type is counted separately; boost pickups
            // reset no streak.
            var cKey = CollectQuest.CollectItem.boost + boost.id.ToString();
            if (!collectCounts.ContainsKey(cKey)) {
                collectCounts.Add(cKey, 1);
            } else {
                collectCounts[cKey]++;
            }
            QuestManager.instance.ReportCollectQuest(collectCounts);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Must come before BoostFinish; it stores the boost id and the baseline distance.
    /// </summary>
    public void BoostPickUp(int boostID) {
        pickedUpBoostID  = boostID;
        startBoostDistance = (int)Player.Contollers.character.passDistance;
    }

    public void BoostFinish() {
        // Example: pickup at 120 and finish at 185 add 65 here, and then to boostsDistance for
        // that id.
        currentBoostDistance += (int)Player.Contollers.character.passDistance - startBoostDistance;

        if (boostsDistance.ContainsKey(pickedUpBoostID)) {
            boostsDistance[pickedUpBoostID] += currentBoostDistance;
        }
        else {
            boostsDistance.Add(pickedUpBoostID, currentBoostDistance);
        }

        // Cleared so the next boost starts from zero.
        currentBoostDistance = 0;

        ReportDistanceQuest();
    }

    public void ResetWithoutObstacleDistance() {
        distanceInfo.withoutObstacleDistance = 0;
    }

    public void ResetWithoutCoinsDistance() {
        distanceInfo.withoutCoinsDistance = 0;
    }

    public void ResetWithoutCabbageDistance() {
        distanceInfo.withoutCabbageDistance = 0;
    }
    
    public void ReportDistanceQuest() {
        // Assigns the dictionary itself, not a copy, so distanceInfo also sees later boost
        // updates.
        distanceInfo.boostsDistance = boostsDistance;
        QuestManager.instance.ReportDistanceQuest(distanceInfo);
    }

    void OnDestroy() {
        // Mirrors the subscription made in Awake.
        Player.Contollers.character.OnTriggerEnter -= OnPlayerTriggerEnter;
    }
}
