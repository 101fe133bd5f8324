/*
 * Animates a distance overlay between two world points and places it on the UI. drawLineDis sets
 * the target endpoints and color. update must be called each frame, after start has cached the
 * text image's position and scale and the line image's size. It eases the current values toward
 * the targets, then projects them through LineUI to position, rotate, stretch and label the line
 * image. The overlay is reparented between two UI parents according to LineUI.mIsChangeView.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// @using \page 线UI显示
/// @details 文件: Scripts/GameObject/LineTool/LineDis.cs \n
public class LineDis : MHGameObject {

	Vector3 mStartVec;//开始位置
	Vector3 mEndVec;//结束位置
	Color mColor;//线的颜色
	Vector3 mCurrentStartVec;//当前开始位置
	Vector3 mCurrentEndVec;//当前结束位置
	Color mCurrentColor;//当前线颜色

	public RectTransform mLine_Dis;
	public RectTransform mLine_Image;
	public RectTransform mText_Image;
	Vector2 mText_Image_Pos;
	Vector3 mText_Image_Scale;
	Vector2 mLine_Image_SizeData;
	public Text mText;

	bool mLineDis = false;
	int mTimer = 0;
	/// <summary>
	/// Number of update steps one approach takes. The step factor is 1/(12 - mTimer), so it runs
	/// 1/12, 1/11, ... up to 1/1 on the twelfth step, which lands exactly on the target; the next
	/// step snaps and clears mLineDis.
	/// </summary>
	int mLineLerpTimer = 12;
	float mDic = 0f;
	Vector3 mProVector3;

	// Use this for initialization
	public void start () {

		mText_Image_Pos = mText_Image.anchoredPosition;
		mText_Image_Scale = mText_Image.localScale;
		mLine_Image_SizeData = mLine_Image.sizeDelta;
	}
	
	// Update is called once per frame
	public void update () {

		if (mLineDis) {

			if (mTimer < mLineLerpTimer) {
				int mLerpTimer = mLineLerpTimer - mTimer;

				mCurrentStartVec = Vector3.Lerp (mCurrentStartVec, mStartVec, 1f / mLerpTimer);
				mCurrentEndVec = Vector3.Lerp (mCurrentEndVec, mEndVec, 1f / mLerpTimer);
				mCurrentColor = Color.Lerp (mCurrentColor, mColor, 1f / mLerpTimer);

				mTimer += 1;
			} else {
				mCurrentStartVec = mStartVec;
				mCurrentEndVec = mEndVec;
				mCurrentColor = mColor;

				mLineDis = false;
				mTimer = 0;
			}
		}

		//left
		Vector2 mLine_DisVec2 = MainUI.getInstance.mLineUI.GetUIVector2 (LineUI.GetVector3BetweenPoint (mCurrentStartVec, mCurrentEndVec));
		Vector2 mVehicleVec2 = MainUI.getInstance.mLineUI.GetUIVector2 (VehicleContol.getInstance.mMainCar.transform.position);
		// Sign used to mirror the label: 1 when the line midpoint's UI x is at or right of the
		// main car's, otherwise -1. It flips the text and its image and negates the image's cached
		// x offset.
		if (mLine_DisVec2.x >= mVehicleVec2.x){
			mDic = 1f;
		} else {
			mDic = -1f;
		}

		if (LineUI.mIsChangeView) {
			mLine_Dis.SetParent (MainUI.getInstance.mMainVehicleUI.getTransform);
			
			mText.GetComponent<RectTransform> ().localScale =  new Vector3 (mDic, 1f, 1f);
			mText_Image.localScale = new Vector3 (mDic * mText_Image_Scale.x, mText_Image_Scale.y, mText_Image_Scale.z);

			mText_Image.anchoredPosition = new Vector2 (mDic * mText_Image_Pos.x, mText_Image_Pos.y);

			mLine_Dis.anchoredPosition3D = new Vector3 (mLine_DisVec2.x, mLine_DisVec2.y, 0f);

			mLine_Image.localRotation = Quaternion.Euler (0f, 0f, LineUI.GetVector2Angle (MainUI.getInstance.mLineUI.GetUIVector2 (mCurrentStartVec), MainUI.getInstance.mLineUI.GetUIVector2 (mCurrentEndVec)));
			mLine_Image.sizeDelta = new Vector3 (LineUI.GetVector2Dis (MainUI.getInstance.mLineUI.GetUIVector2 (mCurrentStartVec), MainUI.getInstance.mLineUI.GetUIVector2 (mCurrentEndVec)), mLine_Image_SizeData.y);
			
			// The distance is rounded to three decimals before scaling to centimetres: 1.2344
			// becomes 1.234, then 123.4, shown as "123cm".
			mText.text = Mathf.Round ((float)System.Math.Round(LineUI.GetVector3Dis (mCurrentStartVec, mCurrentEndVec),3) * 100f) + "cm";

			mText.color = mCurrentColor;
		} else {
			mLine_Dis.SetParent (MainUI.getInstance.mProjectUI.mProjectMask);
		}
	}

	/// <summary>
	/// Draws the line dis.
	/// </summary>
	/// <param name="_start">Start.</param>
	/// <param name="_end">End.</param>
	/// <param name="_color">Color.</param>
	public void drawLineDis(Vector3 _start ,Vector3 _end,Color _color)
	{
		MHDebug.LogError ("drawLineDis ：" + _start + "*" + _end + "*" + _color);

		// Equal endpoints or the view flag being off hide the object and reset the current values
		// to the zero markers checked below.
		if (_start == _end || !LineUI.mIsChangeView) {
			MHDebug.LogError ("drawLineDis 关闭线条 !!!");

			mCurrentEndVec = Vector3.zero;
			mCurrentStartVec = Vector3.zero;
			mCurrentColor = Color.clear;

			getGameObject.SetActive (false);
			mLineDis = false;
		} else {
			
			MHDebug.LogError ("drawLineDis 更新线条 !!!");
			getGameObject.SetActive (true);
			mLineDis = true;

			// A zero position or clear color means there is no previous value, so a first draw
			// starts at the target instead of sliding in from the origin.
			if(mCurrentStartVec == Vector3.zero){
				mCurrentStartVec = _start;
			}
			if(mCurrentEndVec == Vector3.zero){
				mCurrentEndVec = _end;
			}
			if(mCurrentColor == Color.clear){
				mCurrentColor = _color;
			}

			mStartVec = _start;
			mEndVec = _end;
			mColor = _color;

			mTimer = 0;
		}
	}

	public void releaseRes()
	{
		MHDebug.LogError ("LineDis !!!");
		// Clearing both the current and target values lets the next drawLineDis snap straight to
		// its endpoints.
		mCurrentStartVec = Vector3.zero;
		mCurrentEndVec = Vector3.zero;
		mCurrentColor = Color.clear;

		mStartVec = Vector3.zero;
		mEndVec = Vector3.zero;
	}
}
