// Stands in for the Google Mobile Ads plugin: AdSize, AdRequest and local clients of the plugin's
// client interfaces. The banner service shows a fixed-height banner; the interstitial service never fills.
using UnityEngine;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Api{
	
	public class AdSize{
		public static readonly AdSize Banner=new AdSize(320,50);
		/// <summary>Full screen width; a phone's banner height (50).</summary>
		public static readonly AdSize SmartBanner=new AdSize(0,50);
		
		public int Width{ get; private set; }
		public int Height{ get; private set; }
		
		public AdSize(int width,int height){
			Width=width;
			Height=height;
		}
	}
	
	public class AdRequest{
		public class Builder{
			public AdRequest Build(){
				return new AdRequest();
			}
		}
	}
	
}

namespace GoogleMobileAds.Common{
	
	/// <summary>
	/// Banner of a local ad service: LoadAd loads and shows it at once and reports FireAdLoaded.
	/// Its height in pixels is its AdSize height in points scaled to the screen (Screen.width / 320):
	/// 100 px on the 640-wide screen.
	/// </summary>
	public class BannerClient:IGoogleMobileAdsBannerClient{
		
		readonly IAdListener listener;
		public string AdUnitId;
		public AdSize Size;
		public AdPosition Position;
		public bool Loaded;
		public bool Visible;
		
		internal BannerClient(IAdListener listener){
			this.listener=listener;
		}
		
		public int HeightInPixels{
			get{ return Size==null?0:Size.Height*Screen.width/320; }
		}
		
		public void CreateBannerView(string adUnitId,AdSize adSize,AdPosition position){
			AdUnitId=adUnitId;
			Size=adSize;
			Position=position;
		}
		
		public void LoadAd(AdRequest request,bool slideBanner){
			Loaded=Visible=true;
			if(listener!=null){
				listener.FireAdLoaded();
			}
		}
		
		public void ShowBannerView(){
			Visible=Loaded;
		}
		
		public void HideBannerView(){
			Visible=false;
		}
		
		public void DestroyBannerView(){
			Loaded=Visible=false;
			Size=null;
		}
	}
	
	/// <summary>Interstitial of a local ad service that has no ad to fill: LoadAd fails with "No fill".</summary>
	public class InterstitialClient:IGoogleMobileAdsInterstitialClient{
		
		readonly IAdListener listener;
		public string AdUnitId;
		
		internal InterstitialClient(IAdListener listener){
			this.listener=listener;
		}
		
		public void CreateInterstitialAd(string adUnitId){
			AdUnitId=adUnitId;
		}
		
		public void LoadAd(AdRequest request,bool slideBanner){
			if(listener!=null){
				listener.FireAdFailedToLoad("No fill");
			}
		}
		
		public bool IsLoaded(){
			return false;
		}
		
		public void ShowInterstitial(){}
		
		public void DestroyInterstitial(){}
	}
	
}
