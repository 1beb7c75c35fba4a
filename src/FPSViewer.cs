/*
 * Shows total frames divided by seconds since startup, an average over the whole run rather than
 * the current rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSViewer : MonoBehaviour
{

	public Text txtFPSValue;

	private int avgFrameRate;

	public void Update()
	{
		avgFrameRate = (int)(Time.frameCount / Time.time);
		
		txtFPSValue.text = avgFrameRate.ToString () + " FPS";
	}
}
