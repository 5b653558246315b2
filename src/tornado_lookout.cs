using UnityEngine;

/// <summary>
/// Turns this object to face the main camera every frame.
/// </summary>
public class tornado_lookout : MonoBehaviour {

    GameObject main_camera;

    // Use this for initialization
    void Start()
    {
        // Needs an object tagged MainCamera to exist when Start runs.
        main_camera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(main_camera.transform);
    }
}
