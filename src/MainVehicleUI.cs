/*
 * Drives the left and right mirror panels. setVehicleUI parses a position code and size fractions,
 * links a vehicle camera's render texture to the panel, and flags an enlarge or reset animation.
 * fixedUpdate then applies that animation to the panel's anchored position and scale. start must
 * run first, because it records the base positions that both animation targets come from;
 * setVehicleUIHeight later shifts those bases. mIsLeftBig and mIsRightBig report whether an
 * enlarge has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainVehicleUI : MHGameObject
{
    private const float mHSJ_WIDE_RATIO = 0.236f;
    private const float mHSJ_HIGH_RATIO = 0.246f;

    public RectTransform mLeftMirror;
    public RectTransform mRightMirror;

    public RectTransform mLeftMask;
    public RectTransform mRightMask;

    public RectTransform mLeftImage;
    public RectTransform mRightImage;

    Vector2 mLeftMirrorAnchoredPosition;
    Vector2 mRightMirrorAnchoredPosition;

    bool mIsOpenLeftUI;
    bool mIsOpenRightUI;

    /// <summary>
    /// Number of fixed steps per animation. Each step lerps by 1 / (limit - counter). With the
    /// value 1, the first step uses factor 1 and lands on the target, and the next step finds the
    /// counter at 1 and clears the flag.
    /// </summary>
    const int mLERP_UI_TIMER = 1;
    int mLerpLeftUIRatio;
    int mLerpRightUIRatio;

    /// <summary>
    /// Scale factors set by setVehicleUI. The enlarged scale uses them directly, and the enlarged
    /// position is the base position multiplied by them.
    /// </summary>
    float mScreeWidthRatio;
    float mScreeHeightRatio;

    bool mIsResetLeft;
    bool mIsReseRight;

    [HideInInspector]
    public bool mIsLeftBig;
    [HideInInspector]
    public bool mIsRightBig;

    public void start()
    {
        // Base positions captured here; the reset animation returns to them and the enlarge target
        // is scaled from them.
        mLeftMirrorAnchoredPosition = mLeftMirror.anchoredPosition;
        mRightMirrorAnchoredPosition = mRightMirror.anchoredPosition;
    }

    public void update()
    {

    }

    public void fixedUpdate()
    {
        if (mIsOpenRightUI)
        {
            if (mLerpRightUIRatio < mLERP_UI_TIMER)
            {
                // The target is the base stretched by the ratios. For example, base (-300, 200)
                // with ratios 2.119 and 1.2195 gives (-635.7, 243.9).
                mRightMirror.anchoredPosition = Vector2.Lerp(
                    mRightMirror.anchoredPosition,
                    new Vector2(mRightMirrorAnchoredPosition.x * mScreeWidthRatio, mRightMirrorAnchoredPosition.y * mScreeHeightRatio),
                    1.0f / (mLERP_UI_TIMER - mLerpRightUIRatio));
                mRightMirror.localScale = Vector2.Lerp(mRightMirror.localScale, new Vector2(mScreeWidthRatio, mScreeHeightRatio), 1.0f / (mLERP_UI_TIMER - mLerpRightUIRatio));
                mLerpRightUIRatio++;
            }
            else
            {
                // Reached only on the step after the counter hits the limit, so the big flag turns
                // true one fixed step after the panel is already at full size.
                mIsOpenRightUI = false;
                mIsRightBig = true;
            }
        }

        if (mIsOpenLeftUI)
        {
            if (mLerpLeftUIRatio < mLERP_UI_TIMER)
            {
                mLeftMirror.anchoredPosition = Vector2.Lerp(
                    mLeftMirror.anchoredPosition,
                    new Vector2(mLeftMirrorAnchoredPosition.x * mScreeWidthRatio, mLeftMirrorAnchoredPosition.y * mScreeHeightRatio),
                    1.0f / (mLERP_UI_TIMER - mLerpLeftUIRatio));
                mLeftMirror.localScale = Vector2.Lerp(mLeftMirror.localScale, new Vector2(mScreeWidthRatio, mScreeHeightRatio), 1.0f / (mLERP_UI_TIMER - mLerpLeftUIRatio));
                mLerpLeftUIRatio++;
            }
            else
            {
                mIsOpenLeftUI = false;
                mIsLeftBig = true;
            }
        }

        // Reset shares each side's counter with the open animation; setVehicleUI zeroes the
        // counter before setting either flag.
        if (mIsResetLeft)
        {
            if (mLerpLeftUIRatio < mLERP_UI_TIMER)
            {
                mLeftMirror.anchoredPosition = Vector2.Lerp(mLeftMirror.anchoredPosition, mLeftMirrorAnchoredPosition, 1.0f / (mLERP_UI_TIMER - mLerpLeftUIRatio));
                mLeftMirror.localScale = Vector2.Lerp(mLeftMirror.localScale, Vector2.one, 1.0f / (mLERP_UI_TIMER - mLerpLeftUIRatio));
                mLerpLeftUIRatio++;
            }
            else
            {
                mIsResetLeft = false;
            }
        }

        if (mIsReseRight)
        {
            if (mLerpRightUIRatio < mLERP_UI_TIMER)
            {
                mRightMirror.anchoredPosition = Vector2.Lerp(mRightMirror.anchoredPosition, mRightMirrorAnchoredPosition, 1.0f / (mLERP_UI_TIMER - mLerpRightUIRatio));
                mRightMirror.localScale = Vector2.Lerp(mRightMirror.localScale, Vector2.one, 1.0f / (mLERP_UI_TIMER - mLerpRightUIRatio));
                mLerpRightUIRatio++;
            }
            else
            {
                mIsReseRight = false;
            }
        }
    }

    public void releaseRes()
    {

    }

    public void setVehicleUI(string _uiValue)
    {
        // Expects "pos,wide,high", e.g. "L,0.5,0.3". Fewer than three fields throws on indexing,
        // and a non-numeric size throws in float.Parse.
        string[] tempStrArr = _uiValue.Split(',');
        string tempPos = tempStrArr[0];
        float tempWide = float.Parse(tempStrArr[1]);
        float tempHigh = float.Parse(tempStrArr[2]);

        // Both sizes zero means close. The camera and panel are hidden, and the reset animation
        // restores base position and scale for the next open, even though the panel is now
        // inactive.
        if (tempWide == 0 && tempHigh == 0)
        {
            switch (tempPos)
            {
                case "L":
                    VehicleContol.getInstance.mMainCar.mVehicleCamera[0].gameObject.SetActive(false);
                    mLeftMirror.gameObject.SetActive(false);

                    mLerpLeftUIRatio = 0;
                    mIsResetLeft = true;
                    mIsLeftBig = false;
                    break;
                case "R":
                    VehicleContol.getInstance.mMainCar.mVehicleCamera[1].gameObject.SetActive(false);
                    mRightMirror.gameObject.SetActive(false);

                    mLerpRightUIRatio = 0;
                    mIsReseRight = true;
                    mIsRightBig = false;
                    break;
                default:
                    break;
            }
            return;
        }

        // A width fraction above the constant scales up proportionally, e.g. 0.5 gives 0.5 / 0.236
        // ≈ 2.119. At or below the constant the scale is 1. Above 1 neither branch runs, so the
        // previous ratio is kept (zero before any set).
        if (tempWide <= 1 && tempWide > mHSJ_WIDE_RATIO)
        {
            mScreeWidthRatio = tempWide / mHSJ_WIDE_RATIO;
        }
        else if (tempWide <= mHSJ_WIDE_RATIO)
        {
            mScreeWidthRatio = 1;
        }

        // Same rule for height, e.g. 0.3 gives 0.3 / 0.246 ≈ 1.2195.
        if (tempHigh <= 1 && tempHigh > mHSJ_HIGH_RATIO)
        {
            mScreeHeightRatio = tempHigh / mHSJ_HIGH_RATIO;
        }
        else if (tempHigh <= mHSJ_HIGH_RATIO)
        {
            mScreeHeightRatio = 1;
        }

        switch (tempPos)
        {
            case "L":
                // Camera index 0 feeds the left panel and index 1 the right; the panel's RawImage
                // shows that camera's target texture.
                mLeftImage.GetComponent<RawImage>().texture = VehicleContol.getInstance.mMainCar.mVehicleCamera[0].GetComponent<Camera>().targetTexture;
                VehicleContol.getInstance.mMainCar.mVehicleCamera[0].gameObject.SetActive(true);
                mLeftMirror.gameObject.SetActive(true);
                mIsOpenLeftUI = true;
                mLerpLeftUIRatio = 0;
                break;
            case "R":
                mRightImage.GetComponent<RawImage>().texture = VehicleContol.getInstance.mMainCar.mVehicleCamera[1].GetComponent<Camera>().targetTexture;
                VehicleContol.getInstance.mMainCar.mVehicleCamera[1].gameObject.SetActive(true);
                mRightMirror.gameObject.SetActive(true);
                mIsOpenRightUI = true;
                mLerpRightUIRatio = 0;
                break;
            default:
                break;
        }

    }

    public void setVehicleUIHeight(float _offset)
    {
        // Moves both bases vertically and stores the result, so offsets accumulate: base y 100
        // with offset 20 applied twice ends at 140. The panels jump at once, without animation.
        mLeftMirror.anchoredPosition = new Vector2(mLeftMirrorAnchoredPosition.x, mLeftMirrorAnchoredPosition.y + _offset);
        mRightMirror.anchoredPosition = new Vector2(mRightMirrorAnchoredPosition.x, mRightMirrorAnchoredPosition.y + _offset);
        mLeftMirrorAnchoredPosition = mLeftMirror.anchoredPosition;
        mRightMirrorAnchoredPosition = mRightMirror.anchoredPosition;
    }
}
