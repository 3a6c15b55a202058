/*
 * Static holder of shared helpers, one per service, reached from anywhere. Each field is null
 * until something assigns it.
 */
using UnityEngine;

namespace PriveLio
{
    public static class Context
    {
        public static PriveLio.PlatformContext BMPlatform;
        public static PriveLio.FacebookContext Facebook;
        public static PriveLio.UncleBillContext UncleBill;
        public static PriveLio.SocialPlatformContext SocialPlatformBase;
        public static ChartboostSDK.Chartboost ChartBoost;
        public static PriveLio.FlurryHelper Flurry;
        public static PriveLio.EtceteraHelper Etcetera;
    }
}
