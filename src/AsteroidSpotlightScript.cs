/*
 * Keeps a light sprite centred on the camera and darkens the scene as the camera goes below
 * darkStartPt, with the star bomb's lightPower able to brighten it again.
 */
using UnityEngine;
using Seltemex.JumpJetRex;

public class AsteroidSpotlightScript : MonoBehaviour
{
    public StarBombScript starBomb;
    public Transform darkStartPt;

    public tk2dSprite spotlightBottom;

    float maxLight = 3;

    public float lightSize = 1;

    void Start()
    {
        AppManager.Camera.updateCompleted += OnCameraUpdate;
        // Passing true includes inactive children and this object's own transform, so the whole
        // hierarchy is switched on.
        foreach (var child in GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.SetActive(true);
        }
        spotlightBottom.color = Color.clear;
    }

    void OnCameraUpdate()
    {
        var topPt = new Vector2(AppManager.Camera.Pos.x, AppManager.Camera.Pos.y);

        transform.position = topPt;
        // Scale is inversely proportional to screen height: at 1024 pixels high and lightSize 3
        // the scale is 1.5.
        var size = ((512f / Screen.height) * lightSize);
        transform.localScale = new Vector2(size, size);
    }

    void Update()
    {
        var light = maxLight;
        if (AppManager.Camera.Pos.y < darkStartPt.transform.position.y)
        {
            var dist = Vector2.Distance(AppManager.Camera.Pos, darkStartPt.transform.position);
            if (dist > 2.5f)
                dist = 2.5f;

            // Distance is clamped to 2.5, so light falls linearly from 3 to 0; at a distance of
            // 1.25 it is 1.5.
            light = maxLight - (maxLight * (dist / 2.5f));
            if (light < 1)
            {
                light += starBomb.lightPower;
                if (light > 1) light = 1;
            }
        }
        LightLevel = light;
    }

    float BottomAlpha
    {
        set
        {
            var color = spotlightBottom.color;
            color.a = value;
            spotlightBottom.color = color;
        }
    }

    public float LightLevel
    {
        set
        {
            // Levels above 1 enlarge the light and hide the dark overlay; levels up to 1 keep size
            // 1 and fade the overlay in, so 0.25 gives alpha 0.75.
            if (value > 1)
            {
                lightSize = value;
                BottomAlpha = 0;
            }
            else
            {
                lightSize = 1;
                BottomAlpha = 1 - value;
            }
        }
    }
}
