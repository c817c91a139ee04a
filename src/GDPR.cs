using UnityEngine;
using UnityEngine.SceneManagement;

public class GDPR : MonoBehaviour
{
	private AsyncOperation loading;

	private void Start()
	{
		// The home scene loads in the background from the start but stays inactive until consent
		// is accepted; a player who accepted before goes straight on.
		this.loading = SceneManager.LoadSceneAsync("Home");
		this.loading.allowSceneActivation = PlayerPrefs.GetInt("GDPR") == 1;
	}

	public void OnLinkButton()
	{
		Application.OpenURL("https://www.bambostudio.example/single.php");
	}

	public void OnAcceptButton()
	{
		PlayerPrefs.SetInt("GDPR", 1);
		// Activation waits on the Start load, so this is only valid after Start has run.
		this.loading.allowSceneActivation = true;
	}
}
