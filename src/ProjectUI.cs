/*
 * Holds the projection panel: start collapses its size delta to zero and hides it, and
 * setProjectState shows or hides it.
 */
using UnityEngine;
using UnityEngine.UI;


public class ProjectUI : MHGameObject
{
    public RectTransform mProjectImage;
    public RectTransform mProjectMask;

    public float mORIGIN_LENGHT = 600;

    public void start()
    {
        getGameObject.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        setProjectState(false);
    }

    public void setProjectState(bool _state)
    {
        getGameObject.SetActive(_state);
    }

}
