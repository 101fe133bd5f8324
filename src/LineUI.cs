/*
 * Updates the distance-line widget only while its object is active, and holds the geometry used to
 * place it: world points turned into centred UI coordinates through the overall-view camera,
 * midpoints, angles and distances.
 */
using UnityEngine;

/// <summary>
/// 距离线的界面与换算
/// </summary>
public class LineUI : MHGameObject
{
    //true 全景视角，false 车辆视角
    public static bool mIsChangeView = false;

    public LineDis mLineDis;

    public void start()
    {
        mLineDis.start();
    }

    public void update()
    {
        if (mLineDis.getGameObject.activeSelf)
        {
            mLineDis.update();
        }
    }

    /// <summary>
    /// 世界坐标在全景相机下的UI坐标（屏幕中心为原点）
    /// </summary>
    public Vector2 GetUIVector2(Vector3 _worldPos)
    {
        Vector3 screenPos = CameraControl.getInstance.mOverallViewCamera.getGameObject.GetComponent<Camera>().WorldToScreenPoint(_worldPos);
        // Moves the origin to the screen centre: on a 1920x1080 screen, pixel (960,540) gives
        // (0,0) and pixel (0,0) gives (-960,-540).
        return new Vector2(screenPos.x - Screen.width / 2f, screenPos.y - Screen.height / 2f);
    }

    public static Vector3 GetVector3BetweenPoint(Vector3 _start, Vector3 _end)
    {
        return Vector3.Lerp(_start, _end, 0.5f);
    }

    /// <summary>
    /// 线段的角度
    /// </summary>
    public static float GetVector2Angle(Vector2 _start, Vector2 _end)
    {
        // Degrees from +x toward +y, in (-180,180]: from (0,0) to (0,1) gives 90, and to (-1,0)
        // gives 180.
        return Mathf.Atan2(_end.y - _start.y, _end.x - _start.x) * Mathf.Rad2Deg;
    }

    public static float GetVector2Dis(Vector2 _start, Vector2 _end)
    {
        return Vector2.Distance(_start, _end);
    }

    public static float GetVector3Dis(Vector3 _start, Vector3 _end)
    {
        return Vector3.Distance(_start, _end);
    }
}
