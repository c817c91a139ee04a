/*
 * Keeps one Facebook session manager alive across scene loads and wraps the Facebook SDK for
 * login, profile data, sharing, event logging and friends. Awake initializes the SDK and forces a
 * logged-out start. FacebookLogin either opens the read-permission dialog or, when the SDK is not
 * ready, initializes it and retries from OnFBInit. A successful login starts two Graph requests:
 * one fills the first name, and the other fills the picture URL and then starts a download
 * coroutine for the picture. Login results and FBLogOut both raise the static OnFacebookLogin
 * event, and GetFriends fills a FriendsManager that the friend queries read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FacebookManager : MonoBehaviour
{
    private bool _hasUserLogged;

    private string facebookName;
    private Texture2D profilePic;
    private string localPictureURL;
    private int _userId;
    private bool _firstLoginPresent;

    private FriendsManager friends;

    private bool _dataLoaded;
    private bool _lastOpSucceeded;

    public delegate void FacebookLoginEvent(bool success);
    /// <summary>
    /// Raised with true only for a login that was neither cancelled nor errored; FBLogOut raises it
    /// with false.
    /// </summary>
    public static event FacebookLoginEvent OnFacebookLogin;

    public static FacebookManager Instance
    {
        get
        {
            return instance;
        }
    }

    private static FacebookManager instance;



    private void Awake()
    {
        // The first instance becomes the persistent singleton; a later copy, such as one in a
        // reloaded scene, destroys its own GameObject.
        if (instance == null)
        {
            _firstLoginPresent = true;
            DontDestroyOnLoad(this.gameObject);
            instance = this;

            // Initialization finishes asynchronously in OnInitComplete, which logs out again and
            // reports app activation.
            FB.Init(OnInitComplete, OnHideUnity);

            // Clears any token left from an earlier run so each launch starts logged out and the
            // user must log in explicitly.
            if (AccessToken.CurrentAccessToken != null)
                FB.LogOut();

            _hasUserLogged = false;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }



    //INIT SHENNANIGANS
    // Initial FB Facebook
    void OnInitComplete()
    {
        Debug.Log("Facebook Init complete");
        FB.LogOut();
        FB.ActivateApp();
    }

    private void OnFBInit()
    {
        FB.LogOut();
        FB.ActivateApp();
        FacebookLogin();
    }

    void OnHideUnity(bool focused)
    {
        if (focused)
        {
            Debug.Log("Unity regained focus");
        }
        else
        {
            Debug.Log("Facebook prompting HTML content");
        }
    }

    public void FacebookLogin()
    {
        var perms = new List<string>() { "public_profile", "user_friends" };
        // When the SDK is not ready, OnFBInit initializes it, logs out and calls this method
        // again, so one tap still ends in the login dialog.
        if (FB.IsInitialized) {
            // Sets the ads manager's noAdAfterOnPause flag before the dialog opens and takes focus
            // from the game.
            MacroAdsManager.Instance.noAdAfterOnPause = true;
            FB.LogInWithReadPermissions(perms, OnFBLogin);
        }
        else
        {
            FB.Init(OnFBInit, OnHideUnity);
        }
    }

    //Use in callback on login with read permissions

    void OnFBLogin(ILoginResult result)
    {
        // There are three outcomes. Cancelled and error both report false. Only a result with no
        // error text logs the registration event, stores FacebookLogged = 1 in PlayerPrefs and
        // requests the name and picture.
        bool loginSucceeded = false;
        if (!result.Cancelled)
        {

            if (string.IsNullOrEmpty(result.Error))
            {

                loginSucceeded = true;
                _hasUserLogged = true;
                FB.LogAppEvent(
                    "fb_mobile_complete_registration",
                    parameters: new Dictionary<string, object>()
                    {
                        { "fb_content_id", "user_login" },
                        { "fb_description", "User login" },
                        { "fb_success", "1" }
                    }
                );

                PlayerPrefs.SetInt("FacebookLogged", 1);
                FB.API("/me?fields=first_name", HttpMethod.GET, GetNameCallback);
                FB.API("/me/picture?type=square&redirect=false", HttpMethod.GET, RequestPictureCallback);
            }
            else
            {
                loginSucceeded = false;
                _hasUserLogged = false;
                Debug.Log("Login Error: " + result.Error);
            }
        }
        else
        {
            loginSucceeded = false;
            Debug.Log("Not logged in");
        }

        // The event is raised once the two Graph requests have only been started, so subscribers
        // may still find GetFBName empty and GetProfilePic null.
        if (OnFacebookLogin != null)
            OnFacebookLogin(loginSucceeded);
    }

    //Method for obtaining user picture
    private void RequestPictureCallback(IGraphResult result)
    {
        // With redirect=false the Graph answer is JSON holding data.url instead of the image
        // itself, so the image is fetched separately by GetProfilePicWeb.
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            IDictionary userPicture = result.ResultDictionary["data"] as IDictionary;
            localPictureURL = userPicture["url"] as string;
            StartCoroutine(GetProfilePicWeb(localPictureURL));
        }
        else
        {
            localPictureURL = string.Empty;
        }
    }

    void GetNameCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            // Any failure leaves an empty name rather than null.
            facebookName = result.ResultDictionary["first_name"] as string;
        }
        else
        {
            facebookName = string.Empty;
        }
    }

    private IEnumerator GetProfilePicWeb(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        // On a failed download the URL is cleared, but profilePic keeps whatever texture it held
        // before.
        if (string.IsNullOrEmpty(www.error)) {
            profilePic = www.texture;
        }
        else
        {
            localPictureURL = string.Empty;
        }
        www.Dispose();
    }

    public void FBLogOut()
    {
        FB.LogOut();
        _hasUserLogged = false;

        if (OnFacebookLogin != null)
            OnFacebookLogin(false);
    }

    public Texture2D GetProfilePic()
    {
        return profilePic;
    }

    public string GetFBName()
    {
        // Never returns null: until the name callback arrives this is an empty string.
        return (facebookName != null) ? facebookName : string.Empty;
    }

    public bool IsUserLogged()
    {
        // Reads the SDK's own login state; _hasUserLogged is not consulted.
        return FB.IsLoggedIn;
    }

    public string GetPictureURL()
    {
        return localPictureURL;
    }

    internal string GetFBId()
    {
        // Call only while logged in; Awake shows that CurrentAccessToken can be null.
        return AccessToken.CurrentAccessToken.UserId;
    }

    void OnApplicationQuit()
    {
        FB.LogOut();
    }

    //Share app per Facebook
    public void AppShare()
    {
        FB.LogAppEvent(
            "App Share"
        );

        Uri uri = new Uri("https://apps.example/soccercaps");
        Uri picture = new Uri("https://images.example/soccercaps-icon.png");

        string playNow;

        // Only a Spanish system language gets a translated caption; every other language falls
        // back to English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Spanish:
                playNow = "¡Juega ahora!";
                break;
            default:
                playNow = "Play now!";
                break;
        }

        // Shares the app link and icon with the localized caption; the other text fields are left
        // empty.
        FB.FeedShare(string.Empty, uri, playNow, string.Empty, string.Empty, picture, string.Empty, null);
    }

    //Invitar a la app per Facebook
    public void AppInvite()
    {
        FB.LogAppEvent(
            "App Invite"
        );

        FB.Mobile.AppInvite(new Uri("https://apps.example/soccercaps"), new Uri("https://images.example/soccercaps-icon.png"));
    }

    internal void LogEvent(string eventName)
    {
        FB.LogAppEvent(eventName);
    }

    void OnLoadedScene(Scene scene, LoadSceneMode mode)
    {
    }

    internal void SetUserId(int id)
    {
        _userId = id;  
    }

    internal int GetUserId()
    {
        return _userId;
    }

    public void GetFriends()
    {
        FB.API("/me/friends?fields=first_name,id", HttpMethod.GET, RequestFriendsCallback);
    }
    /// <summary>
    /// Hands out null until RequestFriendsCallback has stored a first successful answer.
    /// </summary>
    public void GetFriendsManager(out FriendsManager manager)
    {
        manager = friends;
    }

    /// <summary>
    /// The friends list is replaced wholesale on each answer that is not an error, and HasAnyFriend
    /// stays false until the first one arrives.
    /// </summary>
    private void RequestFriendsCallback(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            return;
        friends = new FriendsManager();
        friends.ParseFriends(result.RawResult);

        _dataLoaded = true;
    }

    internal bool HasAnyFriend()
    {
        // _dataLoaded guards the friends field, which is null before the first answer.
        if (_dataLoaded)
        {
            return (friends.Count() > 0);
        }
        else
        {
            return false;
        }
    }

    internal void SetFriendID(string friendDbId)
    {
        // An id of "-1" is recorded as false in _lastOpSucceeded, but it is still parsed and
        // appended, so the id list gains one entry per call. For example, "42" appends 42 and sets
        // true, while "-1" appends -1 and sets false. A non-numeric string throws FormatException
        // after the flag is set and before anything is appended.
        _lastOpSucceeded = (friendDbId != "-1");
        friends.SetFriendId(int.Parse(friendDbId));
    }

    internal bool HasFriendDataLoaded()
    {
        return _dataLoaded;
    }

}
