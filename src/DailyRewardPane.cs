/*
 * Sets up one daily reward tile: Init starts an asynchronous icon download through a cache shared
 * by all tiles and fills the day label and chest popup contents. ShowState records the reward
 * state and switches between the collectable marker and the collected animation. Collect plays the
 * collect animation and keeps a callback that CollectAnimFinished runs later. The stored state
 * lets OnEnable replay the collected look when the tile is shown again.
 */
using Renromex.Players.Caching;
using RSG;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class DailyRewardPane : MonoBehaviour
{

    public RawImage image;
    public GameObject spinner;
    public GameObject canCollectObj;

    public TextMeshProUGUI dayTxt;

    public Animator animator;

    public ChestPopupDisplayer chestPopupDisplayer;

    private DailyRewardState state = DailyRewardState.Collectable;

    private Action CallOnEnd;

    private Texture2D loadedTexture;

    private static float CACHE_TIME_MINUTES = 44640; // 31 days in minutes
    /// <summary>
    /// Static, so every tile shares one cache and a key fetched by one tile is reused by the
    /// others.
    /// </summary>
    private static Cache cache = new PromiseCache();

    /// <summary>
    /// Appears on-screen
    /// </summary>
    /// <param name="day"></param>
    /// <param name="skuDailyReward"></param>
    public void Init(int day, SKUDailyReward skuDailyReward, SKUDailyRewardEvent skuDailyRewardEvent)
    {
        // spinner gone when the pic is set
        spinner.SetActive(true);

        // grab texture pack from server
        var linkObj = new Renromex.Players.Caching.LocalStorageBackedHttpDataLoader(
            skuDailyReward.Icon,
            GameController.Instance.StartCoroutine,
            null)
            .SetUp(default(Renromex.LiNK.Net.ContentEncoding), default(Renromex.LiNK.Net.ContentEncoding), /* cacheIfStatus200 */ true, /* timeoutSeconds */ 10);

        // save to disk and display as downloaded
        string cacheKey = $"dailyReward-{skuDailyRewardEvent.id + day}";

        // The rejection handler is empty, so a failed download is swallowed and the following step
        // still hides the spinner; the tile just keeps its previous texture.
        cache.Get(cacheKey, CACHE_TIME_MINUTES, linkObj)
        .Then(bytes => {
            // A 1x1 placeholder; LoadImage replaces its size and pixels with the decoded image.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            texture.LoadImage((byte[])bytes);
            if (loadedTexture != null)
            {
                Destroy(loadedTexture);
            }
            loadedTexture = texture;
            image.texture = texture; // sets texture
        }, reason => {
        })
        .Then(() => {
            spinner.SetActive(false); // remove spinner
        });


        // set titles
        string titleStr = "Day";
        dayTxt.text = Localization.Instance.GetFormatedText("DailyRewardsDlg.Item.Day", titleStr,day.ToString());

        // set drop contents
        chestPopupDisplayer.chestName =Localization.Instance.GetFormatedText("DailyRewardsDlg.Item.Popup", titleStr , day.ToString());
        // The popup reads its name and loot set from these fields, so they must be set before it
        // opens.
        chestPopupDisplayer.lootSet = skuDailyReward.GetLootSet();
    }

    /// <summary>
    /// Sets up visuals to indicate item is bought, not bought, etc.
    /// </summary>
    /// <param name="state"></param>
    public void ShowState(DailyRewardState state)
    {
        this.state = state;

        // Hidden first, so only the Collectable case turns the marker back on; any other state
        // leaves it hidden with no animation.
        canCollectObj.SetActive(false);


        switch (state)
        {
            case DailyRewardState.Collected:
                animator.SetTrigger("Collected");
                break;
            case DailyRewardState.Collectable:
                canCollectObj.SetActive(true);
                break;
        }
    }

    private void OnEnable()
    {
        // Replays the collected trigger whenever the tile becomes active again, so a collected
        // tile keeps showing as collected.
        if (state == DailyRewardState.Collected)
        {
            animator.SetTrigger("Collected");
        }
    }

    /// <summary>
    /// On-clicked
    /// </summary>
    public void Collect(Action callOnEnd)
    {
        // Hides the collect marker before the animation starts so it is not visible during it.
        canCollectObj.SetActive(false);

        CallOnEnd = callOnEnd;

        animator.SetTrigger("Collect");
    }

    public void CollectAnimFinished()
    {
        // Runs the callback stored by Collect; if Collect was never called, it is null and this
        // call throws.
        CallOnEnd();
    }
}
