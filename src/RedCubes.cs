using UnityEngine;
using System.Collections;

public class RedCubes : MonoBehaviour {

    public bool picked;

    void Update()
    {
        // GameLogic destroys a picked cube 0.5 s after the pickup. Until then it is hidden, while
        // its sound plays.
        if (picked)
        {
            if (gameObject.renderer.enabled)
            {
                gameObject.renderer.enabled = false;
            }
        }
    }
}
