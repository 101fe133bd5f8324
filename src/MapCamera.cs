/*
 * Map camera that hides its own game object on start; setMapCamera does nothing.
 */
using UnityEngine;

public class MapCamera : MHGameObject {


    public void start()
    {
        this.getGameObject.SetActive(false);
    }

    public void setMapCamera()
    {
    }
}
