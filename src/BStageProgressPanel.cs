using UnityEngine;
using UnityEngine.UI;

public class BStageProgressPanel : MonoBehaviour
{
	public Image nodeEmpty;
	public Image nodeComplete;
	public Image nodeGlow;
	public Image spacer;

	public Transform nodeContainer;
	public RectTransform backgroundContainer;

	public Image imgProgressBar;

	/// <summary>
	/// The distance between each node
	/// </summary>
	public float nodeSpacing = 80f;

	/// <summary>
	/// What index is the stage
	/// </summary>
	public int stageIndex = 1;

	public int stageCount = 5;

	public void UpdateState(int stageIndex, int stageCount)
	{
		//get width for each component
		float nodeW = this.nodeGlow.rectTransform.sizeDelta.x;
		float spacerW = spacer.rectTransform.sizeDelta.x;

		//make sure bar is wide enough for all these nodes
		float width = (spacerW * (stageCount-1)) + (nodeW * (stageCount-1));
		backgroundContainer.sizeDelta = new Vector2(width, backgroundContainer.sizeDelta.y);

		//place the white bar in the right place
		float t = stageCount == 1 ? 0.001f : (float)stageIndex/(float)(stageCount-1);
		if(t == 0)
		{
			t = 0.001f;
		}

		imgProgressBar.rectTransform.localScale = new Vector3(
			t,
			imgProgressBar.rectTransform.localScale.y,
			1f
			);

		//remove nodes
		foreach(Transform child in nodeContainer.transform)
		{
			Destroy(child.gameObject);
		}


		//add in nodes
		for(int i = 0; i < stageCount; i++)
		{
			Image prefab = null;
			if(i == stageIndex)
			{
				prefab = GameObject.Instantiate(this.nodeGlow);
			}
			else if(i < stageIndex)
			{
				prefab = GameObject.Instantiate(this.nodeComplete);
			}
			else
			{
				prefab = GameObject.Instantiate(this.nodeEmpty);
			}

			prefab.transform.SetParent(this.nodeContainer, false);

			//last item no spacer
			if(i < stageCount - 1)
			{
				Image spacerImg = GameObject.Instantiate(this.spacer);
				spacerImg.transform.SetParent(this.nodeContainer, false);
			}
		}
	}
}
