/*
 * Flips a camera's image vertically by multiplying its projection by a y-negating scale each
 * frame, and reverses backface culling only while it renders.
 */
using UnityEngine;

public class InvertCamera : MonoBehaviour
{
	Matrix4x4 m_mtx = Matrix4x4.Scale(new Vector3(1, -1, 1));

	// カメラ設定前
	void OnPreCull()
	{
		//ワールド行列とプロジェクション行列をリセットする
		GetComponent<Camera>().ResetWorldToCameraMatrix();
		GetComponent<Camera>().ResetProjectionMatrix();

		//Y軸反転する行列を掛ける
		GetComponent<Camera>().projectionMatrix = GetComponent<Camera>().projectionMatrix * m_mtx;
	}

	// カメラ設定直後
	void OnPreRender()
	{
		// Negating y reverses triangle winding, so culling is inverted to keep front faces
		// visible.
		GL.SetRevertBackfacing(true);
	}

	// カメラ設定終了直後
	void OnPostRender()
	{
		//反転を解除
		GL.SetRevertBackfacing(false);
	}
}
