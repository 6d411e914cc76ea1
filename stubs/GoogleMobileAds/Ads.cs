// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): a test ad network that loads at once; a shown interstitial closes at once; a shown rewarded video finishes, rewards, then closes; a static switch that only a test sets makes loads fail. What an ad would show is printed.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public enum AdSize
    {
        Banner,             // 320x50
        MediumRectangle     // 300x250
    }

    public abstract class Ad
    {
        // Set only by tests: every load fails.
        public static bool testFailLoads;

        public event Action OnAdLoaded;
        public event Action<string> OnAdFailedToLoad;
        public event Action OnAdClosed;

        bool isLoaded;

        public bool IsLoaded()
        {
            return isLoaded;
        }

        public void LoadAd(AdRequest request)
        {
            // The load finishes inside LoadAd, so handlers run before it returns. The real SDK
            // loads asynchronously.
            isLoaded = !testFailLoads;
            if (isLoaded)
                OnAdLoaded?.Invoke();
            else
                OnAdFailedToLoad?.Invoke("No fill");
        }

        protected void Close()
        {
            isLoaded = false;
            OnAdClosed?.Invoke();
        }
    }

    // Shows itself once loaded.
    public class BannerView : Ad
    {
        public AdSize size;

        public BannerView(AdSize size)
        {
            this.size = size;
            OnAdLoaded += Show;
        }

        public void Show()
        {
            Console.Out.WriteLine("Ad: banner shown (" + size + ")");
        }

        public void Hide()
        {
            Console.Out.WriteLine("Ad: banner hidden");
        }

        public void Destroy()
        {
            Console.Out.WriteLine("Ad: banner destroyed");
        }
    }

    public class InterstitialAd : Ad
    {
        public void Show()
        {
            Console.Out.WriteLine("Ad: interstitial shown");
            Close();
        }

        public void Destroy()
        {
            Console.Out.WriteLine("Ad: interstitial destroyed");
        }
    }

    public class RewardedAd : Ad
    {
        public event Action OnUserEarnedReward;

        public void Show()
        {
            Console.Out.WriteLine("Ad: rewarded video shown");
            OnUserEarnedReward?.Invoke();
            Close();
        }
    }
}
