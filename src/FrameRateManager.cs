/*
 * Caches the object's TextMesh and a 1/30-second step in Start, then disables itself; the other
 * counters keep their defaults.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Tools/FrameRateManager")]
public class FrameRateManager : MonoBehaviour {
    private float lastInterval;
    private float frames;
	private float fps;
	
	double oldTime = 0;
	double deltaTime;
	
	double updateInterval = 0.5;
	private TextMesh labelText;
	double curTime;
	
    void  Start (){
        deltaTime = 1.0/30.0;
		labelText = (TextMesh)this.GetComponent(typeof(TextMesh));

        enabled = false;
    }
}
