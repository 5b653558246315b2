using UnityEngine;

public class check_rot : MonoBehaviour
{
    public GameObject obj;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        var dir = obj.transform.position - transform.position;
        // Unsigned degrees from 0 to 180, so left and right match.
        var angle = Vector3.Angle(dir, transform.forward);
    }
}
