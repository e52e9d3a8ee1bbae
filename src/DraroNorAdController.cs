/*
 * Passes the current level through UIController when PlayRewardedAd is called. It does this
 * through a delegate bound in Start after GarvotroManager is initialized; no ad is played here.
 */
using System;
using UnityEngine;

public class DraroNorAdController : Singleton<DraroNorAdController>
{
    private Action playerReward;

    void Start()
    {
        GarvotroManager.Instance.Init();
        playerReward = new Action(RewardPlayer);
    }

    public void PlayRewardedAd()
    {
        playerReward();
    }

    public void RewardPlayer()
    {
        Singleton<UIController>.Instance.PassLevelButtonEvent();
    }
}
