/*
 * Holds game-wide flags and counters: a retry counter that raises canShowRetryVideoFlg, no-ads
 * popup counts and timestamps. It also has helpers that read the A/B group set by ABTestManager or
 * a stored hint-cost switch.
 */
using System;
using UnityEngine;
using Garvotro.GameLogic;

public class OrangeLogicManager : JPSingletonMonoBehaviour<OrangeLogicManager>
{
    #region NEW LOGIC

    //两个开关
    public bool isRetryCountViewOpen = true;  // 安卓乙组：达到重试次数弹视频弹框！ 重试次数view开关，默认为打开
    public int RetryClickCountDefine = 2;   // 用户点击重试次数，默认是2次

    public float AutoCloseRetryTime = 5;    //不看视频关闭弹框的时间

    public bool hasFirstLoadedNative;

    public float NativeWidth;

    public float NativeHeight;

    public bool isAndroidOpenIAP;

    private int RetryCountTotal = 0;
    public bool canShowRetryVideoFlg = false;

    /// <summary>
    /// 检测是显示红框还是激励视频框
    /// </summary>
    public void Check2ShowRetryView()
    {
        if(!isRetryCountViewOpen)
        {
            Debug.Log("【达到重试次数弹视频弹框】功能没开");
            return;
        }

        // Counts only while the feature is on. With the default of 2, the second retry resets the
        // count to 0 and sets the flag, and the third starts again at 1. A define of 0 or less is
        // never matched, since the count is at least 1 here.
        ++RetryCountTotal;
        Debug.Log("重试按钮点击次数增加，RetryCountTotal : " + RetryCountTotal);
        if (RetryCountTotal == RetryClickCountDefine)
        {
            Debug.Log("重试按钮点击两次了，要展示 重试激励视频弹框 面板");
            // Clearing must come before setting the flag, because ClearRetryCountTimes also clears
            // it.
            ClearRetryCountTimes();
            canShowRetryVideoFlg = true;
        }
        
    }

    public void ClearRetryCountTimes()
    {
        RetryCountTotal = 0;
        canShowRetryVideoFlg = false;
    }

    #endregion

    #region No ads Share

    public int GARVOTRO_NOADSPOPUP_ALLTIMES = 3;//累计加速弹框总次数
    public int noadsShowTimesCount = 0;//累计弹出用来加速弹框的次数
    public int noadsPerShowTimesCount;//单次累计次数，不存储，普通属性

    //启动云游戏的时间，用来计算游戏启动用时。
    public DateTime LaunchStartTime;

    //进top界面的时间，用来计算这个界面的停留时长。
    public DateTime EnterTopSceneTime;

    #endregion

    public string GetSelectSceneNameByGroup()
    {
        // Always "Top_D", whatever the group.
        return "Top_D";
    }

    public bool isNormalReleaseStage()
    {
        // True only for groups A and B; C, D and E give false.
        if(ABTestManager.UIABTest_GroupId == GarvotroConstants.A_GROUP || ABTestManager.UIABTest_GroupId == GarvotroConstants.B_GROUP)
        {
            return true;
        }

        return false;
    }

    public int canCostGold2ShowHintDefaultValue = 1;   //金币80%功能时候用，提示按钮消耗金币购买开关，默认值1可以打开 TmpCoin20Percent

    /// <summary>
    /// 是否使用金币80%功能购物
    /// </summary>
    /// <returns></returns>
    public bool GetcanCostGold2ShowHint()
    {
        int boolInt = 1;
        // TryParse sets boolInt to 0 on failure, so it is reset to 1. A stored "0" returns false,
        // while a missing key or unparsable text such as "x" returns true.
        if (!int.TryParse(GarvotroUtils.GetPlayerPrefsStringByKey("canCostGold2ShowHintKey", canCostGold2ShowHintDefaultValue.ToString()), out boolInt))
        {
            boolInt = 1;
        }

        if (boolInt != 1)
        {
            return false;
        }

        return true;
    }
}
