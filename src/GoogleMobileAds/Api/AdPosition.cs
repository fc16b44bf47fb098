/*
 * Where an ad is placed, top or bottom; banner views take it when created.
 */
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
    }
}
