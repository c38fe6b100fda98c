/*
 * Result-screen popup showing an item's name, icon and count. OnAwake binds it to its prefab, and
 * SetItemID fills it.
 */
namespace Evlelia
{
	///<summary>
	///(ja)新しいアイテムの獲得：リザルトで初めて手に入れたアイテムの名前と数を見せる（開くのは Open）
	///</summary>
	public class NewItem : Menu
	{
		private const string FILE_NAME = "MenuPrefabs/game_result/result_get_newitem";	// (ja)リザルトが読み込んでおくプレハブ
		private const int MENU_NEW_ITEM = 0;

		public override void OnAwake()
		{
			base.OnAwake();
			SetName("NewItem");
			SetData(FILE_NAME, GROUP_DEFAULT, true, false);
		}

		///<summary>
		///(ja)見せるアイテムとその数を設定する
		///</summary>
		public void SetItemID(int itemID, int num)
		{
			ItemInfo itemInfo = Data.GetItemInfo(itemID);
			// An unknown item id shows an empty name. The count is still written and the icon is
			// left as it was.
			SetText((itemInfo != null) ? itemInfo.name : string.Empty, MENU_NEW_ITEM, "text_name");
			SetText(num.ToString(), MENU_NEW_ITEM, "text_num");
			if (itemInfo != null && !string.IsNullOrEmpty(itemInfo.iconFilePath))
			{
				SetSprite(itemInfo.iconFilePath, MENU_NEW_ITEM, "icon");
			}
		}
	}
}
