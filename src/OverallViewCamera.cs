/*
 * Drives the overall-view camera from externally supplied positions and Euler angles, smoothing
 * between successive updates. The first setCameraPos or setCameraRotation call snaps the camera.
 * Each later call starts a linear interpolation from the current transform to the new value,
 * lasting as long as the wall-clock gap since the previous call, and update advances it by
 * Time.deltaTime. Three view modes switch the Camera between full screen, rendering into
 * mProjectRenderTexture, and disabled.
 */
using UnityEngine;
using System;

public class OverallViewCamera : MHGameObject
{
    bool mIsBeginPos = true;
    bool mIsBeginAngle = true;
    bool mIsPosLerping = false; 
    Vector3 mTargetPos;
    Vector3 mStartPos;

    bool mIsRotationLerping = false;
    Vector3 mTargetAngles;
    Vector3 mStartAngles;

    Transform mCameraFocusPointTran = null;
    public RenderTexture mProjectRenderTexture = null;

    float mPosLerpTime = 0;
    float mPosLerpDuration = 0;
    DateTime mLastPosDateTime;

    float mAngleLerpTime = 0;
    float mAngleLerpDuration = 0;
    DateTime mLastAngleDateTime;

    public void start()
    {
        mCameraFocusPointTran = new GameObject("CameraFocusPoint").transform;
        mCameraFocusPointTran.parent = this.getTransform.parent;
        mCameraFocusPointTran.rotation = this.getTransform.rotation;
    }

    public void fixedUpdate()
    {
    }

    public void update()
    {
        if(mIsPosLerping)
        {
            mPosLerpTime += Time.deltaTime;

            if(mPosLerpTime <= mPosLerpDuration)
            {
                // Example: with a duration of 0.2 s and 0.05 s elapsed, t is 0.25, so the camera
                // is a quarter of the way from start to target.
                float t = mPosLerpTime / mPosLerpDuration;
                placeCamera(Vector3.Lerp(mStartPos, mTargetPos, t));
            }
            else
            {
                mIsPosLerping = false;
            }
        }

        if(mIsRotationLerping)
        {
            mAngleLerpTime += Time.deltaTime;

            if(mAngleLerpTime <= mAngleLerpDuration)
            {
                float t = mAngleLerpTime / mAngleLerpDuration;
                rotateCamera(Vector3.Lerp(mStartAngles, mTargetAngles, t));
            }
            else
            {
                mIsRotationLerping = false;
            }
        }
    }

    public void setCameraPos(Vector3 _newPos)
    {
        if(mIsBeginPos)
        {
            placeCamera(_newPos);
            mLastPosDateTime = System.DateTime.Now;
            mIsBeginPos = false;
            return;
        }

        mIsPosLerping = true;
        mTargetPos = _newPos;
        mPosLerpTime = 0;
        // The duration is the real time since the previous call. For example, updates arriving 0.1
        // s apart make each move take about 0.1 s, so motion keeps pace with the incoming rate.
        mPosLerpDuration = (float)(System.DateTime.Now - mLastPosDateTime).TotalSeconds;
        mLastPosDateTime = System.DateTime.Now;
        mStartPos = this.getTransform.position;
    }

    public void setCameraRotation(Vector3 _newRotation)
    {
        // Each component is first mapped near the current angle so that the interpolation takes
        // the short way round.
        Vector3 tCurrentAngle = this.getTransform.eulerAngles;
        _newRotation.x = transAngle(_newRotation.x, tCurrentAngle.x);
        _newRotation.y = transAngle(_newRotation.y, tCurrentAngle.y);
        _newRotation.z = transAngle(_newRotation.z, tCurrentAngle.z);

        if(mIsBeginAngle)
        {
            rotateCamera(_newRotation);
            mLastAngleDateTime = System.DateTime.Now;
            mIsBeginAngle = false;
            return;
        }

        mIsRotationLerping = true;
        mTargetAngles = _newRotation;
        mAngleLerpTime = 0;
        mAngleLerpDuration = (float)(System.DateTime.Now - mLastAngleDateTime).TotalSeconds;
        mLastAngleDateTime = System.DateTime.Now;
        mStartAngles = this.getTransform.eulerAngles;
    }

    private float transAngle(float _angle, float _currentAngle)
    {
        // Example: with current 350 and new 10, the difference 340 exceeds 180 and 10 is less than
        // 350, so 10 becomes 370 and the camera turns +20 instead of -340. With current 10 and new
        // 350, the result is -10.
        _angle = _angle % 360.0f;

        if (Mathf.Abs(_currentAngle - _angle) > 180)
        {
            if(_angle < _currentAngle)
            {
                _angle += 360;
            }
            else if(_currentAngle < _angle)
            {
                _angle -= 360;
            }
        }

        return _angle;
    }

    private void placeCamera(Vector3 _newPos)
    {
        this.getTransform.position = _newPos;
    }

    private void rotateCamera(Vector3 _newRotation)
    {
        // Quaternion.Euler accepts angles outside 0 to 360, such as the 370 produced by
        // transAngle.
        this.getTransform.rotation = Quaternion.Euler(_newRotation);
    }

    public void changeToOverallView()
    {

        Camera camera = this.getGameObject.GetComponent<Camera>();
        camera.enabled = true;
        // A full-screen viewport with no target texture puts the view on screen. The vehicle view
        // instead renders into mProjectRenderTexture and leaves the viewport rect unchanged.
        camera.rect = new Rect(0, 0, 1.0f, 1.0f);
        camera.targetTexture = null;
        MainUI.getInstance.setProjectUI(false);
        LineUI.mIsChangeView = true;
    }

    public void changeToVehicleView()
    {
        Camera camera = this.getGameObject.GetComponent<Camera>();
        camera.enabled = true;
        camera.targetTexture = mProjectRenderTexture;
        LineUI.mIsChangeView = false;
    }

    public void changeToThirdView()
    {
        Camera camera = this.getGameObject.GetComponent<Camera>();
        camera.enabled = false;
    }

    public void releaseRes()
    { 
    }

}
