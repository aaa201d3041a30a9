// Stand-in for Google Mobile Ads (GoogleMobileAds) and AppsFlyer (AppsFlyerSDK): src only imports the namespaces.
namespace GoogleMobileAds { }
namespace AppsFlyerSDK { }
