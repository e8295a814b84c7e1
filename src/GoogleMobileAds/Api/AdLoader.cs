/*
 * Declares gender values for ad requests and one native ad type, custom template.
 */
using GoogleMobileAds;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }

    public enum NativeAdType
    {
        CustomTemplate,
    }
}
