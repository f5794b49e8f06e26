/*
 * Adds a UniWebView on Awake, loads the changelog address on Start and starts a ten-second
 * timeout. The web view is shown only when a load-complete event reports success, and that event
 * also sets _loaded so the timeout does nothing. A failed load or an expired timeout hides and
 * stops the web view and writes "Connection Lost" to the text field. The page can dismiss the view
 * by sending a message with path "move" or "close". Pausing the app hides the web view, and
 * resuming shows it again only after a successful load.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Renromex.LiNK.Utils
{
    public class PatchNotesView : MonoBehaviour
    {
        public static string patchNotesURL = "https://docs.example/appdocs/8/appdocs/changelog_android";

        private UniWebView uniWebview;

        public TextMeshProUGUI errorMessageDisplay;
        public GameObject emergencyCloseButton;

        private IEnumerator _dlProcessor;
        private IEnumerator timeoutProcessor;

        private bool _loaded = false;

        private bool _pdLoginLoading = false;

        private void Awake()
        {
            // The close button is active from the start, so the player can leave even if the page
            // never loads.
            emergencyCloseButton.SetActive(true);
            // Handlers are attached here, before Start calls Load, so the load-complete event
            // cannot be missed.
            uniWebview = gameObject.AddComponent<UniWebView>();
            monitorEvents(uniWebview);
        }

        private void Start()
        {
            uniWebview.Load(patchNotesURL);
            _loaded = false;
            processTimeout();
        }
        
        public void Close()
        {
            if (uniWebview != null)
            {
                uniWebview.Hide();
            }
            // Deactivates rather than destroys, so the instance stays in the scene.
            gameObject.SetActive(false);
        }

        private void ShowDefaultLoading()
        {
            // The null check keeps the loading-dots routine from being started twice.
            if (_dlProcessor == null)
            {
                _dlProcessor = DefaultLoadingMessage();
                StartCoroutine(DefaultLoadingMessage());
            }
        }
        private void HideDefaultLoading()
        {
            if (_dlProcessor != null)
            {
                StopCoroutine(_dlProcessor);
                _dlProcessor = null;
            }
        }
        private IEnumerator DefaultLoadingMessage()
        {
            // count cycles 0, 1, 2, 3, so the text shows "Loading" followed by zero to three dots,
            // changing every half second.
            int count = 0;
            while (true)
            {
                errorMessageDisplay.text = "Loading";

                for (int i = 0; i < count; i++)
                {
                    errorMessageDisplay.text += ".";
                }
                count++;
                if (count > 3)
                {
                    count = 0;
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void processTimeout()
        {
            // Stopping the earlier routine first means only one countdown runs, and calling this
            // again restarts the full ten seconds.
            if (timeoutProcessor != null)
            {
                StopCoroutine(timeoutProcessor);
                timeoutProcessor = null;
            }
            timeoutProcessor = ProcessTimeOut();
            StartCoroutine(timeoutProcessor);
        }
        private IEnumerator ProcessTimeOut()
        {
            yield return new WaitForSeconds(10f);
            // _loaded becomes true only in the successful branch of the load-complete handler.
            if (!_loaded)
            {
                ShowError();
            }
        }

        private void ShowError()
        {
            HideDefaultLoading();
            errorMessageDisplay.text = "Connection Lost";
            
            if (uniWebview != null)
            {
                uniWebview.Hide();
                uniWebview.Stop();
            }
        }

        private void monitorEvents(UniWebView uniWebview)
        {
            uniWebview.OnReceivedMessage += this.receivedMessageHandler;
            uniWebview.OnLoadComplete += delegate (UniWebView webview, bool success, string errorMessage) {
                Debug.Log("OnLoadComplete: success=" + success + ", url: " + webview.currentUrl);
                if (success)
                {
                    uniWebview.Show();
                    _loaded = true;
                }
                else
                {
                    Debug.Log(errorMessage);
                    ShowError();
                }
            };

            // Returning false refuses the web view's own close request, so the view is dismissed
            // only through Close.
            uniWebview.OnWebViewShouldClose += delegate (UniWebView webview) {
                return false;
            };
            uniWebview.InsetsForScreenOreitation += this.InsetsForScreenOreitation;
            // Automatic showing is off, so the view stays hidden until the success branch above
            // calls Show.
            uniWebview.autoShowWhenLoadComplete = false;
        }

        private void receivedMessageHandler(UniWebView webview, UniWebViewMessage message)
        {
            // "move" and "close" have the same effect; any other message path is ignored.
            if (string.Equals(message.path, "move") || string.Equals(message.path, "close"))
            {
                Close();
            }
        }

        private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
            if (orientation == UniWebViewOrientation.LandScape) {
                return new UniWebViewEdgeInsets(0, 0, 0, 0);
            } else {
                return new UniWebViewEdgeInsets(0, 0, 0, 0);
            }
        }

        void OnApplicationPause(bool state) {
            if (state) {
                if (uniWebview != null) {
                    uniWebview.Hide();
                }
            } else {
                // The view is shown again only if a page has actually loaded. After a failure, or
                // while the page is still loading, it stays hidden.
                if (uniWebview != null && _loaded && !_pdLoginLoading) {
                    InsetsForScreenOreitation(uniWebview, UniWebViewOrientation.LandScape);
                    uniWebview.Show();
                }
            }
        }
    }
}
