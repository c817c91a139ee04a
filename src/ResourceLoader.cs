/*
 * Builds a Resources path for a gear texture from the game name, gear type and zero-based index,
 * then loads it. Outside WorldCup, pants and socks share the shirt folder, and WorldCup balls are
 * split into two shape folders.
 */
using UnityEngine;

public static class ResourceLoader
{
    public static Texture GetGearTexture(string game, CustomizationManager.GearType type, int index)
    {
        string path = "Resources_" + game + "/Customization/";

        // A gear type with no case adds no folder, which gives Customization/ followed directly by
        // the number.
        switch (type)
        {
            case CustomizationManager.GearType.SHIRT:
                path += "Shirts/";
                break;
            case CustomizationManager.GearType.PANTS:
                if (game == "WorldCup")
                {
                    path += "Pants/";
                }
                else
                {
                    path += "Shirts/";
                }
                break;
            case CustomizationManager.GearType.BOOTS:
                path += "Botas/";
                break;
            case CustomizationManager.GearType.BALLS:
                path += "Pelotas/";
                if (game == "WorldCup")
                {
                    // Index 0 goes to Hexagonal/1, index 1 to Esferoidal/2, and index 11 to
                    // Esferoidal/12.
                    if (index == 1 || index >= 11)
                    {
                        path += "Esferoidal/";
                    }
                    else
                    {
                        path += "Hexagonal/";
                    }
                }
                break;
            case CustomizationManager.GearType.TRAILS:
                path += "Trails/";
                break;
            case CustomizationManager.GearType.SOCKS:
                if (game == "WorldCup")
                {
                    path += "Socks/";
                }
                else
                {
                    path += "Shirts/";
                }
                break;
        }

        // File names are one-based, so index 0 loads the file named 1.
        path += (index + 1).ToString();

        // Resources.Load returns null when no texture exists at the path.
        return Resources.Load<Texture>(path);
    }
}
