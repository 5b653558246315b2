using UnityEngine;

public class tornado_script : MonoBehaviour {
	// Use this for initialization
	void Start () {

      // Reading material gives this renderer its own material instance.
      Material  m  = GetComponent<ParticleSystem>().GetComponent<Renderer>().material;

        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
