// The GDPR scene: the consent page shown at launch. Its GDPR script loads Home in the background
// and lets it in when the player accepts.
using UnityEngine;

public static class GdprScene
{
	public static void Build()
	{
		var gdpr = Kit.Obj("GDPR").AddComponent<GDPR>();
		var canvas = Kit.Obj("Canvas");
		Kit.Label("GdprText", canvas, "We use your data to save your progress and to show ads. Read our privacy policy.");
		var accept = Kit.Button("AcceptButton", canvas, gdpr.OnAcceptButton);
		Kit.Label("Label", accept.gameObject, "Accept");
		Kit.Button("LinkButton", canvas, gdpr.OnLinkButton);
	}
}
