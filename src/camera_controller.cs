using UnityEngine;

/// <summary>
/// Steers the camera rig: while the screen is held, moves it over the ground toward the touch's
/// side of the screen centre. tornado_controller sets speed per power band.
/// </summary>
public class camera_controller : MonoBehaviour
{
    public float speed;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // x and z only: the height belongs to the power bands.
            Vector3 dir = new Vector3(Input.mousePosition.x - Screen.width / 2f, 0, Input.mousePosition.y - Screen.height / 2f).normalized;
            transform.position = transform.position + dir * speed * Time.deltaTime;
        }
    }
}
