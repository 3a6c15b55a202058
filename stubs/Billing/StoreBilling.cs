// Stands in for the device's in-app billing service (the app store's purchase API) behind PriveLio.Store.IBillingMethod.
// Callbacks: Initialize answers null (ready; a real store passes an error text when it cannot start).
// Purchase answers null: not paid (a real store passes the product id once it is paid; this one never does).
// RestoreAllTransactions answers an empty array (nothing was ever bought). OpenStore and SearchStore open the
// app's store pages through Application.OpenURL. Nothing here can be set to pay.
using System;
using UnityEngine;
using PriveLio.Store;

public class StoreBilling:IBillingMethod{
	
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
		Application.OpenURL("market://details?id="+NativeInterface.GetBundleIdentifier());
	}
	
	public void SearchStore(string keyword){
		Application.OpenURL("market://search?q="+WWW.EscapeURL(keyword));
	}
	
}
