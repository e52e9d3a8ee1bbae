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
        GarvotroManager.Instance.PlayRewardAd("Passlevel", playerReward);
    }

    /// <summary>
    /// Granting the reward passes the current level.
    /// </summary>
    public void RewardPlayer()
    {
        Singleton<UIController>.Instance.PassLevelButtonEvent();
    }
}
