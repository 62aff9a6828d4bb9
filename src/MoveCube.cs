using UnityEngine;
using System.Collections;

public class MoveCube : MonoBehaviour {

    private GameLogic gameLogic;
    private bool floatingLeft;
    private bool floatingRight;

    void Start()
    {
        gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
    }

    void Update()
    {
        // The object comes toward the camera at speed × 50 per second, the rate the trail
        // particles get. On the menu speed is 0, so everything stands still.
        float step = gameLogic.GetSpeed() * 50 * Time.deltaTime;
        Vector3 tempPos = transform.position;
        tempPos.z -= step;

        // A floating maze cube also drifts sideways toward the open lane at a fifth of that rate.
        if (floatingLeft)
        {
            tempPos.x -= step / 5;
        }
        if (floatingRight)
        {
            tempPos.x += step / 5;
        }
        transform.position = tempPos;

        // Behind the camera the object is switched off. For a pooled cube that returns it to the
        // pool, so it stops floating too.
        if (tempPos.z < Camera.main.transform.position.z)
        {
            floatingLeft = false;
            floatingRight = false;
            gameObject.SetActive(false);
        }
    }

    public void ActiveFloatingCubeLeft()
    {
        floatingLeft = true;
    }

    public void ActiveFloatingCubeRight()
    {
        floatingRight = true;
    }
}
