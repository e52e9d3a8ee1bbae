/*
 * Copies an Adjust SDK attribution's seven string fields into a class marked serializable, so
 * Unity can serialize them as plain fields.
 */
using UnityEngine;

[System.Serializable]
public class GarvotroAdjustAttribution
{

    [SerializeField] public string trackerToken = "";
    [SerializeField] public string adgroup = "";
    [SerializeField] public string creative = "";
    [SerializeField] public string adid = "";
    [SerializeField] public string clickLabel = "";
    [SerializeField] public string network = "";
    [SerializeField] public string trackerName = "";

    /// <summary>
    /// Reads each field straight from attribution, so a null argument throws; a null source field
    /// replaces the empty-string default with null.
    /// </summary>
    public GarvotroAdjustAttribution(com.adjust.sdk.AdjustAttribution attribution)
    {
        this.trackerToken = attribution.trackerToken;
        this.adgroup = attribution.adgroup;
        this.creative = attribution.creative;
        this.adid = attribution.adid;
        this.clickLabel = attribution.clickLabel;
        this.network = attribution.network;
        this.trackerName = attribution.trackerName;
    }
}
