/*
 * Wraps an ad network behind IMonetizationAdapter, so callers ask a MonetizationManager to
 * initialise, check readiness and show ads. TryShowAdd shows an ad only when the adapter is ready
 * and turns any exception into false. A rewarded ad that reports success also runs RewardAction.
 * UnityMonetizationAdapter implements the adapter on the Unity Advertisements API.
 */
using System;

namespace PelroTra.Monetization
{
    public enum AdvertisementType
    {
        Basic,
        Rewareded
    }

    public interface IMonetizationAdapter
    {
        bool Init();
        bool IsReady();
        bool ShowAdvertisement(AdvertisementType type);
    }

    public class MonetizationManager
    {
        private IMonetizationAdapter _adapter;

        public MonetizationManager(IMonetizationAdapter adapter)
        {
            _adapter = adapter;
        }

        public Action RewardAction { get; set; }

        public bool Init()
        {
            return _adapter.Init();
        }

        public bool IsReady()
        {
            return _adapter.IsReady();
        }

        /// <summary>
        /// Returns true only when the adapter was ready and reported the ad as shown; not-ready and
        /// failures both give false.
        /// </summary>
        public bool TryShowAdd(AdvertisementType type)
        {
            if (IsReady())
            {
                return ShowAdvertisementDontThrow(type);
            }

            return false;
        }

        public bool ShowAdvertisement(AdvertisementType type)
        {
            switch (type)
            {
                case AdvertisementType.Basic:
                    return _adapter.ShowAdvertisement(type);
                case AdvertisementType.Rewareded:
                    bool result = _adapter.ShowAdvertisement(type);
                    // RewardAction runs only after the adapter reports a successful rewarded ad.
                    if (result)
                    {
                        RewardAction.Invoke();
                    }
                    return result;
                // Any enum value outside the two cases throws, which ShowAdvertisementDontThrow
                // turns into false.
                default:
                    throw new Exception("Invalid AdvertisementType");
            }
        }

        public bool ShowAdvertisementDontThrow(AdvertisementType type)
        {
            bool result;
            try
            {
                result = ShowAdvertisement(type);
            }
            catch(Exception)
            {
                result = false;
            }

            return result;
        }
    }

    public class UnityMonetizationAdapter : IMonetizationAdapter
    {
        private string _gameId;

        public UnityMonetizationAdapter(string gameId)
        {
            _gameId = gameId;
        }

        public bool Init()
        {
            // The second argument turns on Unity Ads test mode.
            UnityEngine.Advertisements.Advertisement.Initialize(_gameId, true);
            return true;
        }

        public bool IsReady()
        {
            return UnityEngine.Advertisements.Advertisement.IsReady();
        }

        public bool ShowAdvertisement(AdvertisementType type)
        {
            // Show is called without a placement whatever the type, and success is reported as
            // soon as it returns.
            UnityEngine.Advertisements.Advertisement.Show();
            return true;
        }
    }
}
