/*
 * Offers the same dialog calls as the Android version, but every method here returns without doing
 * anything.
 */
using UnityEngine;

public class iOSDialog : IDialogInterface {
	public iOSDialog(){}

	public void Show(string message,PlatformDialog.Type buttonType){

	}
	
	public void Show(string title,string message,PlatformDialog.Type buttonType){

	}

	public void SetButtonLabel(string positive){

	}
	
	public void SetButtonLabel(string positive,string negative){

	}

	public void Dismiss(){

	}
}
