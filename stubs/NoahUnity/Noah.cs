// Stand-in for the Noah ad service (NoahUnity.Noah): no ad server is reached. It prints what it would show
// and keeps its state: connected after Connect, one banner shown or not, no offer to make.
using UnityEngine;

namespace NoahUnity
{
	public sealed class Noah
	{
		public enum BannerEffect { NONE }
		public enum BannerSize { BANNER_320X50 }
		public enum Orientation { LANDSCAPE, ALL }

		public static Noah Instance { get; } = new Noah();

		bool connecting;
		BannerEffect bannerEffect = BannerEffect.NONE;
		bool bannerShown;

		Noah() { }

		/// <summary>接続する (AppNoahHandler.CommitAndConnect から)</summary>
		public void Connect(string appId, string secretKey)
		{
			Debug.Log("Noah: connect (app " + appId + ")");
			connecting = true;
		}

		public bool IsConnecting() { return connecting; }

		/// <summary>オファーは無い (広告サーバーが無い)</summary>
		public bool GetOfferFlag() { return false; }

		public void SetBannerEffect(BannerEffect effect) { bannerEffect = effect; }

		/// <summary>バナーの大きさ (種類の名前の 幅X高さ)</summary>
		public Vector2 GetBannerSize(BannerSize size)
		{
			var wh = size.ToString().Substring("BANNER_".Length).Split('X');
			return new Vector2(float.Parse(wh[0]), float.Parse(wh[1]));
		}

		public void ShowBannerView(BannerSize size, float x, float y)
		{
			bannerShown = true;
			Debug.Log("Noah: banner " + size + " at (" + x + ", " + y + "), effect " + bannerEffect);
		}

		public void CloseBanner()
		{
			if (bannerShown) Debug.Log("Noah: close banner");
			bannerShown = false;
		}

		public void BannerWall(Orientation orientation) { Debug.Log("Noah: banner wall (" + orientation + ")"); }

		public void Offer(string userId, Orientation orientation) { Debug.Log("Noah: offer wall for user " + userId + " (" + orientation + ")"); }
	}
}
