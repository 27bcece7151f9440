/*
 * Picks and builds the advertising service from the environment's "ads-provider-type" value, so
 * env must be set before Initialize runs, and exposes the result through adsService. Demo and Free
 * services are built directly, while the TopOn manager is first given the environment and
 * initialized.
 */
using System;
using Mmo;
using UnityEngine;

public class AdsCfg
{
    private IEnvironment _env;

    public IEnvironment env
    {
        get { return _env; }
        set { _env = value; }
    }

    public AdsServiceLike adsService { get; private set; }

    public void Initialize()
    {
        var adsProvider = EnumUtils.Parse(_env["ads-provider-type"], default(AdsProvider));
        Debug.LogFormat("[Ads] using provider: {0}", adsProvider);

        AdsServiceLike service = null;

        if (adsProvider == AdsProvider.Demo)
        {
            service = new DemoAdsService();
        }
        else if (adsProvider == AdsProvider.Free)
        {
            service = new FreeAdsService();
        }
        else if (adsProvider == AdsProvider.TopOn)
        {
            var toponAdManager = new ToponAdManager();
            toponAdManager.environment = env;
            toponAdManager.Initialize();
            service = toponAdManager;
        }
        else
        {
            // Any provider other than the three handled ones aborts Initialize before adsService
            // is assigned.
            throw new Exception(string.Format("Not found AdsProvider {0}", adsProvider));
        }

        this.adsService = service;
    }
}
