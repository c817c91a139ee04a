/*
 * Drives the Facebook login screens and the status text shown while the game's database reads or
 * writes the player's data. Login results arrive through FacebookManager.OnFacebookLogin and
 * database progress through DataBaseManager.onDBEvent; both are subscribed only while this
 * component is enabled. _initLogin separates the automatic startup flow, which uses the loading
 * panel and initStatusText, from a login the user opens with ShowFacebookWindow, which uses the
 * status window and connectStatusText. A finished read chain either accepts the cloud save or
 * opens the conflict window. From there, the compare panel, confirmation window and Choose methods
 * let the player keep local or cloud progress. A finished write chain shows the login gift.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class FacebookUIController : MonoBehaviour
{
    [Header("UI References")]
    public GameObject facebookLoginPanel;
    public GameObject facebookLoginStatus;
    public Text connectStatusText;
    public Text loginDescriptionText;
    public GameObject exitButton;
    public Button loginButton;
    public GameObject loadingPanel;
    public GameObject logButton;
    public Text initStatusText;

    [Space]
    [Header("Login Gift references")]
    public GameObject loginGift;
    public GameObject fireballContainer;
    public Text description;
    public Text buttonText;

    [Space]
    [Header("Progress comparison panel")]
    public GameObject comparePanel;
    public ProgressUI localProgress;
    public ProgressUI cloudProgress;

    [Space]
    [Header("Warning Windows")]
    public GameObject conflictWindow;
    public GameObject confirmationWindow;
    public GameObject timeOutWindow;

    //Facebook auxiliars
    private bool _initLogin;
    /// <summary>
    /// True when the last identity answer was a successful SET_ID, marking a newly registered user
    /// who may claim the gift; a successful GET_ID resets it.
    /// </summary>
    private bool _gift;

    //Synch conflict resolution
    private bool _isCloudSave;

    /// <summary>
    /// Runs before Start and before any login result, so the first OnFacebookLogin is handled as
    /// the startup flow, and the loading panel covers the screen until that result arrives.
    /// </summary>
    private void Awake()
    {
        _gift = false;
        _initLogin = true;
        loadingPanel.SetActive(true);

    }

    // Use this for initialization
    private void Start()
    {
        // An already logged-in user needs no login button; otherwise the button is wired to start
        // a login.
        if (FacebookManager.Instance.IsUserLogged())
        {
            logButton.SetActive(false);
        }
        else
        {
            loginButton.onClick.AddListener(() => {
                LogWithFacebook();
            });
        }
    }

    void OnEnable()
    {
        // Static events outlive this object, so each subscription here is paired with a removal in
        // OnDisable to stop callbacks reaching a disabled or destroyed controller.
        FacebookManager.OnFacebookLogin += OnFacebookLogin;
        DataBaseManager.onDBEvent += OnDBEvent;
    }

    void OnDisable()
    {
        FacebookManager.OnFacebookLogin -= OnFacebookLogin;
        DataBaseManager.onDBEvent -= OnDBEvent;
    }

    public void LogWithFacebook()
    {
        // The exit button stays hidden while the login is in flight; database failures in
        // OnDBEvent show it again.
        exitButton.SetActive(false);
        FacebookManager.Instance.FacebookLogin();                
    }


    public void ShowFacebookWindow()
    {
        if (!FacebookManager.Instance.IsUserLogged())
        {
            // This class never sets _initLogin back to true, so from here on every login result
            // and status text follows the user-opened path.
            _initLogin = false;
            facebookLoginPanel.SetActive(true);
        }
        else
        {
            facebookLoginStatus.SetActive(true);
        }
    }


    private void OnFacebookLogin(bool result)
    {
        // On startup, a success shows loading, starts the database chain with GetUser and hides
        // the login button, while a failure shows the button and runs the local DataSynch
        // coroutine instead.
        if (_initLogin)
        {
            if (result)
            {
                loadingPanel.SetActive(true);
                initStatusText.text = Localization.GetString(DataSaver.instance.GameLanguage, "Loading.FacebookLoginFound");
                DataBaseManager.Instance.GetUser();
                logButton.SetActive(false);
            }
            else
            {
                logButton.SetActive(true);
                StartCoroutine(DataSaver.instance.DataSynch());
            }
        }
        else
        {
            // For a user-opened login, a success closes the login window and loads through the
            // status window, while a failure shows the button and hides the login window.
            if (result)
            {
                facebookLoginPanel.GetComponent<AnimationCloser>().CloseWindow();
                LoadFacebook();
                logButton.SetActive(false);
            }
            else
            {
                logButton.SetActive(true);
                facebookLoginPanel.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Runs the same database chain as the startup success path but reports it on the status
    /// window's text.
    /// </summary>
    private void LoadFacebook()
    {
        facebookLoginStatus.SetActive(true);
        connectStatusText.text = Localization.GetString(DataSaver.instance.GameLanguage, "Loading.FacebookLoginFound");
        DataBaseManager.Instance.GetUser();
    }

    private void OnDBEvent(DataBaseManager.TypeOfRequest request, bool success)
    {
        //Solo hacemos update de las cosas en vuelo de Facebook
        if (!loadingPanel.activeInHierarchy && !facebookLoginStatus.activeInHierarchy)
            return;

        // The language is read on each event, so every status string uses the language current
        // when its event arrives.
        string language = DataSaver.instance.GameLanguage;
        // Picks the text the current flow shows: initStatusText during startup, connectStatusText
        // after ShowFacebookWindow.
        Text statusText = _initLogin ? initStatusText : connectStatusText;

        // Each success moves the text on to the next step's message. Each failure outside GET_ID
        // shows the error message and the exit button so the player can leave. Cases with no
        // effect on this screen just break.
        switch(request)
        {
            case DataBaseManager.TypeOfRequest.GET_ID://Steo1
                {
                    // A failed GET_ID shows the login-setup message instead of an error, and the
                    // exit button stays hidden.
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveData");
                        _gift = false;//Si ya se habia registrado antes de obtener el ID --> False
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetLogin");
                    }
                    break;
                }
            // _gift follows whichever of GET_ID or SET_ID succeeded last. For example, if GET_ID
            // fails and SET_ID then succeeds, _gift is true and the gift window offers the reward.
            case DataBaseManager.TypeOfRequest.SET_ID:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetData");
                        _gift = true;//Si es nuevo --> get recompensa
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.GET_USERDATA://Step2
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveEquipment");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.GET_EQUIPMENT://Step3
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveProgress");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.GET_LEVELS://Step4
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveMissions");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.GET_MISSION:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveSkill");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.GET_SKILL://Step5
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveStats");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.GET_STATS://Step6
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.RetrieveMaxProgress");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.SET_USERDATA:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetEquipment");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }

                    break;
                }
            case DataBaseManager.TypeOfRequest.SET_EQUIPMENT:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetLevels");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }

                    break;
                }
            case DataBaseManager.TypeOfRequest.SET_LEVELS:
                {
                    if (success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetMission");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }

                    break;
                }
            case DataBaseManager.TypeOfRequest.SET_MISSION:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetSkill");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }

                    break;
                }
            case DataBaseManager.TypeOfRequest.SET_SKILL:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetStats");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }

                    break;
                }
            case DataBaseManager.TypeOfRequest.SET_STATS:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.SetProgress");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }

                    break;
                }
            case DataBaseManager.TypeOfRequest.UPDATE_USERDATA:
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.Updating");
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            // The UPDATE_* requests, TEST, NONE and UPDATE_MAXPROGRESS change nothing on this
            // screen.
            case DataBaseManager.TypeOfRequest.UPDATE_EQUIPMENT:
                {
                    break;
                }
            case DataBaseManager.TypeOfRequest.UPDATE_LEVELS:
                {
                    break;
                }
            case DataBaseManager.TypeOfRequest.UPDATE_MISSION:
                {
                    break;
                }
            case DataBaseManager.TypeOfRequest.UPDATE_SKILL:
                {
                    break;
                }
            case DataBaseManager.TypeOfRequest.UPDATE_STATS:
                {
                    break;
                }
            case DataBaseManager.TypeOfRequest.TEST:
                {
                    break;
                }
            // Success closes the status window, shows the gift and strips the login button's
            // listeners so it no longer starts a login; ChangesApplied wires it again.
            case DataBaseManager.TypeOfRequest.SET_MAXPROGRESS: //Step6
                {
                    if (success)
                    {
                        facebookLoginStatus.GetComponent<AnimationCloser>().CloseWindow();
                        exitButton.SetActive(false);

                        loginGift.SetActive(true);

                        loginButton.onClick.RemoveAllListeners();
                        ShowFacebookLoginReward();
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            // Once the max progress is read, IsProgressSynchronized decides the outcome. A
            // mismatch opens the conflict window over the loading panel, and a match takes the
            // cloud save without asking.
            case DataBaseManager.TypeOfRequest.GET_MAXPROGRESS://Step1
                {
                    if(success)
                    {
                        statusText.text = Localization.GetString(language, "Loading.AllLoaded");

                        if(!DataSaver.instance.IsProgressSynchronized())
                        {
                            Debug.Log("Stop right there you criminal scum!");
                            ShowConflictWindow();
                        }
                        else
                        {
                            DataSaver.instance.ChooseCloudSave();
                            Debug.Log("Everything synchronized! Go on with your life.");
                        }
                    }
                    else
                    {
                        statusText.text = Localization.GetString(language, "Loading.Error");
                        exitButton.SetActive(true);
                    }
                    break;
                }
            case DataBaseManager.TypeOfRequest.UPDATE_MAXPROGRESS:
                {
                    break;
                }
            case DataBaseManager.TypeOfRequest.NONE:
                {
                    break;
                }
            default:
                {
                    break;
                }
        }

    }
    
    /// <summary>
    /// Also shows the loading panel, so the conflict window sits over a blocking background.
    /// </summary>
    private void ShowConflictWindow()
    {
        loadingPanel.SetActive(true);
        conflictWindow.SetActive(true);
    }

    private void ShowTimeOutWindow()
    {
        loadingPanel.SetActive(true);
        timeOutWindow.SetActive(true);
    }

    public void AcceptTimeOut()
    {
        // Closes the window and falls back to the local DataSynch coroutine, the same step taken
        // when the startup login fails.
        timeOutWindow.GetComponent<AnimationCloser>().CloseWindow();
        StartCoroutine(DataSaver.instance.DataSynch());
    }

    public void GiveFacebookReward()
    {
        loginGift.GetComponent<AnimationCloser>().CloseWindow();
        // Only a newly registered user is paid: superShots grows by 5 (12 becomes 17), is saved
        // locally first and is then pushed with UpdateUserData(false). Otherwise the window just
        // closes.
        if (_gift)
        {
            DataSaver.instance.superShots += 5;
            DataSaver.instance.SaveData();
            DataBaseManager.Instance.UpdateUserData(false);
        }
    }


    public void ShowFacebookLoginReward()
    {
        // For an existing user, the window is rewritten to an already-registered message, with the
        // fireball hidden and an OK button.
        if(!_gift)
        {
            description.text = "You were already registered." + "\n" + "You can't receive your reward twice. Sorry!";
            fireballContainer.SetActive(false);
            buttonText.text = "OK";
        }

        loginGift.SetActive(true);
    }

    //Compare progress methods

    public void ShowCompareWindow()
    {
        // Subscribes before the panel is shown so the forward update that follows a local-save
        // choice reaches OnFullForwardUpdate, which removes itself after one run; ChooseCloudSave
        // also removes it.
        DataBaseManager.onFullForwardUpdate += OnFullForwardUpdate;

        facebookLoginPanel.SetActive(false);
        loadingPanel.SetActive(true);

        // The local columns come from live DataSaver fields, and the int casts drop any fraction,
        // so 120.7 coins shows as 120. Hearts show as current/max, e.g. "3/5".
        localProgress.coins.text = ((int)DataSaver.instance.coins).ToString();
        localProgress.diamonds.text = ((int)DataSaver.instance.diamonds).ToString();
        localProgress.hearts.text = ((int)DataSaver.instance.hearts) + "/" + ((int)DataSaver.instance.maxHearts);
        localProgress.totalStars.text = DataSaver.instance.GetAllStars(ref DataSaver.instance.passedLevelsStars).ToString();
        localProgress.equipment.text = (DataSaver.instance.GetBoughtEquipment() - 1).ToString();//Descartamos la bota por defecto
        localProgress.maxProgress.text = DataSaver.instance.GetMaxLevel().ToString();

        // The cloud columns come from DataSaver's Cloud getters and use the same formatting, so
        // the two columns line up field by field.
        cloudProgress.coins.text = DataSaver.instance.GetCloudCoins().ToString();
        cloudProgress.diamonds.text = DataSaver.instance.GetCloudDiamonds().ToString();
        cloudProgress.hearts.text = DataSaver.instance.GetCloudHearts() + "/" + DataSaver.instance.GetCloudMaxHearts();
        cloudProgress.totalStars.text = DataSaver.instance.GetCloudAllStars().ToString();
        cloudProgress.equipment.text = (DataSaver.instance.GetCloudBoughtEquipment() - 1).ToString();//Descartamos la bota por defecto
        cloudProgress.maxProgress.text = DataSaver.instance.GetCloudMaxLevel().ToString();

        comparePanel.SetActive(true);
    }


    /// <summary>
    /// Always writes to initStatusText, whichever flow opened the compare panel.
    /// </summary>
    public void ShowApplyingChanges()
    {
        comparePanel.SetActive(false);
        initStatusText.text = Localization.GetString(DataSaver.instance.GameLanguage, "Loading.ApplyChanges");
    }

    public void ChangesApplied()
    {
        // Closes every login-related panel and sets up the login button from the SDK's logged-in
        // state; clearing the listeners before adding one means a single click starts a single
        // login.
        loadingPanel.SetActive(false);
        facebookLoginStatus.SetActive(false);
        facebookLoginPanel.SetActive(false);

        if (!FacebookManager.Instance.IsUserLogged())
        {
            logButton.SetActive(true);
            loginButton.onClick.RemoveAllListeners();
            loginButton.onClick.AddListener(() => {
                LogWithFacebook();
            });
        }
        else
        {
            logButton.SetActive(false);
        }
    }

    /// <summary>
    /// Runs once per subscription: it restores the panels, resumes DataSynch and then unsubscribes.
    /// </summary>
    private void OnFullForwardUpdate()
    {
        ChangesApplied();
        StartCoroutine(DataSaver.instance.DataSynch());
        DataBaseManager.onFullForwardUpdate -= OnFullForwardUpdate;
    }

    //Conflicts

    public void ShowConfirmationWindow(bool isCloudSave)
    {
        // Stored so that AcceptConfirmation, called later from the confirmation window, knows
        // which save the player picked; this must run before AcceptConfirmation.
        _isCloudSave = isCloudSave;
        confirmationWindow.SetActive(true);
    }

    public void CancelConfirmation()
    {
        confirmationWindow.GetComponent<AnimationCloser>().CloseWindow();
        // Cancelling returns to the compare panel without choosing either save.
        ShowCompare();
    }


    private void ShowCompare()
    {
        comparePanel.SetActive(true);
    }

    public void AcceptConfirmation()
    {
        // The chosen save is applied before the window's close animation starts.
        if (_isCloudSave)
            ChooseCloudSave();
        else
            ChooseLocalSave();

        confirmationWindow.GetComponent<AnimationCloser>().CloseWindow();
    }

    public void ChooseCloudSave()
    {
        //Eliminamos el callback correspondiente a la actualización en cascada de la escritura de progreso local --> los nuevos datos son erroneos
        DataBaseManager.onFullForwardUpdate -= OnFullForwardUpdate;
        DataSaver.instance.ChooseCloudSave();
    }

    public void ChooseLocalSave()
    {
        // Unlike ChooseCloudSave, this leaves the onFullForwardUpdate subscription in place, so
        // OnFullForwardUpdate can finish the flow when the update arrives.
        DataSaver.instance.ChooseLocalSave();
    }

    /// <summary>
    /// Serializable so each column's six Text references can be assigned in the Inspector for
    /// localProgress and cloudProgress.
    /// </summary>
    [System.Serializable]
    public class ProgressUI
    {
        public Text coins, diamonds, hearts, totalStars, maxProgress, equipment;
    }
}
