using UnityEngine;

public class KunaiRotation : MonoBehaviour {
	public float xSpeed;
	public float ySpeed;
	public float zSpeed;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Speeds are degrees per second; scaling by deltaTime keeps the spin independent of frame
        // rate.
        this.transform.Rotate(xSpeed * Time.deltaTime, ySpeed * Time.deltaTime, zSpeed * Time.deltaTime);
	}
}
