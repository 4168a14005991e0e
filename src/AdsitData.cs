/// <summary>
/// Holds the ad site name and request timestamp that JsonUtility parses out of an ad SDK callback
/// string.
/// </summary>
[System.Serializable]
public class AdsitData
{
    public string adSite;
    public long adReqTime;
}
