/*
 * Displays one mini character image as a Task that owns a MenuSprite. OnAwake creates the sprite
 * and requests the shared prefab, and OnUpdate polls until the prefab exists, then applies it once
 * together with any depth held in f_depth. SetCharacterID looks up the character's texture path,
 * may unload the previous texture, requests the new one and switches to PHASE_LOAD, where _Load
 * polls each frame until the texture exists before showing the sprite and applying it. The show
 * and hide flags decide whether these steps may change visibility, and the remaining methods
 * forward position, alpha and visibility calls to the sprite.
 */
using UnityEngine;

namespace Evlelia
{
	//------------------------------------------------------------------------------
	// クラス
	//------------------------------------------------------------------------------

	// ミニキャラクター表示
	public class MenuCharacter : Task
	{
		//------------------------------------------------------------------------------
		// 定数
		//------------------------------------------------------------------------------
		
		// prefab file
		private static readonly string CHARACTER_PREFAB_NAME = "MenuPrefabs/formation/minichara";
		
		// 状態
		private const int PHASE_IDLE = 0;		// idle
		private const int PHASE_LOAD = 1;		// load
		
		// 待つときは10でいいかも
		private const int ONE_DRAW_FRAME = 10;

		//------------------------------------------------------------------------------
		// 変数
		//------------------------------------------------------------------------------
		
		// 表示
		private MenuSprite f_menuSprite = null;
		
		// 深度
		private int f_depth = 0;

		// ローディング中？
		private bool f_loading = true;
		
		// プレハブ設定
		private bool f_prefabSetting = true;
		
		// テクスチャー名
		private string f_textureName = string.Empty;

		// アンロードする？
		private bool f_unloadEnable = true;
		
		// 親が表示状態？
		private bool f_showEnable = true;
		
		// 親が非表示状態？
		private bool f_hideEnable = true;
		
		// キャラクターID
		private int f_characterID = -1;

		//------------------------------------------------------------------------------
		// イベント
		//------------------------------------------------------------------------------

		// 最初の１回
		public override void OnAwake()
		{
			// The sprite is registered with this task before the prefab load is requested, so
			// OnUpdate can set the prefab on it as soon as it exists.
			SetName("MenuCharacter");
			
			// 表示
			f_menuSprite = graphic.AddMenuSprite(typeof(MenuSprite),this);
			
			// プレハブ
			resourceLoader.LoadRsPrefab(CHARACTER_PREFAB_NAME);
		}
		
		// 毎フレーム
		public override void OnUpdate()
		{
			// フェース処理
			switch(GetPhase())
			{
			// The phase step runs before the prefab check, so on the frame the prefab first
			// appears, _Load still sees f_prefabSetting as true and waits one more frame.
			case PHASE_IDLE:
				_Idle();
				break;
			case PHASE_LOAD:
				_Load();
				break;
			}

			// プレハブのロード完了
			if(f_prefabSetting && resource.ExistsRsPrefab(CHARACTER_PREFAB_NAME))
			{
				// Cleared first so the prefab is applied only once; this also switches SetDepth
				// from holding the value to applying it directly.
				f_prefabSetting = false;
				f_menuSprite.SetData(CHARACTER_PREFAB_NAME);
				// Applies the depth held by SetDepth calls made before the prefab was ready, or 0
				// if none were made.
				f_menuSprite.SetDepth(f_depth);
				// 親が非表示なら一応隠しとく
				if (!f_menuSprite.IsShown () && f_hideEnable) {
					// Hides the newly set up sprite only when it reports not shown and
					// HideParentDisable has not turned hiding off.
					f_menuSprite.Hide ();
				}
			}
		}
		
		// アイドル
		private void _Idle()
		{

		}
		
		// ロード
		private void _Load()
		{
			// プレハブが完了しているか
			if(!f_prefabSetting)
			{
				// ロード中
				if(f_loading)
				{
					// テクスチャーのロード完了
					if(resource.ExistsRsTexture("Textures/"+f_textureName))
					{
						// テクスチャ設定
						if(f_showEnable)
						{
							 //設定は決まれば出す
							f_menuSprite.Show();
						}
						// Show comes before the texture is applied and only when f_showEnable is
						// true; otherwise the texture is applied and visibility is left as it was.
						f_menuSprite.SetTexture("Textures/"+f_textureName,"texture",CHARACTER_PREFAB_NAME);
						
						// While the prefab is still missing, _Load does nothing and the phase
						// stays PHASE_LOAD, so polling simply continues. Once the texture is
						// applied, clearing f_loading makes IsLoading return false, and idling
						// stops the texture check.
						f_loading = false;
						SetPhase(PHASE_IDLE);
					}
				}
				else
				{
					// Reached when SetCharacterID already applied the texture directly and set
					// f_loading to false, so there is nothing to wait for.
					SetPhase(PHASE_IDLE);
				}
			}
		}

		//------------------------------------------------------------------------------

		// キャラクター設定
		public virtual void SetCharacterID(int characterID)
		{
			// キャラクターが違うなら
			if(f_characterID != characterID)
			{
				//　画像名が違うなら
				CharacterInfo info = Data.GetCharacterInfo(characterID);
				// The load path is taken only for a known character whose mini texture differs
				// from the current one. Two characters sharing one texture path skip loading and
				// reuse it in the else branch.
				if(info != null && f_textureName != info.miniCharaFilePath)
				{
					//　新たにロード
					// 一旦隠す
					if(f_hideEnable)
					{
						// Hiding first keeps the old image from showing while the new texture
						// loads, unless HideParentDisable turned hiding off.
						f_menuSprite.Hide();
					}
					//　アンロードしていいなら
					if(f_unloadEnable)
					{
						//　アンロードする
						UnloadTexture();
					}
					
					// 名前設定
					f_textureName = info.miniCharaFilePath;
					
					// ロード開始
					f_loading = true;
					
					// The request passes this task as owner, the same owner UnloadTexture passes
					// when releasing it; _Load then polls until the texture exists.
					resourceLoader.LoadRsTexture("Textures/"+f_textureName,this);
				}
				// ロード済みなら
				else
				{
					// Runs for an unknown character (info null) as well as for an unchanged
					// texture. The current texture is reapplied at once, and PHASE_LOAD then drops
					// to idle through _Load after the prefab is ready.
					f_loading = false;
					// テクスチャ設定
					if(f_showEnable)
					{
						//　再設定する
						f_menuSprite.Show();	
					}
					f_menuSprite.SetTexture("Textures/"+f_textureName,"texture",CHARACTER_PREFAB_NAME);
					
				}
				
				// キャラクターID設定
				f_characterID = characterID;

				// チェック開始
				SetPhase(PHASE_LOAD);
			}
			else
			{
				// Same ID as before: the sprite is shown again only when showing is allowed; with
				// f_showEnable false, the phase is left unchanged.
				if(f_showEnable)
				{
					//　設定
					f_menuSprite.Show();
					
					SetPhase(PHASE_IDLE);
				}
			}
		}

		// 親のメニューが表示状態に
		public void ShowParentEnable()
		{
			// This and ShowParentDisable only gate the Show calls made by SetCharacterID and
			// _Load; neither changes visibility by itself.
			f_showEnable = true;
		}

		// 親のメニューが非表示状態に
		public void ShowParentDisable()
		{
			f_showEnable = false;
		}

		// 親のメニューが表示状態に
		public void HideParentEnable()
		{
			// This and HideParentDisable only gate the Hide calls in SetCharacterID and in the
			// prefab setup in OnUpdate.
			f_hideEnable = true;
		}

		// 親のメニューが非表示状態に
		public void HideParentDisable()
		{
			f_hideEnable = false;
		}
		
		// ロード中？
		public bool IsLoading()
		{
			// f_loading starts as true, so this reports loading before any character is set, and
			// it stays true until a texture has been applied.
			return f_loading;
		}

		// テクスチャーのアンロード有効
		public void EnableUnload()
		{
			f_unloadEnable = true;
		}

		// テクスチャーのアンロード無効
		public void DisableUnload()
		{
			// While unloading is disabled, SetCharacterID overwrites f_textureName without an
			// unload call, so a later UnloadTexture releases only the most recent texture.
			f_unloadEnable = false;
		}

		// テクスチャーのアンロード
		public void UnloadTexture()
		{
			// Unloads only when a texture name is held. f_characterID is reset to -1 either way,
			// so the next SetCharacterID, even with the previous ID, goes through the lookup path
			// again.
			if(f_textureName != string.Empty)
			{
				resourceLoader.UnloadRsTexture("Textures/"+f_textureName,this);
				f_textureName = string.Empty;
			}
			f_characterID = -1;
		}
		
		//-------------------------------------
		// ポジション
		//-------------------------------------

		// ポジション設定
		public void SetPosition(Vector3 position)
		{
			// Vector3 overloads split into components and forward to the float overloads, which
			// call the sprite.
			SetPosition(position.x,position.y,position.z);
		}
		public void SetPosition(Vector3 position, string partsName)
		{
			SetPosition(position.x,position.y,position.z,partsName);
		}
		public void SetPosition(Vector3 position, GraphicObject.PartsInfo partsInfo)
		{
			SetPosition(position.x,position.y,position.z,partsInfo);
		}
		/// <summary>
		/// z defaults to 0 when only x and y are given.
		/// </summary>
		public void SetPosition(float x, float y, float z = 0.0f)
		{
			f_menuSprite.SetPosition(x,y,z);
		}
		public void SetPosition(float x, float y, float z, string partsName)
		{
			f_menuSprite.SetPosition(x,y,z,partsName);
		}
		public void SetPosition(float x, float y, float z, GraphicObject.PartsInfo partsInfo)
		{
			f_menuSprite.SetPosition(x,y,z,partsInfo);
		}
		
		// ポジション取得
		public Vector3 GetPosition()
		{
			return f_menuSprite.GetPosition();
		}
		public Vector3 GetPosition(string partsName)
		{
			return f_menuSprite.GetPosition(partsName);
		}

		// ポジションオフセット設定
		public void SetPositionOffset(Vector3 positionOffset)
		{
			SetPositionOffset(positionOffset.x,positionOffset.y,positionOffset.z);
		}
		public void SetPositionOffset(Vector3 positionOffset, string partsName)
		{
			SetPositionOffset(positionOffset.x,positionOffset.y,positionOffset.z,partsName);
		}
		public void SetPositionOffset(Vector3 positionOffset, GraphicObject.PartsInfo partsInfo)
		{
			SetPositionOffset(positionOffset.x,positionOffset.y,positionOffset.z,partsInfo);
		}
		public void SetPositionOffset(float x, float y, float z)
		{
			f_menuSprite.SetPositionOffset(x,y,z);
		}
		public void SetPositionOffset(float x, float y, float z, string partsName)
		{
			f_menuSprite.SetPositionOffset(x,y,z,partsName);
		}
		public void SetPositionOffset(float x, float y, float z, GraphicObject.PartsInfo partsInfo)
		{
			f_menuSprite.SetPositionOffset(x,y,z,partsInfo);
		}
		// ポジションオフセット取得
		public Vector3 GetPositionOffset()
		{
			return f_menuSprite.GetPositionOffset();
		}
		public Vector3 GetPositionOffset(string partsName)
		{
			return f_menuSprite.GetPositionOffset(partsName);
		}
		public Vector3 GetPositionOffset(GraphicObject.PartsInfo partsInfo)
		{
			return f_menuSprite.GetPositionOffset(partsInfo);
		}
		
		// ポジション移動
		public void MovePosition(Vector3 position, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			MovePosition(position.x,position.y,position.z,time,mode,loopType,delay);
		}
		public void MovePosition(float x, float y, float z, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0)
		{
			f_menuSprite.MovePosition(x,y,z,time,mode,loopType,delay);
		}
		public void MovePosition(Vector3 position, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay,string partsName)
		{
			MovePosition(position.x,position.y,position.z,time,mode,loopType,delay,partsName);
		}
		public void MovePosition(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay,string partsName)
		{
			f_menuSprite.MovePosition(x,y,z,time,mode,loopType,delay,partsName);
		}
		public void MovePosition(Vector3 position, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay,GraphicObject.PartsInfo partsInfo)
		{
			MovePosition(position.x,position.y,position.z,time,mode,loopType,delay,partsInfo);
		}
		public void MovePosition(float x, float y, float z, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay,GraphicObject.PartsInfo partsInfo)
		{
			f_menuSprite.MovePosition(x,y,z,time,mode,loopType,delay,partsInfo);
		}
		public void MovePositions(Vector3[] positions, int time = 0, Mathf.InterpolationMode mode = Mathf.InterpolationMode.Linear,Mathf.InterpolationLoopType loopType = Mathf.InterpolationLoopType.None, int delay = 0, bool orientToPath = false)
		{
			f_menuSprite.MovePositions(positions,time,mode,loopType,delay,orientToPath);
		}		
		public void MovePositions(Vector3[] positions, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, bool orientToPath,string partsName)
		{
			f_menuSprite.MovePositions(positions,time,mode,loopType,delay,orientToPath,partsName);
		}
		public void MovePositions(Vector3[] positions, int time, Mathf.InterpolationMode mode, Mathf.InterpolationLoopType loopType, int delay, bool orientToPath,GraphicObject.PartsInfo partsInfo)
		{
			f_menuSprite.MovePositions(positions,time,mode,loopType,delay,orientToPath,partsInfo);
		}

		// ポジション移動中か
		public bool IsPositionMoving()
		{
			return f_menuSprite.IsPositionMoving();
		}
		public bool IsPositionMoving(string partsName)
		{
			return f_menuSprite.IsPositionMoving(partsName);
		}
		public bool IsPositionMoving(GraphicObject.PartsInfo partsInfo)
		{
			return f_menuSprite.IsPositionMoving(partsInfo);
		}

		// ポジション移動キャンセル
		public void CancelMovePosition()
		{
			f_menuSprite.CancelMovePosition();
		}
		public void CancelMovePosition(string partsName)
		{
			f_menuSprite.CancelMovePosition(partsName);
		}
		public void CancelMovePosition(GraphicObject.PartsInfo partsInfo)
		{
			f_menuSprite.CancelMovePosition(partsInfo);
		}
		
		//-------------------------------------
		// アルファ
		//-------------------------------------
		
		// アルファ設定
		public void SetAlpha(float alpha)
		{
			f_menuSprite.SetAlpha(alpha);
		}
		public void SetAlpha(int alpha)
		{
			// Converts a 0–255 integer alpha to the float form by multiplying by about 1/255: 255
			// gives about 1.0 and 128 about 0.502.
			SetAlpha((float)(alpha*0.00392156862745));
		}
		public void SetAlpha(float alpha, string partsName)
		{
			f_menuSprite.SetAlpha(alpha,partsName);
		}
		public void SetAlpha(int alpha, string partsName)
		{
			SetAlpha((float)(alpha*0.00392156862745),partsName);
		}
		public void SetAlpha(float alpha, GraphicObject.PartsInfo partsInfo)
		{
			f_menuSprite.SetAlpha(alpha,partsInfo);
		}
		public void SetAlpha(int alpha, GraphicObject.PartsInfo partsInfo)
		{
			SetAlpha((float)(alpha*0.00392156862745),partsInfo);
		}
		
		// アルファ取得
		public float GetAlpha()
		{
			return f_menuSprite.GetAlpha();
		}
		public float GetAlpha(string partsName)
		{
			return f_menuSprite.GetAlpha(partsName);
		}
		public float GetAlpha(GraphicObject.PartsInfo partsInfo)
		{
			return f_menuSprite.GetAlpha(partsInfo);
		}
		
		//-------------------------------------
		// 表示、非表示
		//-------------------------------------
		
		// 表示
		public void Show()
		{
			// Like the parameterless Hide and IsShown, passes null for both the part and the
			// parent name to the sprite.
			Show(null);
		}
		public void Show(string partsName, string parentName = null)
		{
			f_menuSprite.Show(partsName,parentName);
		}

		// 非表示			
		public void Hide()
		{
			Hide(null);
		}
		public void Hide(string partsName, string parentName = null)
		{
			f_menuSprite.Hide(partsName,parentName);
		}

		// 表示してるか
		public bool IsShown()
		{
			return IsShown(null);
		}
		public bool IsShown(string partsName, string parentName = null)
		{
			return f_menuSprite.IsShown(partsName,parentName);
		}
		
		//-------------------------------------
		// その他
		//-------------------------------------
		
		// 深度設定
		public void SetDepth(int depth)
		{
			// 設定が済んでいなければ、設定値を保持しておく
			if(f_prefabSetting)
			{
				// Before the prefab is applied, only the value is kept, and OnUpdate later applies
				// it with SetDepth(f_depth). A later call overwrites an earlier one, so
				// SetDepth(10) then SetDepth(20) ends at 20.
				f_depth = depth;
			}
			else
			{
				f_menuSprite.SetDepth(depth);
			}
		}
		public void SetDepth(int depth, string partsName)
		{
			// 設定が済んでいなければ、設定値を保持しておく
			if(f_prefabSetting)
			{
				// Before the prefab is applied, the part name is not stored; only the depth is
				// held, and OnUpdate later applies it to the whole sprite.
				f_depth = depth;
			}
			else
			{
				f_menuSprite.SetDepth(depth,partsName);
			}
		}
		public void SetDepth(int depth, GraphicObject.PartsInfo partsInfo)
		{
			// 設定が済んでいなければ、設定値を保持しておく
			if(f_prefabSetting)
			{
				f_depth = depth;
			}
			else
			{
				f_menuSprite.SetDepth(depth,partsInfo);
			}
		}

		// テクスチャー名を取得
		public string GetTextureName()
		{
			// Empty before the first load and after UnloadTexture; otherwise the path without the
			// Textures/ prefix.
			return f_textureName;
		}

		// キャラクターIDを取得
		public int GetCharacterID()
		{
			// -1 before any character is set and after UnloadTexture.
			return f_characterID;
		}
	}
}
