using UnityEngine;

public class particle_stop_close : MonoBehaviour {

    public ParticleSystem target;

    
	// Update is called once per frame
	void Update () {
        // Destroys the particle object once it stops playing. If target sits on this object, this
        // script goes with it.
        if (!target.isPlaying)
        {
            Destroy(target.gameObject);
        }
	}
}
