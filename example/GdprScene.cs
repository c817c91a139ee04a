// The GDPR scene: the consent page shown at launch. Its GDPR script loads Home in the background
// and lets it in when the player accepts.
using UnityEngine;

public static class GdprScene
{
	public static void Build()
	{
		var gdpr = Kit.Obj("GDPR").AddComponent<GDPR>();
		var canvas = Kit.Obj("Canvas");
		// No DataSaver exists yet here (AutoLocalizingText needs it), so the page is put in the
		// device language from the same table.
		Localization.Initialize();
		string language = Application.systemLanguage.ToString();
		Kit.Label("GdprText", canvas, Localization.GetString(language, "GDPR.Text"));
		var accept = Kit.Button("AcceptButton", canvas, gdpr.OnAcceptButton);
		Kit.Label("Label", accept.gameObject, Localization.GetString(language, "GDPR.Accept"));
		Kit.Button("LinkButton", canvas, gdpr.OnLinkButton);
	}
}
