// Stand-in for the Google Mobile Ads plug-in (no network): banners and interstitials log what they do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize("Banner");

		readonly string mName;

		AdSize(string name)
		{
			mName = name;
		}

		public override string ToString()
		{
			return mName;
		}
	}

	public class AdRequest
	{
		public const string TestDeviceSimulator = "SIMULATOR";

		readonly List<string> mTestDevices;

		AdRequest(List<string> testDevices)
		{
			mTestDevices = testDevices;
		}

		public class Builder
		{
			readonly List<string> mTestDevices = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				mTestDevices.Add(deviceId);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(new List<string>(mTestDevices));
			}
		}
	}

	public class BannerView
	{
		readonly string mUnitId;
		readonly AdSize mSize;
		readonly AdPosition mPosition;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			mUnitId = adUnitId;
			mSize = adSize;
			mPosition = position;
		}

		/// <summary>
		/// Only logs the position. The plug-in's BannerView requests an ad and shows it at that
		/// position, whereas Hide and Destroy in this stub also only log.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			Debug.Log("BannerView.LoadAd " + mPosition);
		}

		public void Hide()
		{
			Debug.Log("BannerView.Hide " + mPosition);
		}

		public void Destroy()
		{
			Debug.Log("BannerView.Destroy " + mPosition);
		}
	}

	public class InterstitialAd
	{
		readonly string mUnitId;
		bool mLoaded;

		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId)
		{
			mUnitId = adUnitId;
		}

		// Loads at once, so OnAdFailedToLoad is never raised.
		public void LoadAd(AdRequest request)
		{
			Debug.Log("InterstitialAd.LoadAd " + mUnitId);
			mLoaded = true;
		}

		public bool IsLoaded()
		{
			return mLoaded;
		}

		// The viewer closes it at once.
		public void Show()
		{
			Debug.Log("InterstitialAd.Show");
			if (OnAdClosed != null)
			{
				OnAdClosed(this, EventArgs.Empty);
			}
		}

		public void Destroy()
		{
			Debug.Log("InterstitialAd.Destroy");
			mLoaded = false;
		}
	}
}
