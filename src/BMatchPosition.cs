/*
 * Makes this object follow a unit each frame, either through the unit's transform or through a
 * fixed position stored when the target is set.
 */
using UnityEngine;

public class BMatchPosition : MonoBehaviour 
{
	private Transform target;
    private Vector3 targetPos;

    public void SetTarget(BUnitView unit)
    {
        if (unit == null)
        {
            this.target = null;
        }
        else if (unit.unitAsset.IsMainBoss())
        {
            this.target = null;
            this.targetPos = unit.defaultPosition;
        }
        else
		{
			this.target = unit.localTransform;
		}
	}

	public void Update() 
	{
		if (target != null)
		{
			transform.position = target.transform.position;
		}
        else
        {
            transform.position = this.targetPos;
        }
	}
}
