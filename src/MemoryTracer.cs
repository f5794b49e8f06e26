/*
 * Holds a TextMeshPro label plus KB and detail-view flags that UI calls can toggle. Update has an
 * empty body.
 */
using UnityEngine;
using TMPro;

public class MemoryTracer : MonoBehaviour {
    public TextMeshProUGUI text;

  private bool showKB;
  private bool detailView;
	private void Update () {

  }

  public void ToggleKB()
  {
    showKB = !showKB;
  }
  public void ToggleDetailView()
  {
    detailView = !detailView;
  }
}
