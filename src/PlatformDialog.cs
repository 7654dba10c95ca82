using System;
using UnityEngine;

/// <summary>
/// Native dialog facade. It shows the dialog through the platform's IDialogInterface and keeps
/// the callbacks; the native side answers with UnitySendMessage to this object ("PlatformDialog")
/// calling OnSubmit or OnCancel.
/// </summary>
public class PlatformDialog : MonoBehaviour {
	// The number is what the native side receives (PlatformDialogTypeExtention.ToInt).
	public enum Type {
		SubmitOnly,
	}

	private static PlatformDialog s_instance;
	private IDialogInterface m_dialog;
	private Action m_onSubmit;
	private Action m_onCancel;

	private static PlatformDialog Instance {
		get {
			if (s_instance == null) {
				s_instance = new GameObject("PlatformDialog").AddComponent<PlatformDialog>();
#if UNITY_IOS
				s_instance.m_dialog = new iOSDialog();
#else
				s_instance.m_dialog = new AndroidDialog();
#endif
			}
			return s_instance;
		}
	}

	public static void SetButtonLabel(string positive, string negative) {
		Instance.m_dialog.SetButtonLabel(positive, negative);
	}

	public static void Show(string title, string message, Type type, Action onSubmit, Action onCancel) {
		Instance.m_onSubmit = onSubmit;
		Instance.m_onCancel = onCancel;
		Instance.m_dialog.Show(title, message, type);
	}

	// ネイティブ側からのコールバック
	public void OnSubmit(string message) {
		if (m_onSubmit != null) {
			m_onSubmit();
		}
	}

	public void OnCancel(string message) {
		if (m_onCancel != null) {
			m_onCancel();
		}
	}
}
