/*
 * Builds player objects at runtime by loading prefabs through ResourceCenter and parenting the
 * instantiated role and board models under a root object. The Current variants read the character
 * and skateboard from the GameManager singleton and return null when it is absent, while the other
 * variants take them as arguments. Role models load from Prefabs/Role/ and board models from
 * Prefabs/Pet/, each named by a texture-name field. Previews get a GroupAnimatorControl on an
 * empty root, and playable objects start from the PlayerSetting prefab and are returned as its
 * PlayerControl.
 */
using UnityEngine;

public static class PlayerControlGenerater 
{
	public static GroupAnimatorControl GetCurrentPlayerPreview()
	{
		if (UnitySingleton<GameManager>.Instance) {
			Character curChar = UnitySingleton<GameManager>.Instance.CurrentCharacter;
			Skateboard curBoard = UnitySingleton<GameManager>.Instance.CurrentSkateboard;
			return GetPlayerPreview(curChar, curBoard);
		}
		return null;
	}
	
	/// <summary>
	/// A null character or board, or a prefab that fails to load, just leaves that model out; the
	/// root object is created in every case.
	/// </summary>
	public static GroupAnimatorControl GetPlayerPreview(Character character, Skateboard board)
	{
		GameObject characterModel = null;
		if(character != null) {
			characterModel = ResourceCenter.Load ("Prefabs/Role/" + character.HumanTextureName) as GameObject;
		}
		
		GameObject boardModel = null;
		if(board != null) {
			boardModel = ResourceCenter.Load ("Prefabs/Pet/" + board.SkateboardTextureName) as GameObject;
		}
		
		GameObject player = new GameObject("Character");
		
		// The "as GameObject" cast yields null for anything else, and Unity's bool check on a null
		// GameObject is false, so such a load is skipped too.
		if(characterModel) {
			characterModel = GameObject.Instantiate(characterModel) as GameObject;
			characterModel.transform.parent = player.transform;
			characterModel.transform.localPosition = Vector3.zero;
			characterModel.transform.localScale = Vector3.one;
		}
		
		if(boardModel) {
			boardModel = GameObject.Instantiate(boardModel) as GameObject;
			boardModel.transform.parent = player.transform;
			boardModel.transform.localPosition = Vector3.zero;
			boardModel.transform.localScale = Vector3.one;
		}
		
		return player.AddComponent<GroupAnimatorControl>();
	}
	
	
	private const string DEFAULT_PLAYERSETTING = "PlayerSetting";

    public static PlayerControl GetCurrentPlayerOverNetwork()
    {
        if (UnitySingleton<GameManager>.Instance)
        {
            return GetPlayer();
        }
        return null;
    }
	
	public static PlayerControl GetCurrentPlayer()
	{
		if (UnitySingleton<GameManager>.Instance)
		{
			Character curChar = UnitySingleton<GameManager>.Instance.CurrentCharacter;
			Skateboard curBoard = UnitySingleton<GameManager>.Instance.CurrentSkateboard;
			return GetPlayer(curChar, curBoard);
		}
		return null;
	}
	
	/// <summary>
	/// Unlike the preview, the root here is an instance of the PlayerSetting prefab, and both
	/// models sit under it at local origin with unit scale.
	/// </summary>
	public static PlayerControl GetPlayer(Character character, Skateboard board)
	{
		GameObject characterModel = null;
		if(character != null) {
			characterModel = ResourceCenter.Load ("Prefabs/Role/" + character.HumanTextureName) as GameObject;
		}

		GameObject boardModel = null;
		if(board != null) {
			boardModel = ResourceCenter.Load ("Prefabs/Pet/" + board.SkateboardTextureName) as GameObject;
		}

		GameObject player = ResourceCenter.Load("Prefabs/" + DEFAULT_PLAYERSETTING) as GameObject;
		
		if(player) {
			player = GameObject.Instantiate (player) as GameObject;
			PlayerControl playerControl = player.GetComponent<PlayerControl>();
			// The prefab may lack a PlayerControl, so one is added to make sure a non-null
			// component is returned.
			if(playerControl == null) {
				playerControl = player.AddComponent<PlayerControl>();
			}

			if(characterModel) {
				characterModel = GameObject.Instantiate(characterModel) as GameObject;
				characterModel.transform.parent = player.transform;
				characterModel.transform.localPosition = Vector3.zero;
				characterModel.transform.localScale = Vector3.one;
			}

			if(boardModel) {
				boardModel = GameObject.Instantiate(boardModel) as GameObject;
				boardModel.transform.parent = player.transform;
				boardModel.transform.localPosition = Vector3.zero;
				boardModel.transform.localScale = Vector3.one;
				// Only set when a board is present; FindChild looks at direct children named
				// PetPos and gives null if none exists.
				playerControl.petPOSTrans = boardModel.transform.FindChild("PetPos");
			}
			// Called only after both models are parented, so anything these calls find among the
			// children includes them.
			PlatformerCharacter2D player2DCharacterScript = player.GetComponent<PlatformerCharacter2D>();
			if(player2DCharacterScript) {
				player2DCharacterScript.IniAnimatorFromChild();
				player2DCharacterScript.IniSpriteRendererFromChild();
			}
			return playerControl;
		}
		// Fallback when PlayerSetting fails to load: a bare object named Player with a fresh
		// PlayerControl and no models.
		return new GameObject("Player").AddComponent<PlayerControl>();
	}
	
	/// <summary>
	/// Instantiates PlayerSetting at the world origin with no role or board models;
	/// GetCurrentPlayerOverNetwork and GetNPC return objects built this same way.
	/// </summary>
	public static PlayerControl GetPlayer()
	{
		Object prefabPlayer = ResourceCenter.Load("Prefabs/" + DEFAULT_PLAYERSETTING);
		GameObject player = Object.Instantiate(prefabPlayer,Vector3.zero,Quaternion.identity) as GameObject;
		
		if(player) {
			PlayerControl playerControl = player.GetComponent<PlayerControl>();
			if(playerControl == null) {
				playerControl = player.AddComponent<PlayerControl>();
			}
			return playerControl;
		}
		return new GameObject("Player").AddComponent<PlayerControl>();
	}

    public static PlayerControl GetNPC()
    {
        Object prefabPlayer = ResourceCenter.Load("Prefabs/" + DEFAULT_PLAYERSETTING);
        GameObject player = Object.Instantiate(prefabPlayer, Vector3.zero, Quaternion.identity) as GameObject;

        if (player)
        {
            PlayerControl playerControl = player.GetComponent<PlayerControl>();
            if (playerControl == null)
            {
                playerControl = player.AddComponent<PlayerControl>();
            }
            return playerControl;
        }
        return new GameObject("Player").AddComponent<PlayerControl>();
    }
}
