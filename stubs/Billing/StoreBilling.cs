// Stands in for the device's in-app billing service (the app store's purchase API) behind PriveLio.Store.IBillingMethod.
// Callbacks: Initialize answers null (ready; a real store passes an error text when it cannot start).
// Purchase answers null: not paid (a real store passes the product id once it is paid; this one never does).
// RestoreAllTransactions answers an empty array (nothing was ever bought). OpenStore and SearchStore open the
// store's pages (Google Play or Amazon Appstore) through Application.OpenURL. Nothing here can be set to pay.
using System;
using UnityEngine;
using PriveLio;
using PriveLio.Store;

public class StoreBilling:IBillingMethod{
	
	readonly PlatformContext.StoreType store;
	
	public StoreBilling(PlatformContext.StoreType store){
		this.store=store;
	}
	
	public void Initialize(Action<string> callback){
		if(callback!=null){
			callback(null);
		}
	}
	
	public void Dispose(){}
	
	public void Purchase(string productIdentifier,bool consumable,Action<string> callback){
		if(callback!=null){
			callback(null);
		}
	}
	
	public void RestoreAllTransactions(Action<string[]> callback){
		if(callback!=null){
			callback(new string[0]);
		}
	}
	
	public void OpenStore(){
		string id=NativeInterface.GetBundleIdentifier();
		Application.OpenURL(store==PlatformContext.StoreType.AmazonStore?"amzn://apps/android?p="+id:"market://details?id="+id);
	}
	
	public void SearchStore(string keyword){
		string q=WWW.EscapeURL(keyword);
		Application.OpenURL(store==PlatformContext.StoreType.AmazonStore?"amzn://apps/android?s="+q:"market://search?q="+q);
	}
	
}
