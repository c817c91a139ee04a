/*
 * Collects purchase details through setters and sends them as one analytics event named "Compras"
 * with four string entries. Any text field that is never set goes out with its placeholder
 * default.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyEvent {

	int currentLevel;
	string product = "no_product";
	string scene = "no_scene";
	string reason = "no_reason";

	public BuyEvent (){
	}

	public void SetReason(string reason){
		this.reason = reason;
	}

	public void SetLevel(int level){
		currentLevel = level;
	}
		
	public void SetScene(string scene){
		this.scene = scene;
	}

	public void SetProduct(string product){
		this.product = product;
	}

	public void SendEvent(){
		// currentLevel defaults to 0, so "0" is sent as Current_Level when SetLevel was never
		// called.
		FlurryUse.instance.LogEvent ("Compras",new Dictionary<string,string>() {
			{"Producto",
				product
			},{"Reason",
				reason
			},{"Scene",
				scene
			},{"Current_Level",
				currentLevel.ToString()
			}
		});
	}

}
