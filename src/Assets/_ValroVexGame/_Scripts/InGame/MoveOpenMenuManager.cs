/*
 * Decides, after a match result, whether the player's current level unlocks a multiplayer mode or
 * a shop item, and remembers which lobby menu to jump to. Initialize loads the three multiplayer
 * limit entries that CheckOpenMenu compares against the user's level. CheckOpenItem scans the item
 * tables for a matching unlock level. When the user confirms, OnMoveMenu or OnMoveItemOpenMenu
 * copies the pending target into moveMainLobbyMenu and hands control back to the in-game manager.
 * Throughout, MainLobbyMenu.Size serves as the "no destination" value.
 */
using UnityEngine;
using System.IO;

public class MoveOpenMenuManager : MonoBehaviour
{
	static MoveOpenMenuManager _instance;

	/// <summary>
	/// The lobby menu to open next. It stays at MainLobbyMenu.Size until one of the confirm
	/// handlers copies a pending target into it.
	/// </summary>
	public MainLobbyMenu moveMainLobbyMenu;

	MainLobbyMenu mainLobbyMenu;
	MainLobbyMenu itemOpenMainLobbyMenu;

	public MenuLimitedData rushModeLimitedData;
	public MenuLimitedData crazyModeLimitedData;

	public MenuLimitedData multi_1_LimitedData;
	public MenuLimitedData multi_2_LimitedData;
	public MenuLimitedData multi_3_LimitedData;

	/// <summary>
	/// Lazily resolves the singleton. It first searches the scene, and only if nothing is found
	/// creates a new GameObject with the component and marks it DontDestroyOnLoad. An instance
	/// found in the scene is not marked this way.
	/// </summary>
	public static MoveOpenMenuManager Instance
	{
		get
		{
			if(null == _instance)
			{
				// I don't have an instance in memory
				// Check if there isn't one in the scene. I could have accidentally made a prefab for it.
				_instance = FindObjectOfType<MoveOpenMenuManager>();
				if (!_instance)
				{
					// If not, instantiate on and mark it as never destroy.
					GameObject o = new GameObject();
					o.name = "MoveOpenMenuManager";
					_instance = o.AddComponent(typeof(MoveOpenMenuManager)) as MoveOpenMenuManager;
					DontDestroyOnLoad(o);
				}
			}
			
			return _instance;
		}
	}

	public void Initialize()
	{
		// Size acts as the sentinel for "no menu chosen", so every target starts cleared.
		moveMainLobbyMenu 		 = MainLobbyMenu.Size;
		mainLobbyMenu 			 = MainLobbyMenu.Size;
		itemOpenMainLobbyMenu 	 = MainLobbyMenu.Size;

		multi_1_LimitedData		 = GameDataBase.GetInstance ().GetMenuLimitedData (GamePlayMode.Multi_1);
		multi_2_LimitedData		 = GameDataBase.GetInstance ().GetMenuLimitedData (GamePlayMode.Multi_2);
		multi_3_LimitedData		 = GameDataBase.GetInstance ().GetMenuLimitedData (GamePlayMode.Multi_3);
	}

	public bool CheckOpenMenu()
	{
		bool isOpen = false;

		// Cleared on each check, so a popup the user cancels leaves no stale destination behind.
		moveMainLobbyMenu 	= MainLobbyMenu.Size;
		mainLobbyMenu 		= MainLobbyMenu.Size;
		
		// Only an exact level match triggers, so each unlock is announced at a single level. The
		// modes are tested in order 1, 2, 3, and the first match wins.
		if (multi_1_LimitedData.level == Common.mainUserInfo.level) 
		{
			isOpen = true;
			mainLobbyMenu = MainLobbyMenu.Multi;

			// The prize is formatted with "#,###", so 1500 appears as "1,500". The popup names
			// "OnMoveMenu" as its callback by string, so renaming that method breaks the OK
			// button.
			PopupDialogController.Create (multi_1_LimitedData.title, string.Format (multi_1_LimitedData.message, Common.multiPrize[0].ToString("#,###")), PopupType.MB_OKCancle, this.gameObject, "OnMoveMenu", string.Empty, string.Empty, false);
		} else if (multi_2_LimitedData.level == Common.mainUserInfo.level) 
		{
			isOpen = true;
			mainLobbyMenu = MainLobbyMenu.Multi;

			PopupDialogController.Create (multi_2_LimitedData.title, string.Format (multi_2_LimitedData.message, Common.multiPrize[1].ToString("#,###")), PopupType.MB_OKCancle, this.gameObject, "OnMoveMenu", string.Empty, string.Empty, false);
		} else if (multi_3_LimitedData.level == Common.mainUserInfo.level) 
		{
			isOpen = true;
			mainLobbyMenu = MainLobbyMenu.Multi;

			PopupDialogController.Create (multi_3_LimitedData.title, string.Format (multi_3_LimitedData.message, Common.multiPrize[2].ToString("#,###")), PopupType.MB_OKCancle, this.gameObject, "OnMoveMenu", string.Empty, string.Empty, false);
		}

		return isOpen;
	}

	public bool CheckOpenItem()
	{
		// Only resets state and finds a match. Unlike CheckOpenMenu, no popup is created here, so
		// the caller must arrange for OnMoveItemOpenMenu to be invoked.
		moveMainLobbyMenu 			= MainLobbyMenu.Size;
		itemOpenMainLobbyMenu 		= MainLobbyMenu.Size;

		// The tables are checked in order: rifles, bullets, arms, then help items. The method
		// returns on the first item whose limitLevel equals the user's level.
		for (int i = 0; i < GameDataBase.GetInstance ().rifleDatase.Count; i++) 
		{
			if (GameDataBase.GetInstance ().rifleDatase [i].limitLevel == Common.mainUserInfo.level) 
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}

		for (int i = 0; i < GameDataBase.GetInstance ().bulletDatase.Count; i++) 
		{
			if (GameDataBase.GetInstance ().bulletDatase [i].limitLevel == Common.mainUserInfo.level) 
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}

		for (int i = 0; i < GameDataBase.GetInstance ().armDatase.Count; i++) 
		{
			if (GameDataBase.GetInstance ().armDatase [i].limitLevel == Common.mainUserInfo.level) 
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}

		for (int i = 0; i < GameDataBase.GetInstance ().helpItemDatase.Count; i++) 
		{
			if (GameDataBase.GetInstance ().helpItemDatase [i].limitLevel == Common.mainUserInfo.level) 
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				return true;
			}
		}

		return false;
	}

	public void OnMoveMenu()
	{
		// Promotes the pending target set by CheckOpenMenu. If no match occurred, this is still
		// Size.
		moveMainLobbyMenu = mainLobbyMenu;
		Common.InGmaeManager.OnResultConfirm ();
	}

	public void OnMoveItemOpenMenu()
	{
		moveMainLobbyMenu = itemOpenMainLobbyMenu;
		Common.InGmaeManager.OnResultConfirm ();
	}
}
