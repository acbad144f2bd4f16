/*
 * Scene-persistent singleton that runs network work as coroutines: it polls the Facebook logout,
 * downloads pictures to persistent storage or into sprites, and posts batched retrieve or
 * transaction requests. PostRequest picks the endpoint from the request type, sends the request's
 * JSON, parses the reply into the matching multi result, and hands it to the request's listener
 * through onResult or onError. HandleError builds the same result type when there is no usable
 * reply. Callers get no return value; every outcome arrives through listeners or manager
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

public class RestInterface : MonoBehaviour {

	private bool _silentFail;
	string errmessage;

    private static RestInterface m_instance;

    public static RestInterface Instance{
	    get {
            return m_instance;
        }
    }

    void Awake() {
        // Each new instance overwrites the static reference, so Instance returns the one that woke
        // most recently.
        m_instance = this;
        DontDestroyOnLoad (gameObject);
    }

    /////////////////////////////////////////////////////////////////////////////

    public void RestFbLogout(){
        FB.LogOut();
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("CheckForSuccussfulLogout");
    }

    /// <summary>
    /// Checks every 0.1 seconds, each check in a freshly started coroutine, until FB reports logged
    /// out; then it notifies UserManager.
    /// </summary>
    IEnumerator CheckForSuccussfulLogout(){

        if (FB.IsLoggedIn){
            yield return new WaitForSeconds (0.1f); 
            StartCoroutine("CheckForSuccussfulLogout");
        }else{
            UserManager.Instance.onFBLogedOut ();
        }
    }

    public void FetchLeaderImages(){
        StartCoroutine ("DoFetchLeaderImages");
    }

    IEnumerator DoFetchLeaderImages(){

        Dictionary<string, string> imageurlnodes = LeaderboardManager.Instance.leaderimages;
        // Downloads run one after another; each yield waits for the current picture before the
        // next one starts.
        foreach (KeyValuePair<string, string> p in imageurlnodes){
            // Backslashes are removed, so escaped slashes in the stored URL become plain ones.
            var unescaped = p.Value.Replace(@"\", string.Empty);           
            WWW www = new WWW(unescaped);
            yield return www;
            // Files are named "ld" plus the leaderboard key, and an existing file is overwritten
            // only by a picture that arrived.
            string path = System.IO.Path.Combine(Application.persistentDataPath, "ld" + p.Key + ".jpg");
			SavePicture(www, path);
		}

        // Called once every entry has been tried, whether or not its download succeeded.
        LeaderboardManager.Instance.onLeaderImagesDownloaded ();
    }

    public void FetchFriendsImages(){
        StartCoroutine ("DoFetchFriendsImages");
    }

    IEnumerator DoFetchFriendsImages(){
        // The player's own picture is fetched first, then every friend's; the extra capacity slot
        // holds the player.
        List<Friend> friends = new List<Friend>(FriendsManager.Instance.Friends.Count + 1);
        friends.Add(UserManager.Instance.Myself);
        friends.AddRange(FriendsManager.Instance.Friends);
        foreach (Friend f in friends){
            WWW www = new WWW(f.picture);
            yield return www;
			string path = System.IO.Path.Combine(Application.persistentDataPath, f.LocalPicturePath());
            SavePicture(www, path);
        }

        FriendsManager.Instance.onFriendsImagesDownloaded ();
    }
        
	public void DownloadImage(string url, string localName){
		StartCoroutine (DoDownloadImage (url, localName));
	}

	IEnumerator DoDownloadImage(string url, string localName){

		WWW www = new WWW(url);
		yield return www;
		string path = System.IO.Path.Combine(Application.persistentDataPath, localName);
		SavePicture(www, path);

	}

	// A picture that arrived replaces the file at path; a failed or empty download keeps the old one.
	static void SavePicture(WWW www, string path){
		if (string.IsNullOrEmpty(www.error) && www.bytes.Length > 0)
			System.IO.File.WriteAllBytes(path, www.bytes);
		www.Dispose();
	}

    public void DownloadTempImage(string url, IImageDownloadedListener l){
        StartCoroutine (DoDownloadTempImage (url, l));
    }

    IEnumerator DoDownloadTempImage(string url, IImageDownloadedListener l){

        WWW www = new WWW(url);
        yield return www;
        // The sprite covers the whole texture with its pivot at the bottom-left corner; nothing is
        // written to disk.
        Sprite sp = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0,0));
        l.onImageDownloaded (sp);
    }

    ////////////////////////////////////////////////////

    public void Retrieve (MultiRetrieveRequest req){
		StartCoroutine (PostRequest (req));
	}

    public void Trans(MultiTransRequest req){
		StartCoroutine (PostRequest (req));
	}

    private static string restUrl = "https://games.example/coreservice/Rest.php?method=";

	/// <summary>
	/// Exact type comparison: any request that is not exactly a MultiRetrieveRequest is sent as a
	/// transaction.
	/// </summary>
	private bool isRetrieve (BaseRequest req){
		return req.GetType () == typeof (MultiRetrieveRequest);
	}

	private IEnumerator PostRequest(BaseRequest req){

		string theurl = restUrl + (isRetrieve (req) ? "retrieve" : "transaction");
		UnityWebRequest webRequest = new UnityWebRequest(theurl);
		webRequest.method = "POST";

		JSONObject requestJson = req.toJSON ();
		// The body is the compact JSON text encoded as UTF-8.
		byte[] data = Encoding.UTF8.GetBytes (requestJson.ToString(false));
		webRequest.uploadHandler = new UploadHandlerRaw(data);
		webRequest.downloadHandler = new DownloadHandlerBuffer();
		yield return webRequest.Send();
		// Only transport failures take this branch; a reply with an HTTP error status still goes
		// through the parsing below.
		if (webRequest.isNetworkError)
		{
            HandleError(req, "Network Error");
			Debug.Log (webRequest.error);
		}else{
			Debug.Log (webRequest.downloadHandler.text);

			// Without a listener the reply is only logged and never parsed.
			if (req.listener != null) {
				JSONObject responseJson = new JSONObject (webRequest.downloadHandler.text);
				// An empty body is reported to the listener as "Wrong Response".
				if (responseJson == null || webRequest.downloadHandler.text.Length == 0) {
                    HandleError(req, "Wrong Response");
				}else{

                    ResultBase res = null;

					if (isRetrieve (req)) {
                        res = new MultiRetrieveResult(responseJson);
                        ((MultiRetrieveResult)res).Request = (MultiRetrieveRequest)req;
					} else {
                        res = new MultiTransResult(responseJson);
                        ((MultiTransResult)res).Request = (MultiTransRequest)req;
					}

                    
                    // hasErrors covers both top-level errors and the errors of any single result.
                    if (res.hasErrors()) {
                        req.listener.onError(res);
                    } else {
                        req.listener.onResult(res);
                    }
                }
            }
        }
        webRequest.Dispose();
    }

    /// <summary>
    /// Builds an empty result of the type that matches the request, sets its Request, adds the one
    /// error text and calls onError, so the listener sees the same shape as a server failure;
    /// without a listener nothing happens.
    /// </summary>
    private void HandleError(BaseRequest req, string err){
        if (req.listener != null) {

            ResultBase res = null;

            if (isRetrieve (req)) {
                res = new MultiRetrieveResult();
                ((MultiRetrieveResult)res).Request = (MultiRetrieveRequest)req;
            } else {
                res = new MultiTransResult();
                ((MultiTransResult)res).Request = (MultiTransRequest)req;
            }

            res.Errors.Add(err);
            req.listener.onError(res);
        }
    }


}
