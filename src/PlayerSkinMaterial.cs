/*
 * At Awake, applies the equipment picks stored in DataSaver. An entry equal to 3 in rows 0–2 sets
 * that row's material texture, row 3 uses BallTexturez, and row 4 stores its index in trailnumber;
 * a later index overwrites an earlier one.
 */
using UnityEngine;

public class PlayerSkinMaterial : MonoBehaviour {

	public Texture2D[] Texturez;
	public Texture2D[] BallTexturez;
	public Material[] Materialz;
	public static int trailnumber;

	void Awake () 
	{
	
		for (int i = 0; i < 8; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				if (DataSaver.instance.equipments[j][i] == 3 && j < 3)
				{
					Materialz[j].mainTexture = Texturez[i];
				}

				if (DataSaver.instance.equipments[j][i] == 3 && j == 3)
				{
					Materialz[j].mainTexture = BallTexturez[i];		
				}

				if (DataSaver.instance.equipments[j][i] == 3 && j == 4)
				{
					trailnumber = i;										
				}
			}
		}
	}
}
