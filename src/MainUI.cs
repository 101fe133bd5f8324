/*
 * Builds the whole UI tree in code under the lazily created MainUI object (mirror views, a
 * projection view, the distance line and a loading mask), then starts the three widget scripts.
 * RobotTrainerControl calls start once, then update and fixedUpdate every frame, which pass on to
 * the line widget and the vehicle mirrors. setMask and setProjectUI only toggle parts built in
 * start, so they must come after it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面：后视镜、投影、距离线和加载遮罩
/// </summary>
public class MainUI : MHGameObject
{
    static MainUI mInstance = null;

    public MainVehicleUI mMainVehicleUI;
    public ProjectUI mProjectUI;
    public LineUI mLineUI;
    GameObject mMask;

    public static MainUI getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = MHWidget.addChild<MainUI>(RobotTrainerControl.getInstance.getGameObject);
            }

            return mInstance;
        }
    }

    public void start()
    {
        mMainVehicleUI = MHWidget.addChild<MainVehicleUI>(getGameObject);
        mMainVehicleUI.getGameObject.AddComponent<RectTransform>();
        // Each mirror is a chain of Mirror, then Mask, then Image, with a RawImage on the leaf.
        mMainVehicleUI.mLeftMirror = addRect(mMainVehicleUI.getGameObject, "LeftMirror");
        mMainVehicleUI.mLeftMask = addRect(mMainVehicleUI.mLeftMirror.gameObject, "LeftMask");
        mMainVehicleUI.mLeftImage = addRect(mMainVehicleUI.mLeftMask.gameObject, "LeftImage");
        mMainVehicleUI.mLeftImage.gameObject.AddComponent<RawImage>();
        mMainVehicleUI.mRightMirror = addRect(mMainVehicleUI.getGameObject, "RightMirror");
        mMainVehicleUI.mRightMask = addRect(mMainVehicleUI.mRightMirror.gameObject, "RightMask");
        mMainVehicleUI.mRightImage = addRect(mMainVehicleUI.mRightMask.gameObject, "RightImage");
        mMainVehicleUI.mRightImage.gameObject.AddComponent<RawImage>();
        mMainVehicleUI.mLeftMirror.gameObject.SetActive(false);
        mMainVehicleUI.mRightMirror.gameObject.SetActive(false);

        mProjectUI = MHWidget.addChild<ProjectUI>(getGameObject);
        mProjectUI.getGameObject.AddComponent<RectTransform>();
        mProjectUI.mProjectMask = addRect(mProjectUI.getGameObject, "ProjectMask");
        mProjectUI.mProjectImage = addRect(mProjectUI.mProjectMask.gameObject, "ProjectImage");

        mLineUI = MHWidget.addChild<LineUI>(getGameObject);
        LineDis lineDis = mLineUI.mLineDis = MHWidget.addChild<LineDis>(mLineUI.getGameObject);
        // The LineDis object gets its own RectTransform here instead of through addRect, because
        // the component must sit on that object itself; adding a RectTransform replaces the
        // object's plain Transform.
        lineDis.mLine_Dis = lineDis.getGameObject.AddComponent<RectTransform>();
        lineDis.mLine_Image = addRect(lineDis.getGameObject, "Line_Image");
        lineDis.mText_Image = addRect(lineDis.getGameObject, "Text_Image");
        lineDis.mText = addRect(lineDis.mText_Image.gameObject, "Text").gameObject.AddComponent<Text>();
        // The distance line starts hidden, so LineUI.update skips it until it is activated.
        lineDis.getGameObject.SetActive(false);

        mMask = addRect(getGameObject, "Mask").gameObject;

        // The widgets are started last, once every part they are given exists.
        mMainVehicleUI.start();
        mProjectUI.start();
        mLineUI.start();
    }

    RectTransform addRect(GameObject _parent, string _name)
    {
        // Adding a RectTransform makes the child a UI element; addChild names it after the type,
        // so the given name is set afterwards.
        RectTransform rect = MHWidget.addChild<RectTransform>(_parent);
        rect.name = _name;
        return rect;
    }

    public void update()
    {
        mLineUI.update();
    }

    public void fixedUpdate()
    {
        mMainVehicleUI.fixedUpdate();
    }

    /// <summary>
    /// 加载遮罩
    /// </summary>
    public void setMask(bool _state)
    {
        mMask.SetActive(_state);
    }

    public void setProjectUI(bool _state)
    {
        mProjectUI.setProjectState(_state);
    }
}
