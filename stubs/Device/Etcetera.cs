// Stands in for the Etcetera device plugin: share sheet, camera, photo album and the review prompt.
// It records the shares it was asked for (cleared on Engine.onReset); photos answer a blank 256x256 texture.
// The review prompt is a NativeDialog whose "Yes" sends "alertButtonClicked" and whose "No" sends
// "alertButtonCancled" to the object given to InitAskForReview.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Etcetera{
	
	public static readonly List<(string subject,string message)> shares=new List<(string,string)>();
	public static GameObject reviewTarget;
	
	static Etcetera(){
		Engine.onReset+=delegate(){
			shares.Clear();
			reviewTarget=null;
		};
	}
	
	public static void ShowShare(string subject,string message){
		shares.Add((subject,message));
	}
	
	public static void TakePhoto(Action<Texture2D> callback){
		Photo(callback);
	}
	
	public static void ChoosePhotoAlbum(Action<Texture2D> callback){
		Photo(callback);
	}
	
	static void Photo(Action<Texture2D> callback){
		if(callback!=null){
			callback(new Texture2D(256,256));
		}
	}
	
	public static void InitAskForReview(GameObject target){
		reviewTarget=target;
	}
	
	public static void AskForReview(string title,string message){
		GameObject target=reviewTarget;
		NativeDialog.Show(title,message,"Yes","No",delegate(bool yes){
			if(target!=null){
				target.SendMessage(yes?"alertButtonClicked":"alertButtonCancled");
			}
		});
	}
	
}
