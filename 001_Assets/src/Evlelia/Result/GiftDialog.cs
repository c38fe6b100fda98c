/*
 * Shows a gift popup with a message and a reward icon. SetItemID builds the message from a system
 * text template and starts a coroutine that loads the icon texture. OnReady loads the popup
 * prefab, and OnLoaded fills the popup and opens it. The icon load and the popup load can finish
 * in either order, so f_loaded and f_opened let whichever finishes second show the icon. Closing
 * stops the coroutine and sets the exit code when the close button was pressed.
 */
using UnityEngine;
using System;
using System.Collections;
using Evlelia;

namespace Evlelia
{
	public class GiftDialog : Dialog
	{
		public static readonly string[] MenuNames = new string[]
		{
			"MenuPrefabs/common/popup_gift"
		};

		public const int ARGS_TEXT = 0;

		public const int EXIT_CODE_CLOSE = 0;
			
		private const int MENU_DIALOG = 0;
		
		private const string BUTTON_NAME_CLOSE = "button_close";

		private string	f_text = string.Empty;

		private string	f_textureName = string.Empty;
		private int		f_itemID;
		private bool	f_loaded;
		private bool	f_opened;

		protected override void OnReady()
		{
			SetName("GiftDialog");
			
			resourceLoader.LoadRsPrefab(MenuNames, null);
			
			Load();
		}

		protected override void OnLoaded(int groupNo)
		{
			// A text argument, if given, replaces any message already set by SetItemID.
			if (f_args.Length >=1 )
				f_text = (string)f_args[ARGS_TEXT];

			
			SetData(MenuNames, MENU_DIALOG, true, true, true);
			
			// Keeps the close button one depth above the dialog.
			f_menuSprites[MENU_DIALOG].SetDepth(1025);
			f_menuSprites[MENU_DIALOG].SetDepth(1026, BUTTON_NAME_CLOSE);
			
			f_menuSprites[MENU_DIALOG].SetText(f_text, "text_gift");
			// If the icon has not finished loading, it stays hidden here. LoadIconTexture shows it
			// later, because f_opened is now true.
			if ( !f_loaded ){
				f_menuSprites[MENU_DIALOG].Hide("textures_item");
			}else{
				f_menuSprites[MENU_DIALOG].SetTexture(f_textureName, "textures_item");
				f_menuSprites[MENU_DIALOG].Show("textures_item");
			}
			f_opened = true; 
			Open(MENU_DIALOG);

			sound.effect.Play(Constant.SE_ITEMOPEN);
		}

		protected override void OnClosed(int groupNo)
		{
			if (f_decidedButtonName == BUTTON_NAME_CLOSE)
			{
				f_exitCode = EXIT_CODE_CLOSE;
			}
			
			// Stopping by name matches the string-based StartCoroutine calls, so a load that is
			// still polling is abandoned.
			this.StopCoroutine("LoadIconTexture");

			base.OnClosed(groupNo);
		}

		/// <summary>
		/// itemID is used only for ITEM rewards. num fills the count placeholder; for example, num
		/// 300 turns "{coin}" into "300". COIN and RB share the same template and placeholder.
		/// Unlisted types set nothing and start no load. If no icon info is found, the texture name
		/// is left unchanged.
		/// </summary>
		public void SetItemID(Define.RewardType rewardType,int itemID,int num)
		{
			switch(rewardType)
			{
				case Define.RewardType.COIN:
					string wkStr1 = Data.GetSystemText("390005");
					wkStr1 = wkStr1.Replace("{coin}",""+num);
				
					RewardIconInfo iInfo1 = Data.GetRewardIconInfo((int)Define.RewardType.COIN);	
					if (iInfo1 != null){
						f_textureName = "Textures/"+iInfo1.dailyMissionPath;
					}

					// テキスト
					f_text = wkStr1;
					
					// アイコン
					StartCoroutine("LoadIconTexture");
					break;
				case Define.RewardType.RB:
					string wkStr3 = Data.GetSystemText("390005");
					wkStr3 = wkStr3.Replace("{coin}",""+num);
					
					RewardIconInfo iInfo3 = Data.GetRewardIconInfo((int)Define.RewardType.RB);	
					if (iInfo3 != null){
						f_textureName = "Textures/"+iInfo3.dailyMissionPath;
					}
					
					// テキスト
					f_text = wkStr3;
					
					// アイコン
					StartCoroutine("LoadIconTexture");
					break;                
				case Define.RewardType.GOLD:
					string wkStr2 = Data.GetSystemText("390004");
					wkStr2 = wkStr2.Replace("{gold}",""+num);

					RewardIconInfo iInfo2 = Data.GetRewardIconInfo((int)Define.RewardType.GOLD);	
					if (iInfo2 != null){
						f_textureName = "Textures/"+iInfo2.dailyMissionPath;
					}

					// テキスト
					f_text = wkStr2;

					// アイコン
					StartCoroutine("LoadIconTexture");
					break;
				case Define.RewardType.ITEM:
					string wkStr4 = Data.GetSystemText("390003");
					
					f_itemID = itemID;
					ItemInfo iInfo4 = Data.GetItemInfo(f_itemID);	
					if (iInfo4 != null){
						f_textureName = "Textures/"+iInfo4.iconFilePath;
						// If the item is unknown, the {itemName} placeholder stays in the text.
						wkStr4 = wkStr4.Replace("{itemName}",iInfo4.nameOfJapanese);
					}
					wkStr4 = wkStr4.Replace("{numItems}",""+num);
					
					// テキスト
					f_text = wkStr4;
					
					// アイコン
					StartCoroutine("LoadIconTexture");
					break;
				// Brave rewards ignore num.
				case Define.RewardType.BRAVE:
					f_text = Data.GetSystemText("390002");
					
					RewardIconInfo iInfo5 = Data.GetRewardIconInfo((int)Define.RewardType.BRAVE);	
					if (iInfo5 != null){
						f_textureName = "Textures/"+iInfo5.dailyMissionPath;
					}			

					StartCoroutine("LoadIconTexture");
					break;
			}
		}
		
		private IEnumerator LoadIconTexture()
		{
			resourceLoader.LoadRsTexture(f_textureName,this);
			// Polls once per frame until the texture exists, with no timeout.
			while (!resource.ExistsRsTexture(f_textureName))
			{
				yield return null;
			}
			f_loaded = true;

			if ( f_opened )
			{
				f_menuSprites[MENU_DIALOG].SetTexture(f_textureName, "textures_item");
				f_menuSprites[MENU_DIALOG].Show("textures_item");
				
			}
		}			
	}
}
