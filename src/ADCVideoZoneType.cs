/// <summary>
/// Kinds of video ad zone: None, Interstitial or V4VC, numbered 0 to 2.
/// </summary>
public enum ADCVideoZoneType
{
    None = 0,
    Interstitial = 1,
    V4VC = 2,
}
