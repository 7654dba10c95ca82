/*
 * Shows, relabels and closes a native Android dialog. Each method opens a handle to the Java
 * class, makes one static call with its arguments, and frees the handle when the using block ends.
 * The button type crosses to Java as its integer enum value, produced by the extension method
 * below.
 */
using UnityEngine;

public class AndroidDialog :IDialogInterface {
	public AndroidDialog(){}
	
	// メッセージのみのAPIダイアログを表示。OKボタンは自動で設定される
	public void Show(string message,PlatformDialog.Type buttonType){
		// A fresh handle is made per call and released right after the single static call.
		using (AndroidJavaClass plugin = new AndroidJavaClass("unity.plugins.dialog.NativeDialog")) 
		plugin.CallStatic("ShowDialog",message,buttonType.ToInt());
	}
	// タイトル付きのAPIダイアログを表示
	public void Show(string title,string message,PlatformDialog.Type buttonType){
		using (AndroidJavaClass plugin = new AndroidJavaClass("unity.plugins.dialog.NativeDialog")) 
		plugin.CallStatic("ShowDialog",title,message,buttonType.ToInt());
	}

	// ボタンのラベルを変更する
	public void SetButtonLabel(string positive){
		using (AndroidJavaClass plugin = new AndroidJavaClass("unity.plugins.dialog.NativeDialog")) 
		plugin.CallStatic("SetButtonLabel",positive);
	}
	
	public void SetButtonLabel(string positive,string negative){
		using (AndroidJavaClass plugin = new AndroidJavaClass("unity.plugins.dialog.NativeDialog")) 
		plugin.CallStatic("SetButtonLabel",positive,negative);
	}

	public void Dismiss(){
		using (AndroidJavaClass plugin = new AndroidJavaClass("unity.plugins.dialog.NativeDialog")) 
		plugin.CallStatic("Dismiss");
	}
}

public static class PlatformDialogTypeExtention{
	/// <summary>
	/// Plain cast to the enum's underlying integer, so Java receives the numeric value.
	/// </summary>
	public static int ToInt(this PlatformDialog.Type type){
		return ((int)type);
	}
}
