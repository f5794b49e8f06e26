/*
 * Every frame, shows the debug sprite when collision areas are enabled, and positions and scales
 * it to match the box collider.
 */
using UnityEngine;

public class BUnitColliderView : MonoBehaviour {

    public BoxCollider boxCollider;
    public BUnitView unit;
    public SpriteRenderer sprite;

    public void Update()
    {
        this.sprite.gameObject.SetActive(unit.gameControllerView.debugSettings.ShowCollisionAreas);

        float width = this.boxCollider.size.x;
        float height = this.boxCollider.size.y;

        // Only the x and y of the collider's center and size are copied; depth is ignored.
        this.sprite.transform.localPosition = new Vector3(this.boxCollider.center.x, this.boxCollider.center.y, 0);
        this.sprite.transform.localScale = new Vector3(width, height, 1);

    }
}
