// Stand-in for the Adjust SDK's attribution record (com.adjust.sdk.AdjustAttribution): its fields.
namespace com.adjust.sdk
{
    public class AdjustAttribution
    {
        public string trackerToken, trackerName, network, adgroup, creative, clickLabel, adid;
    }
}
