/*
 * Builds Resources-style paths for UI icons and in-game sprites and loads them through
 * ResourceCenter.Load, casting the result to Sprite. The character and skateboard helpers return
 * null for a null argument before reading a texture name, while the string-based helpers format
 * whatever name they are given. Because of the as-cast, a loaded object of another type yields
 * null instead of an exception.
 */
using UnityEngine;

public static class SpriteResourceLoader
{
    public static Sprite CreateCharacter2DSprite(Character Character)
    {
        if (Character == null)
            return null;
        // For example, a HumanTextureName of A loads UI/CharacterIcon/Icon_A.
        string textureName = string.Format("UI/CharacterIcon/Icon_{0}", Character.HumanTextureName);
        return ResourceCenter.Load(textureName) as Sprite;
    }

    public static Sprite GetGiftIcon2DSprite(string iconName)
    {
        string textureName = string.Format("UI/FriendGift/{0}", iconName);
        return ResourceCenter.Load(textureName) as Sprite;
    }

    /// <summary>
    /// The pet icon is keyed by the skateboard's texture name; the skateboard icon below uses the
    /// same name with a different folder and prefix.
    /// </summary>
    public static Sprite GetPetIcon2DSprite(Skateboard skateboard)
    {
        if (skateboard != null)
        {
            string textureName = string.Format("UI/PetIcon/Icon_{0}", skateboard.SkateboardTextureName);
            return ResourceCenter.Load(textureName) as Sprite;
        }
        return null;
    }

	public static Sprite GetSkateboardIcon2DSprite(Skateboard skateboard)
	{
		if (skateboard != null)
		{
			string textureName = string.Format("UI/SkateboardIcon/SkateBoard_{0}", skateboard.SkateboardTextureName);
			return ResourceCenter.Load(textureName) as Sprite;
		}
		return null;
	}

    public static Sprite GetBalloonSprite(string spriteName)
    {
        string textureName = string.Format("Textures/Collectables/Balloon/{0}", spriteName);
        return ResourceCenter.Load(textureName) as Sprite;
    }

    public static Sprite GetCoinSprite(string spriteName)
    {
        string textureName = string.Format("Textures/Collectables/Coin/{0}", spriteName);
        return ResourceCenter.Load(textureName) as Sprite;
    }

    public static Sprite GetFloorSprite(string spriteName)
    {
        string textureName = string.Format("Textures/Foreground/{0}", spriteName);
        return ResourceCenter.Load(textureName) as Sprite;
    }

    public static Sprite GetPlatformColorSprite(string spriteName)
    {
        string textureName = string.Format("UI/MultiplayerRoom/{0}", spriteName);
        return ResourceCenter.Load(textureName) as Sprite;
    }
}
