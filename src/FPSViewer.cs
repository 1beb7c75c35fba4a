using UnityEngine;
using UnityEngine.UI;

public class FPSViewer : MonoBehaviour
{

	public Text txtFPSValue;

	private int avgFrameRate;

	public void Update()
	{
		float timeDelta = 0.0f;

		// Average since startup rather than current rate, e.g. 3000 frames over 60 s shows 50.
		timeDelta = Time.frameCount / Time.time;
		avgFrameRate = (int)timeDelta;
		
		txtFPSValue.text = avgFrameRate.ToString () + " FPS";
	}
}
