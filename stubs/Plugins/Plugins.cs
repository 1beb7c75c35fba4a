// Stand-ins for the game's plug-ins: the GoogleMobileAds types that src/GoogleMobileAds lacks (an ad service, not
// rebuilt: no network; a loaded ad shows at once and rewards), and the namespaces DG.Tweening (DOTween), SpriteGlow
// and Crosstales.RTVoice.Tool, which the game imports and uses nothing from.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type = "coins";
        public double Amount { get; set; }
    }

    public class MobileAds
    {
        public static string appId;

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
        }
    }

    /// <summary>
    /// LoadAd raises OnAdLoaded; Show raises OnAdOpening, OnAdStarted, OnAdRewarded (with RewardAmount) and
    /// OnAdClosed. Nothing leaves this machine.
    /// </summary>
    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd s_instance = new RewardBasedVideoAd();
        bool m_loaded;

        /// <summary>The amount the next reward carries.</summary>
        public double RewardAmount = 10;

        public static RewardBasedVideoAd Instance { get { return s_instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 67
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 67

        public bool IsLoaded()
        {
            return m_loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (request == null || string.IsNullOrEmpty(adUnitId))
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad unit" });
                }
                return;
            }
            m_loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public void Show()
        {
            if (!m_loaded)
            {
                return;
            }
            m_loaded = false;
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Amount = RewardAmount });
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}

namespace DG.Tweening
{
    /// <summary>Stand-in: imported by the game, nothing in it is used.</summary>
    public static class DOTween
    {
    }
}

namespace SpriteGlow
{
    /// <summary>Stand-in: imported by the game, nothing in it is used.</summary>
    public class SpriteGlowEffect : UnityEngine.MonoBehaviour
    {
    }
}

namespace Crosstales.RTVoice.Tool
{
    /// <summary>Stand-in: imported by the game, nothing in it is used.</summary>
    public class SpeechText : UnityEngine.MonoBehaviour
    {
    }
}
