/*
 * Each Click switches all objects in Items on together, or all off if they are open, and flips
 * IsOpen.
 */
using UnityEngine;

public class MainButtonScript : MonoBehaviour {
	public GameObject[] Items;
	bool IsOpen = false;

	public void Click()
	{
		if (IsOpen == false) 
		{
			for(int i = 0; i < Items.Length; i++)
			{
				Items[i].SetActive(true);
				IsOpen = true;
			}
		}
		else if (IsOpen == true) 
		{
			for(int i = 0; i < Items.Length; i++)
			{
				Items[i].SetActive(false);
				IsOpen = false;
			}
		}
	}
}
