using UnityEngine;

/// <summary>
/// Turns this object to face the main camera every frame.
/// </summary>
public class tornado_lookout : MonoBehaviour {

    GameObject obj;

    // Use this for initialization
    void Start()
    {
        // Needs an object tagged MainCamera to exist when Start runs.
        obj = GameObject.FindGameObjectWithTag("MainCamera");
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(obj.transform);
    }
}
