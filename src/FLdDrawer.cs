/*
 * Each frame, FLdDrawer updates the field object and shows its meshes only if the object was
 * flagged visible, then clears the flag, so the flag must be set again every frame for the meshes
 * to stay shown.
 */
using UnityEngine;

public class FLdDrawer : MonoBehaviour {

	public FldObject m_fld = null;

	void SetVisible(GameObject obj, bool sw)
	{
		MeshRenderer r = obj.GetComponent<MeshRenderer>();
		if (r!=null)
		{
			r.enabled = sw;
		}
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			SetVisible(obj.transform.GetChild(i).gameObject, sw);
		}
	}

	// Update is called once per frame
	void Update () {
		if (m_fld!=null)
		{ 
			if (m_fld.m_visible)
			{
				m_fld.Update ();
			}

			SetVisible (gameObject, m_fld.m_visible);

			m_fld.m_visible = false;
		}
	}
}
