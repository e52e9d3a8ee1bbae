/*
 * Assigns the player to an A/B test group once and keeps it in PlayerPrefs. Check2SaveGroupID
 * drives the flow: a stored group is reused without upload, a user with the first-run flag gets
 * group A, and anyone else is grouped on the client, either at once or after a short wait for a
 * server answer that arrives through ParseServerGroup. Both paths end in SaveGroupID. For a known
 * id, SaveGroupID sets CurrGroupID, the static UIABTest_GroupId and canEnterGame, then stores the
 * id and app version and can report the group. canEnterGame acts as a latch: once it is set, later
 * client or server assignments are ignored.
 */
using System.Collections;
using UnityEngine;
using Garvotro.GameLogic;

public class ABTestManager : JPSingletonMonoBehaviour<ABTestManager>
{
    public static bool isTestInterstitial = true;
    /// <summary>
    /// Starts at group E and is overwritten by SaveGroupID whenever a known group id is saved.
    /// </summary>
    public static int UIABTest_GroupId = GarvotroConstants.E_GROUP;
    public static bool isShowTutorial = false;
    public static bool isTestBByRetryCountView = true;

    #region Garvotro CODE

    /// <summary>
    /// Share of the 0 to 9999 hash range sent to group A: 10000 * 0.5 gives the threshold 5000.
    /// </summary>
    private float groupApercent = 0.5f;    //A分组的比例
    private float groupEpercent = 1f;    //ACD分组的比例
    /// <summary>
    /// Set only by SaveGroupID for a known group id; ClientSetGroup and ParseServerGroup do nothing
    /// once it is true.
    /// </summary>
    public bool canEnterGame = false;    //是否可以进游戏了
    public bool hasEnterGame = false;    //是否进过游戏了，用来判断是否弹出如何开启按钮的提示按钮。

    private int maxValue = 10000000;//0~9999999  总共一千万个值
    /// <summary>
    /// Modulus for the device hash, so bucket values run from 0 to 9999.
    /// </summary>
    private int calValuePercent = 10000;

    public int CurrGroupID;

    /// <summary>
    /// Seconds Check2ClientSetGroup waits for a server group before falling back to client
    /// grouping.
    /// </summary>
    private float TimeoutValue = 0.8f;

    private string GroupPrefs = "JP_GroupPrefs";
    private string AppVersionPrefs = "JP_APPVersionPrefs";

    private string GroupNameIDA = "A";
    private string GroupNameIDB = "B";
    private string GroupNameIDC = "C";
    private string GroupNameIDD = "D";

    //是否使用服务器分组
    private bool isUseServerGroup = false;


    /// <summary>
    /// 第一时间尝试保存groupID
    /// </summary>
    /// <returns></returns>
    public bool Check2SaveGroupID()
    {
        // Returns true only when a user with the first-run flag is put in group A; the reuse,
        // waiting and client-grouping paths all return false.
        int localGroupId = GetGroupID();
        Debug.Log("local 当前分组id : " + localGroupId);
        // 0 is GetGroupID's default and means nothing is stored yet.
        if (localGroupId == 0)
        {
            //②此时如果用户之前没有过分组：
            Debug.Log("该用户之前没有过分组");
            //1.如果该用户是老用户，则存储分组值为A分组的分组值[1]
            if(GarvotroUtils.GetPlayerPrefsIntByKey("Garvotro_First_RUN_FLAG", 0) == 1)
            {
                Debug.Log("老用户");
                CurrGroupID = GarvotroConstants.A_GROUP;
                // The client flag set to true makes the upload report "Client_A".
                SaveGroupID(CurrGroupID, true);
                return true;
            }

            //2.如果不是老用户，需要做新分组
            Debug.Log("不是老用户，需要新分组");
            // The coroutine is started by its method name as a string, so renaming
            // Check2ClientSetGroup would stop the fallback from running.
            if (isUseServerGroup)
            {
                //①如果开启了服务器分组：
                Debug.Log("不是老用户，等服务器分组.");
                //如果客户端开启了服务器分组，则在等服务器分组值，hold住游戏外部跳转。如果等到时间了还没有服务器分组返回，则走客户端分组。
                StartCoroutine("Check2ClientSetGroup");
                return false;
            }

            //②如果没开服务器分组
            //则直接走客户端分组
            Debug.Log("服务器分组没开，直接走本地分组");
            ClientSetGroup();
            return false;
        }
        else
        {
            //③此时如果用户之前分过组了
            //如果用户之前分过组了，则直接走之前的分组。
            Debug.Log("该用户之前分过组了。直接走之前的分组。");
            // Re-saving without upload refreshes CurrGroupID, UIABTest_GroupId, canEnterGame and
            // the stored app version for this session.
            SaveGroupID(localGroupId, false, false);
            return false;
        }
    }

    private IEnumerator Check2ClientSetGroup()
    {
        Debug.Log("等服务器返回数据呢");
        // If ParseServerGroup saves a group during this wait, canEnterGame is already true and the
        // fallback below returns at once.
        yield return new WaitForSeconds(TimeoutValue);

        //走到这则证明 服务器分组没返回，走本地分组
        Debug.Log("等到时间了，服务器分组还没回来，走本地分组");
        ClientSetGroup();
    }

    /// <summary>
    /// 如果客户端分组
    /// </summary>
    private void ClientSetGroup()
    {
        if(canEnterGame)
        {
            Debug.Log("已经进游戏了，客户端不用分组了");
            return;
        }

        int groupId = 0;

        string deviceId = GarvotroUtils.GetDeviceId();
        Debug.Log("客户端分组，拿到的deviceId : " + deviceId);

        // The device id may hold several comma-separated values; the first non-empty one is the
        // one hashed.
        string[] arr = deviceId.Split(',');
        string notnullDeviceId = "";
        for (int i = 0; i < arr.Length; i++)
        {
            if (!string.IsNullOrEmpty(arr[i]))
            {
                notnullDeviceId = arr[i];
                break;
            }
        }
        Debug.Log("客户端分组了，01 notnullDeviceId : " + notnullDeviceId);

        // Only an empty id reaches GenerateRandomNumber(32); any non-empty id is hashed as it is.
        if (notnullDeviceId.Length < 32 && string.IsNullOrEmpty(notnullDeviceId))
        {
            notnullDeviceId = OrangeUtilsTools.GenerateRandomNumber(32);
        }

        Debug.Log("客户端分组了，02 notnullDeviceId : " + notnullDeviceId);

        ulong hashResult = OrangeUtilsTools.StringToHashValue(notnullDeviceId);

        Debug.Log("客户端分组了，02 hashResult : " + hashResult);

        // Example: a hash of 1234567 leaves 4567, which is below 5000 and lands in A; a remainder
        // of 7890 lands in E.
        hashResult = hashResult % (ulong)calValuePercent;

        Debug.Log("客户端分组了，值 : " + hashResult);

        // With maxValue * groupEpercent at 10000000, every remainder from 5000 to 9999 passes the
        // second test, so client grouping yields only A or E and groupId never stays 0.
        if (hashResult < ( calValuePercent * groupApercent))
        {
            groupId = GarvotroConstants.A_GROUP;
        }
        else if(hashResult < (maxValue * groupEpercent))
        {
            groupId = GarvotroConstants.E_GROUP;
        }

        Debug.Log("客户端分组了，分到了 : " + groupId);
        SaveGroupID(groupId, true);
    }

    public void ParseServerGroup(string _serverGroupStr)
    {
        if(!isUseServerGroup)
        {
            //客户端没开使用服务器分组，则不处理，直接return
            Debug.Log("不使用服务器分组，直接return");
            return;
        }

        if (canEnterGame)
        {
            //如果已经进游戏了，则不处理服务端分组数据。
            Debug.Log("已经进游戏了，不用处理服务端的分组了");
            return;
        }

        // Only "A" and "B" parse; any other string gives 0 and falls back to client grouping.
        int groupId = GetGroupIdIntByString(_serverGroupStr);
        if(groupId == 0)
        {
            //解析服务器分组失败
            Debug.Log("解析服务器分组失败，走客户端分组");
            ClientSetGroup();
            return;
        }

        Debug.Log("服务器分组了，分组id为： " + groupId);
        // With the client flag false, the upload uses the bare server name.
        SaveGroupID(groupId, false);
    }

    /// <summary>
    /// 保存分组
    /// </summary>
    /// <param name="_groupID"></param>
    public void SaveGroupID(int _groupID, bool _isClientSetGroup = false, bool _isNeedUpload = true)
    {
        Debug.Log("保存当前分组，分组ID为：" + _groupID);
        // Unknown ids, including 0, skip this block, so canEnterGame stays false, yet they are
        // still written to PlayerPrefs below.
        if ( _groupID == GarvotroConstants.A_GROUP || _groupID == GarvotroConstants.B_GROUP || _groupID == GarvotroConstants.C_GROUP || _groupID == GarvotroConstants.D_GROUP || _groupID == GarvotroConstants.E_GROUP)
        {

            CurrGroupID = _groupID;

            ABTestManager.UIABTest_GroupId = _groupID;
            Debug.Log("UIABTest_GroupId 分组 : " + ABTestManager.UIABTest_GroupId);

            canEnterGame = true;
        }
        GarvotroUtils.SavePlayerPrefsIntByKeyValue(GroupPrefs, _groupID);

        if (_isNeedUpload)
        {
            uploadGroup2Server(_groupID, _isClientSetGroup);
        }

        Debug.Log("app version : " + Application.version);
        // Stored on every save, including when an existing group is reused.
        GarvotroUtils.SavePlayerPrefsStringByKeyValue(AppVersionPrefs, Application.version);
    }

    private void uploadGroup2Server(int _groupID, bool _isClientSetGroup)
    {
        string groupStr = "";
        if (_isClientSetGroup)
        {
            // Client-made groups are reported as "Client_A" through "Client_E".
            groupStr = GetGroupIdIntByString(_groupID);
            Debug.Log("自行分组了，上报分组:" + groupStr);
        }
        else
        {
            // Server-made groups are reported as "A" or "B"; C, and any id without a case, are
            // reported as "A".
            groupStr = GetServerGroupIdIntByString(_groupID);
            Debug.Log("用的服务器的分组，上报分：" + groupStr);
        }
        
        GarvotroUtils.SendGroup2Server(groupStr);
    }

    /// <summary>
    /// 从服务器拿到的groupstr中解析分组id
    /// </summary>
    /// <param name="_stringId"></param>
    /// <returns></returns>
    private int GetGroupIdIntByString(string _stringId)
    {
        if (_stringId.Equals(GroupNameIDA))
        {
            return GarvotroConstants.A_GROUP;
        }
        else if (_stringId.Equals(GroupNameIDB))
        {
            return GarvotroConstants.B_GROUP;
        }
        else
        {
            // Matching is exact and case-sensitive, so "a" or " A" also yields 0.
            return 0;
        }
    }

    /// <summary>
    /// 将分组id返回转成上传的string
    /// </summary>
    /// <param name="_intId"></param>
    /// <returns></returns>
    private string GetGroupIdIntByString(int _intId)
    {
        // Ids outside the five groups fall back to "Client_A".
        string groupIdStr = "Client_A";
        switch (_intId)
        {
            case GarvotroConstants.A_GROUP:
                groupIdStr = "Client_A";
                break;
            case GarvotroConstants.B_GROUP:
                groupIdStr = "Client_B";
                break;
            case GarvotroConstants.C_GROUP:
                groupIdStr = "Client_C";
                break;
            case GarvotroConstants.D_GROUP:
                groupIdStr = "Client_D";
                break;
            case GarvotroConstants.E_GROUP:
                groupIdStr = "Client_E";
                break;
        }
        return groupIdStr;
    }

    /// <summary>
    /// 将服务器分组id返回转成上传的string
    /// </summary>
    /// <param name="_intId"></param>
    /// <returns></returns>
    private string GetServerGroupIdIntByString(int _intId)
    {
        string groupIdStr = GroupNameIDA;
        switch (_intId)
        {
            case GarvotroConstants.A_GROUP:
                groupIdStr = GroupNameIDA;
                break;
            case GarvotroConstants.B_GROUP:
                groupIdStr = GroupNameIDB;
                break;
            case GarvotroConstants.C_GROUP:
                groupIdStr = GroupNameIDA;
                break;
        }
        return groupIdStr;
    }

    /// <summary>
    /// 获取当前分组id
    /// </summary>
    /// <returns></returns>
    public int GetGroupID()
    {
        // Returns 0 when no group has ever been stored.
        return GarvotroUtils.GetPlayerPrefsIntByKey(GroupPrefs, 0);
    }

    #endregion
}
