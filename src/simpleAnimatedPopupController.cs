/*
 * Builds a generic popup from a JSON TextAsset in Resources/popers, named by popupname. The file's
 * title key gives the title and, with a "d" prefix, the subtitle. Its prefab name is loaded from
 * the same folder and instantiated inside panel. Closing animates the dragon popup away and pops
 * the screen when tag 0 comes back.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class simpleAnimatedPopupController : MonoBehaviour, animationEventsListener {
    public Text lbl_title;
    public Text lbl_subtitle;
    public GameObject panel;

    /// <summary>
    /// Set in the inspector; it must name a TextAsset under Resources/popers.
    /// </summary>
    public string popupname;

    // Use this for initialization
    void Start () {
        TextAsset ta = Resources.Load<TextAsset> ("popers/" + popupname);
        JSONObject j = new JSONObject (ta.text);
        string basetitle = j ["title"].str;
        lbl_title.text = LocalizationManager.GetString (basetitle);
        // Example: title "x" uses localization key "x" for the title and "dx" for the subtitle.
        lbl_subtitle.text = LocalizationManager.GetString ("d" + basetitle);
        Object contentPrefab = Resources.Load ("popers/" + j ["prefab"].str);
        Object.Instantiate (contentPrefab, panel.transform);
    }

    // Update is called once per frame
    void Update () {}

    public void onClose() {
        GetComponentInChildren<dragonPopController> ().Disapear (this, 0);
        NavigationItem item = this.GetComponent<NavigationItem>();
        item.navigationController.WillPop();
    }

    public void onAnimationComplete(int tag){
        switch(tag){
        case 0:
            NavigationItem item = this.GetComponent<NavigationItem>();
            item.navigationController.Pop();
            break;
        }
    }
}
