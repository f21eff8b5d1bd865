using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Defines the Native Ad client interface.
    public interface INativeExpressAdClient
    {
        // Occurs when an ad completes loading.
        event EventHandler<EventArgs> OnAdLoaded;

        // Occurs when an ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when the user is about to return to the app after tapping on an ad.
        event EventHandler<EventArgs> OnAdOpening;

        // Occurs when the native ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Occurs when the native ad click caused the user to leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates an instance of the NativeExpressAdView class given the ad unit ID and an ad size.
        void CreateNativeExpressAdView(string adUnitId,
                          AdSize adSize,
                          AdPosition position);

        // Creates an instance of the NativeExpressAdView class given the ad unit ID, an ad size and
        // the position at which to place the top-left corner of the ad view.
        void CreateNativeExpressAdView(string adUnitId,
                          AdSize adSize,
                          int x,
                          int y);

        // Initiates a request to load an ad.
        void LoadAd(AdRequest request);

        // Shows this NativeExpressAdView.
        void ShowNativeExpressAdView();

        // Hides this NativeExpressAdView.
        void HideNativeExpressAdView();

        // Removes and disposes of this instance's ad view from the window. Useful for cleanup.
        void DestroyNativeExpressAdView();

    }
}
