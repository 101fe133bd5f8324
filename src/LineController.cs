/*
 * Lazily hangs itself under the RobotTrainerControl object. On start it creates and starts a Line
 * child, and colour lookups are passed through to that Line.
 */
using UnityEngine;

/// <summary>
/// 画线：创建并启动线对象
/// </summary>
public class LineController : MHGameObject
{
    static LineController mInstance = null;

    Line mLine;

    public static LineController getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = MHWidget.addChild<LineController>(RobotTrainerControl.getInstance.getGameObject);
            }

            return mInstance;
        }
    }

    public void start()
    {
        mLine = MHWidget.addChild<Line>(getGameObject);
        mLine.start();
    }

    /// <summary>
    /// 编号对应的颜色，与线的颜色相同
    /// </summary>
    public Color GetColorText(int _index)
    {
        // Valid only after start, because mLine is null until then.
        return mLine.SetColor(_index);
    }
}
