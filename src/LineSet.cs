using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shows, hides, tints and blinks whichever of a MeshRenderer and RawImage the object carries;
/// Start caches them and the material, and either may be absent. setLineAttribute records the
/// state, blink flag and color, then setAttribute applies them. Hiding stops blinking, disables
/// both and resets the color. Showing sets the material color and then either starts a one-second
/// on/off blink or enables both.
/// </summary>
public class LineSet : MHGameObject {

	MeshRenderer mGetMeshRenderer;
	Material mGetMaterial;
	RawImage mGetRawImage;

	bool mSetState = false;
	const float mWAIT_TIMER = 1f;

	bool mSetTwinkle = false;
	int mCurrentColor = 0;
	void Start()
	{
		if (null != getTransform.GetComponent<MeshRenderer> ()) {
			mGetMeshRenderer = getTransform.GetComponent<MeshRenderer> ();
			mGetMaterial = mGetMeshRenderer.material;
		}
		if (null != getTransform.GetComponent<RawImage> ()) {
			mGetRawImage = getTransform.GetComponent<RawImage> ();
		}
	}
	public void setAttribute()
	{
		if (mSetState) {
			
			if (null != mGetMaterial) {
				mGetMaterial.color = LineController.getInstance.GetColorText (mCurrentColor);
			}
			if (mSetTwinkle) {
				// The coroutine is stopped by name before it is restarted, so repeated calls leave
				// a single blink loop running.
				StopCoroutine ("setTwinkle");
				StartCoroutine ("setTwinkle");
			} else {
				StopCoroutine ("setTwinkle");
				if (null != mGetMeshRenderer) {
					mGetMeshRenderer.enabled = true;
				}
				if (null != mGetRawImage) {
					mGetRawImage.enabled = true;
				}
			}
			MHDebug.LogError ("设置属性 !!!:"+mGetMaterial+"---"+mGetMeshRenderer+"---"+mGetRawImage);
		} else {
			StopCoroutine ("setTwinkle");
			if (null != mGetMeshRenderer) {
				mGetMeshRenderer.enabled = false;
			}
			if (null != mGetRawImage) {
				mGetRawImage.enabled = false;
			}
			mCurrentColor = 0;
		}
	}

	IEnumerator setTwinkle()
	{
		while (mSetTwinkle) {
			if (null != mGetMeshRenderer) {
				mGetMeshRenderer.enabled = true;
			}
			if (null != mGetRawImage) {
				mGetRawImage.enabled = true;
			}
			yield return new WaitForSeconds (mWAIT_TIMER);
			if (null != mGetMeshRenderer) {
				mGetMeshRenderer.enabled = false;
			}
			if (null != mGetRawImage) {
				mGetRawImage.enabled = false;
			}
			yield return new WaitForSeconds (mWAIT_TIMER);
			MHDebug.LogError ("设置闪烁 !!!:"+mGetMeshRenderer+"---"+mGetRawImage);
		}
	}

	public void setLineAttribute(int _state,int _twinkle,int _color)
	{
		mSetState = (_state > 0 ? true : false);
		mSetTwinkle = (_twinkle > 0 ? true : false);
		// The lowest color value offered while shown is kept: current 0 with 3 gives 3, then 2
		// gives 2, then 5 keeps 2; hiding resets it to 0.
		if (mCurrentColor == 0) {
			mCurrentColor = _color;
		}
		if (mCurrentColor > _color) {
			mCurrentColor = _color;
		}
		//Attribute
		setAttribute ();
	}
}
