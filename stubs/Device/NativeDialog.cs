// Stands in for the device's native alert dialog: Show opens one that waits until the host answers it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeDialog{
	
	public class Pending{
		public string title, message, ok, cancel;
		public Action<bool> callback;
	}
	
	static readonly List<Pending> open=new List<Pending>();
	
	static NativeDialog(){
		Engine.onReset+=open.Clear;
	}
	
	/// <summary>Opens a dialog over any open one; cancel may be null (one button).</summary>
	public static void Show(string title,string message,string ok,string cancel,Action<bool> callback){
		open.Add(new Pending{title=title,message=message,ok=ok,cancel=cancel,callback=callback});
	}
	
	/// <summary>The topmost open dialog, or null.</summary>
	public static Pending Current{
		get{ return open.Count==0?null:open[open.Count-1]; }
	}
	
	/// <summary>Presses the topmost dialog's ok (true) or cancel (false) button: closes it, then calls its callback.</summary>
	public static void Answer(bool ok){
		Pending dialog=Current;
		if(dialog==null){
			return;
		}
		open.Remove(dialog);
		if(dialog.callback!=null){
			dialog.callback(ok);
		}
	}
	
}
