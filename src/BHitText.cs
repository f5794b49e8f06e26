/*
 * Shows a floating hit label at a world position and animates it away with coroutines. Display
 * sets the text, colours and position, mirrors the offset and scale when the game view is
 * inverted, and pulls the label back inside the hit text camera's horizontal viewport. A label
 * with a foreground text only fades, while one without also rises and shakes. FadeCR ends by
 * deactivating the object, which also stops any coroutine still running on it.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class BHitText : MonoBehaviour {
    [HideInInspector]
    public BHitTextManagerView manager;
    public TextMeshProUGUI text;
    public TextMeshProUGUI fgText;
    public Vector3 labelStartPosOffset;
    /// <summary>
    /// Final scale multiplier used by MoveUpCR; 0 turns scaling off.
    /// </summary>
    public float endScale=1;

    void Start() {

    }
    public void UpdateScale(float endScale) {
        this.endScale=endScale;
    }

    void Update() {
    }

    /// <summary>
    /// After a half-second delay, gravity lowers the velocity by 10 units per second, and the whole
    /// velocity is added to the position each frame for three seconds.
    /// </summary>
    IEnumerator ArcCR() {
        yield return new WaitForSeconds(0.5F);
        float duration=3;
        float countdown=duration;
        Vector3 acc=new Vector3(0,-10,0);
        Vector3 vel=new Vector3(500,500,0);

        while(countdown>0) {
            var pos=text.transform.position;
            vel+=acc*Time.deltaTime;
            pos+=vel;
            text.transform.position=pos;
            countdown -= Time.deltaTime;
            yield return null;
        }

    }

    IEnumerator FadeCR() {
        yield return new WaitForSeconds(0.5F);

        float alpha=1;

        // Alpha falls linearly with the time left: 0.25 s remaining out of 0.5 gives alpha 0.5.
        float startCountdown=0.5F;
        float countdown=startCountdown;

        while(countdown>0) {
            var c=text.color;
            c.a=alpha;
            text.color=c;
            countdown -= Time.deltaTime;
            alpha=countdown/startCountdown;
            yield return null;
        }
        // The loop can stop with alpha slightly above zero, so it is set to 0 before the object is
        // hidden.
        var c1=text.color;
        c1.a=0;
        text.color=c1;

        gameObject.SetActive(false);
    }

    IEnumerator MoveUpCR() {
        yield return new WaitForSeconds(0.1f);

        float duration=0.5F;
        float countdown=duration;

        float yMovement=1F;

        float startScale=1;
        float tEndScale=startScale*endScale;

        while(countdown>0) {
            var pos=text.transform.position;
            float percent=countdown/duration;
            // Upward speed falls from 1.1 to about 0.1 units per second as percent goes from 1 to
            // 0.
            pos.y+=Time.deltaTime*((percent+0.1F)*yMovement);

            text.transform.position=pos;

            if(endScale!=0) {
                var scaleFactor=Vector3.one;
                // Lerps from endScale at percent 0 to 1 at percent 1; with endScale 1.5, halfway
                // gives 1.25.
                scaleFactor*=Mathf.Lerp(tEndScale,startScale,percent);
                // Mirrored horizontally in the inverted game, the same as in Display.
                if(manager.gameControllerView.invertGame)
                    scaleFactor.x*=-1;
                text.transform.localScale=scaleFactor;
            }

            countdown-=Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator ShakeCR() {

        float countdown=0.2f;
        float offset=0.01F;
        while(countdown>0) {
            var pos=text.transform.position;
            // The offsets add up across frames, so the label wanders randomly instead of jittering
            // around a fixed point.
            pos+=new Vector3(Random.Range(-offset,offset),Random.Range(-offset,offset),0);
            text.transform.position=pos;
            countdown -= Time.deltaTime;
            yield return null;
        }
    }


    public virtual void Display(Vector3 pos, string msg, Color color,Color outlineColor) {

        msg="\t"+msg+"\t";

        // In the inverted game, the x offset here and the x scale below are negated to match the
        // mirrored view.
        if(manager.gameControllerView.invertGame)
            text.transform.localPosition=new Vector3(-labelStartPosOffset.x,labelStartPosOffset.y,labelStartPosOffset.z);
        else
            text.transform.localPosition=labelStartPosOffset;
        transform.position=pos;
        if(manager.gameControllerView.invertGame)
            text.transform.localScale=new Vector3(-1,1,1);
        else
            text.transform.localScale=new Vector3(1,1,1);
        text.text=msg;
        if(fgText!=null) {
            fgText.text=msg;
        }
        text.color=color;
        gameObject.SetActive(true);
        text.outlineColor=outlineColor;
        var hitTextCamera=manager.hitTextCamera;
        if(hitTextCamera!=null)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so v[0] is on
            // the left edge and v[2] on the right edge.
            Vector3[] v = new Vector3[4];
            text.rectTransform.GetWorldCorners(v);

            Vector3 nextPOint=v[0];
            Vector3 nextPOint2=v[2];
            Vector3 vpp=hitTextCamera.WorldToViewportPoint(nextPOint);
            Vector3 v2=hitTextCamera.WorldToViewportPoint(nextPOint2);

            // If the left edge is off screen, the object moves to that corner's point clamped to
            // the viewport's left border; the right edge is handled the same way at x = 1.
            if(vpp.x<0) {
                vpp.x=0;
                var worldPos=hitTextCamera.ViewportToWorldPoint(vpp);
                transform.position=worldPos;
            }
            if(v2.x>1) {
                v2.x=1;
                var worldPos=hitTextCamera.ViewportToWorldPoint(v2);
                transform.position=worldPos;
            }
        }
        // Labels with a foreground text only fade; the others also rise and shake.
        if(fgText!=null) {
            StartCoroutine(FadeCR());
        }
        else {
            StartCoroutine(FadeCR());
            StartCoroutine(MoveUpCR());
            StartCoroutine(ShakeCR());
        }
    }

}
