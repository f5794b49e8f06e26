/*
 * Forwards each Unity OnGUI pass to the sibling Reporter component's drawing.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
	Reporter reporter;
	void Awake()
	{

		reporter = gameObject.GetComponent<Reporter>();

	}

	void OnGUI()
	{

		//Just call reporter.OnGUIDraw();
		reporter.OnGUIDraw();

	}

}
