/*
 * Abstract base for panels that display one record at a given index.
 */
using UnityEngine;

public abstract class BaseRecordPane : MonoBehaviour
{
	public abstract void Display (object data, int recordIndex);

	public int recordIndex = -1;
}
