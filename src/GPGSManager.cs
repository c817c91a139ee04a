using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Persistent singleton for Google Play Games sign-in, which also fetches the player's picture
/// afterwards.
/// </summary>
public class GPGSManager : MonoBehaviour
{

    //---------------GPGS


    private static GPGSManager instance;

    public static GPGSManager Instance
    {
        get
        {
            return instance;
        }
    }

    bool _isUserLogged;

    //This function will be called when the login is success
    public static Action<bool> onGPGSLogin;

    Texture2D profilePic;
    //This function will be called when the picture is dowloaded
    public static Action onPictureDownloaded;

    // Use this for initialization
    void Awake()
    {
        // Only the first instance sets up the platform; later copies from scene reloads destroy
        // themselves.
        if (Instance == null)
        {

            _isUserLogged = false;

            instance = this;

            DontDestroyOnLoad(gameObject);

            PlayGamesPlatform.DebugLogEnabled = true;

            // The profile scope is needed for the display name and image URL used below.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
    .AddOauthScope("profile")
    .Build();

            // Configuration has to be set before Activate, or it does not take effect.
            PlayGamesPlatform.InitializeInstance(config);

            // activate the Games platform
            PlayGamesPlatform.Activate();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

    }

    public void Login()
    {
        if (_isUserLogged)
        {
            //User is already logged in
            Debug.LogError("User is already Logged!");
            if (onGPGSLogin != null)
            {
                // Repeat logins report false, so listeners cannot tell this case from a failed
                // sign-in.
                onGPGSLogin(false);
            }//call the event
            return;
        }

        Social.localUser.Authenticate((bool success) =>
        {

            if (success)
            {
                _isUserLogged = true;

                //We should need to download user picture, we can only do this after authentication
                StartCoroutine(StartPictureDownload());
                // "GPGSLogged" keeps the last sign-in result across launches, 1 for success and 0
                // for failure.
                PlayerPrefs.SetInt("GPGSLogged", 1);
            }
            else
            {
                _isUserLogged = false;
                PlayerPrefs.SetInt("GPGSLogged", 0); 
            }

            //Call the event
            if (onGPGSLogin != null)
            {
                // Fired after the picture download starts, not after it ends; listeners that want
                // the image wait for onPictureDownloaded.
                onGPGSLogin(success);
            }
        });
    }

    //This useful functionshows if the user is correctly logged
    public bool IsUserLogged()
    {
        return _isUserLogged;
    }

    public string GetServerAuthCode()
    {

        return PlayGamesPlatform.Instance.GetServerAuthCode();
    }

    public string GetName()
    {
        return PlayGamesPlatform.Instance.GetUserDisplayName();
    }

    public string GetAvatarURL()
    {

        return PlayGamesPlatform.Instance.GetUserImageUrl();
    }

    internal void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        _isUserLogged = false;
        PlayerPrefs.SetInt("GPGSLogged", 0);

        //Call the event
        if (onGPGSLogin != null)
        {
            onGPGSLogin(false);
        }
    }

    IEnumerator StartPictureDownload()
    {

        //From a URL, make a texture

        WWW www = new WWW(PlayGamesPlatform.Instance.GetUserImageUrl());

        yield return www;

        // A failed download leaves profilePic null, and listeners are notified in either case.
        if (string.IsNullOrEmpty(www.error))
        {
            profilePic = www.texture;
        }
        else
        {
            profilePic = null;
        }
        www.Dispose();

        //Call the event
        if (onPictureDownloaded != null)
        {
            onPictureDownloaded();
        }

    }

    internal Texture2D GetProfilePic()
    {
        return profilePic;
    }

    /// <summary>
    /// Server login result: a server failure also signs out of Play Games, so the two states agree.
    /// </summary>
    void OnPlayFabLogin(bool success)
    {
        //If login on Server object fail and user GPGS is activated, must logout from GPGS
        if (!success && _isUserLogged)
        {
            LogOut();
        }
    }

    //---------------GPGS
}
