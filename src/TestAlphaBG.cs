/*
 * Cycles a UI image forever, five seconds each, through invisible, half-transparent dark red, and
 * hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TestAlphaBG : MonoBehaviour {
	public Image testbg;

	IEnumerator Start () {
		while (true){
			testbg.enabled = true;
			testbg.color = new Color(0.5f,0f,0f, 0f);
			yield return new WaitForSeconds(5);

			testbg.enabled = true;
			testbg.color = new Color(0.5f,0f,0f, 0.5f);
			yield return new WaitForSeconds(5);

			// Unlike zero alpha, disabling stops the image from being drawn at all.
			testbg.enabled = false;
			yield return new WaitForSeconds(5);
		}
	}
}
