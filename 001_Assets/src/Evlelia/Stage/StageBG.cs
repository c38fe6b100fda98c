/*
 * Builds and drives a parallax background of image-tiled layers, each drawn by its own camera,
 * plus a separate stage camera. SetStageID reads a comma-separated background text resource and
 * creates the cameras and layers. It splits the layers into retained ones, kept for the whole
 * stage, and wave layers, held in two halves of f_layers. NextWave and CreateResult load the next
 * file into the half that f_activeCount flips to, and DestroyLastLayer frees the other half.
 * Position, move, rotation and zoom calls fan out to every camera, scaling the input by each
 * layer's own move or pinch factor, while OnUpdate re-lays the sprite grids of the live layers
 * every frame.
 */
using UnityEngine;
using LitJson;
using System;
using System.Globalization;

namespace Evlelia
{
	/// <summary>
	/// A Task that owns the stage camera, the per-layer cameras and the layers; SetStageID has to
	/// run before the camera and layer methods, since it creates the stage camera and the layer and
	/// camera arrays.
	/// </summary>
	[System.Serializable]
	public class StageBG : Task
	{
		/// <summary>
		/// Only gives the task its name; cameras and layers are built later by SetStageID.
		/// </summary>
		public override void OnAwake()
		{
			SetName("StageBG");
		}

		public override void OnStart()
		{
		}

		public override void OnDestroy()
		{
		}

		/// <summary>
		/// Runs each frame and re-lays every sprite of the active wave layers and of all retained
		/// layers.
		/// </summary>
		public override void OnUpdate()
		{
			// Index i + f_numOfLayers * f_activeCount maps wave layer i to slot i when
			// f_activeCount is 0 and to slot f_numOfLayers + i when it is 1, so only the live half
			// is updated.
			for (int i = 0; i < f_numOfLayers; i++) {
				// The null check covers slots left unfilled when blank rows used up iterations in
				// SetStageID.
				if (f_layers[i + f_numOfLayers * f_activeCount] != null) {
					f_layers[i + f_numOfLayers * f_activeCount].Update();
				}
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				f_retainLayers[i].Update();
			}
		}

		/// <summary>
		/// Loads the stage's first background file and builds everything from it. The path uses the
		/// eight-digit zero-padded ID, its first five digits as the folder, and the current wave
		/// number (0 in Endless): ID 1234567 on wave 1 gives Texts/Stage/01234/01234567_1_bg. If
		/// the resource is missing nothing is built, and on a first call both layer counts stay 0,
		/// so the per-layer loops elsewhere run zero times. Call SetStartPosition first, because
		/// the start position is copied into the layers here.
		/// </summary>
		public void SetStageID(int stageID)
		{
			f_stageID = stageID;
			string fileName = string.Format("{0:D8}",f_stageID).Substring(0, 5);
			string fileWaveNum = "" + f_waveCount;
			if(Work.game.GetClearType() == Define.GameClearType.Endless) fileWaveNum = "0";
			string filePath = "Texts/Stage/"+fileName+"/"+string.Format("{0:D8}", f_stageID)+"_"+ fileWaveNum +"_bg";
			RsText rsText = resource.GetRsText(filePath);
			if (rsText != null) {
				//レイヤー数と常駐レイヤー数を決めておくデータ
				string str = rsText.GetText(0);
				string[] buf = str.Split(',');
				int index = 0;
				// Row 0 holds the total row count and the retained count. f_numOfLayers ends up as
				// the wave layer count: a header of 5,2 gives 5 rows to read, 2 retained layers
				// and 3 wave layers.
				f_numOfLayers = int.Parse(buf[index++]);
				int loopLayerNum = f_numOfLayers;
				f_numOfRetainLayers = int.Parse(buf[index++]);
				f_numOfLayers -= f_numOfRetainLayers;
				//ウェーブの大きさとカメラの設定をするデータ
				str = rsText.GetText(1);
				buf = str.Split(',');
				index = 0;
				float waveSizeX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float waveSizeY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float moveScaleX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float moveScaleY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float pinchScale = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				// Depths from the file are negated before use, here and in every layer row.
				float depth = float.Parse(buf[index++], CultureInfo.InvariantCulture) * -1.0f;
				f_waveSizeX = waveSizeX;
				f_waveSizeY = waveSizeY;
				// The stage camera draws with mask 1 << 3 over the full 1136 by 640 rect at
				// orthographic size 320, the base that SetMagnification multiplies.
				f_stageCamera = graphic.AddCamera(Work.game);
				f_stageCamera.SetDefaultSetting(Camera.TargetMode.Target2D, false);
				f_stageCamera.SetDepth(depth);
				f_stageCamera.SetOrthographicSize(320.0f);
				f_stageCamera.SetRect(0.0f, 0.0f, 1136.0f, 640.0f);
				f_stageCamera.ResetCullingMask();
				f_stageCamera.SetCullingMask(1 << 3);
				f_stageMoveScaleX = moveScaleX;
				f_stageMoveScaleY = moveScaleY;
				// f_layers holds two sets of wave layers, slots 0..n-1 and n..2n-1, so the next
				// wave can be built while the current one is still shown. f_cameras has one camera
				// per row, retained ones first, and both halves of f_layers share the wave
				// cameras.
				f_layers = new Layer[f_numOfLayers*2];
				f_cameras = new Camera[loopLayerNum];
				f_retainLayers = new Layer[f_numOfRetainLayers];
				int nowRetainIndex = 0;
				int nowCountIndex = 0;
				// Row i+2 describes one layer: prefab, image width and height, move scale X and Y,
				// pinch scale, depth, sprite columns, sprite rows, and a retain flag compared with
				// the exact text True. A blank row is skipped but still uses up one of the
				// loopLayerNum iterations.
				for (int i = 0; i < loopLayerNum; i++) {
					str = rsText.GetText(i+2);
					if (string.IsNullOrEmpty(str)) {
						continue;
					}
					buf = str.Split(',');
					index = 0;
					string prefabName = buf[index++];
					float imageSizeX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					float imageSizeY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					moveScaleX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					moveScaleY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					pinchScale = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					depth = float.Parse(buf[index++], CultureInfo.InvariantCulture) * -1.0f;
					int x = int.Parse(buf[index++]);
					int y = int.Parse(buf[index++]);
					string isRetain = buf[index++];
					// Retained layer k uses camera k, and the number 9 + k both for that camera's
					// culling mask call and for its sprites' render target, so the two have to
					// stay in step.
					if(isRetain == "True"){
						f_retainLayers[nowRetainIndex] = new Layer();
						f_cameras [nowRetainIndex] = graphic.AddCamera (Work.game);
						f_cameras[nowRetainIndex].SetDefaultSetting (Camera.TargetMode.Target2D, false);
						f_cameras [nowRetainIndex].SetDepth (depth);
						f_cameras [nowRetainIndex].SetBackGroundColor (new Color(190.0f/255.0f,223.0f/255.0f,255.0f/255.0f));
						f_retainLayers[nowRetainIndex].SetMoveScale(moveScaleX, moveScaleY);
						f_retainLayers[nowRetainIndex].SetWaveSize(Work.game.GetClearType() == Define.GameClearType.Endless ? 0 : f_waveCount, waveSizeX, waveSizeY);
						// SetSpriteNum allocates the sprites, so it has to precede SetData and
						// SetCamera, which loop over them.
						f_retainLayers[nowRetainIndex].SetSpriteNum (x,y);
						f_retainLayers[nowRetainIndex].SetStartPosition (f_startX, f_startY);
						f_retainLayers[nowRetainIndex].SetImageSize (imageSizeX, imageSizeY);
						f_retainLayers[nowRetainIndex].SetData(prefabName);
						f_cameras [nowRetainIndex].SetOrthographicSize (320.0f);
						f_cameras [nowRetainIndex].SetRect (0.0f, 0.0f, 1136.0f, 640.0f);
						f_cameras [nowRetainIndex].ResetCullingMask ();
						f_cameras [nowRetainIndex].SetCullingMask (9+nowRetainIndex);
						f_retainLayers [nowRetainIndex].SetCamera (f_cameras[nowRetainIndex], (9+nowRetainIndex));
						f_retainLayers[nowRetainIndex].SetPinchScale(pinchScale);
						nowRetainIndex++;
					}else{

						// Both halves get a Layer object, but only the current half is configured
						// here; the second one has no sprites until NextWave or CreateResult fills
						// it.
						f_layers[nowCountIndex] = new Layer();
						f_layers[nowCountIndex + f_numOfLayers] = new Layer();
						// Wave layer k takes the camera after the retained ones, index
						// f_numOfRetainLayers + k, with number 9 + f_numOfRetainLayers + k. With 2
						// retained layers, the first wave layer uses camera 2 and number 11.
						f_cameras [nowCountIndex+f_numOfRetainLayers] = graphic.AddCamera (Work.game);
						f_cameras[nowCountIndex+f_numOfRetainLayers].SetDefaultSetting (Camera.TargetMode.Target2D, false);
						f_cameras [nowCountIndex+f_numOfRetainLayers].SetDepth (depth);
						f_cameras [nowCountIndex+f_numOfRetainLayers].SetBackGroundColor (new Color(190.0f/255.0f,223.0f/255.0f,255.0f/255.0f));
						f_layers[nowCountIndex].SetStartPosition (f_startX, f_startY);
						f_layers[nowCountIndex].SetMoveScale(moveScaleX, moveScaleY);
						f_layers[nowCountIndex].SetSpriteNum(x,y);
						f_layers[nowCountIndex].SetWaveSize(Work.game.GetClearType() == Define.GameClearType.Endless ? 0 : f_waveCount, waveSizeX, waveSizeY);
						f_layers[nowCountIndex].SetImageSize(imageSizeX, imageSizeY);
						f_layers[nowCountIndex].SetData(prefabName);
						f_cameras [nowCountIndex+f_numOfRetainLayers].SetOrthographicSize (320.0f);
						f_cameras [nowCountIndex+f_numOfRetainLayers].SetRect (0.0f, 0.0f, 1136.0f, 640.0f);
						f_cameras [nowCountIndex+f_numOfRetainLayers].ResetCullingMask ();
						f_cameras [nowCountIndex+f_numOfRetainLayers].SetCullingMask (9+nowCountIndex+f_numOfRetainLayers);
						f_layers [nowCountIndex].SetCamera (f_cameras[nowCountIndex+f_numOfRetainLayers], (9+nowCountIndex+f_numOfRetainLayers));
						f_layers [nowCountIndex].SetPinchScale (pinchScale);
						nowCountIndex++;
					}
				}
			}
		}
		/// <summary>
		/// Switches to the other half of f_layers and loads the next wave's file into it, leaving
		/// the previous half in place until DestroyLastLayer. In Endless the ID comes from the
		/// saved wave status list at index f_waveCount - 1, and the wave part of the path is 0. Row
		/// 0 is not read again, so the file has to keep the layer counts that SetStageID set.
		/// Retained rows are skipped, and those layers are left unchanged.
		/// </summary>
		public void NextWave(float startX, float startY)
		{
			// Toggles between 0 and 1, and has to happen before the loop below, which writes into
			// the half this selects.
			f_activeCount = (f_activeCount + 1) % 2;
			f_waveCount ++;
			int waveID = f_stageID;
			if(Work.game.GetClearType() == Define.GameClearType.Endless){
				//エンドレスの場合は固定
				waveID = Work.serverSaveData.GetWaveStatusList(Work.playStageID)[f_waveCount - 1].ID;
			}
			string fileName = string.Format("{0:D8}",waveID).Substring(0, 5);
			string fileWaveNum = "" + f_waveCount;
			if(Work.game.GetClearType() == Define.GameClearType.Endless) fileWaveNum = "0";
			string filePath = "Texts/Stage/"+fileName+"/"+string.Format("{0:D8}", waveID)+"_"+fileWaveNum+"_bg";
			RsText rsText = resource.GetRsText(filePath);
			if (rsText != null) {
				//ウェーブの大きさとカメラの設定をするデータ
				string str = rsText.GetText(1);
				string[] buf = str.Split(',');
				int index = 0;
				float waveSizeX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float waveSizeY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float moveScaleX = float.Parse(buf[index++], CultureInfo.InvariantCulture);;
				float moveScaleY = float.Parse(buf[index++], CultureInfo.InvariantCulture);;
				float pinchScale;
				float depth = float.Parse(buf[index++], CultureInfo.InvariantCulture) * -1.0f;
				f_waveSizeX = waveSizeX;
				f_waveSizeY = waveSizeY;
				f_stageMoveScaleX = moveScaleX;
				f_stageMoveScaleY = moveScaleY;
				// Only the stage camera's depth changes here; its size, rect and mask stay as
				// SetStageID set them.
				f_stageCamera.SetDepth(depth);
				int nowNum = 0;
				int i = 0;
				// Fills wave layers in file order and reuses the cameras made by SetStageID. The
				// loop exits only when nowNum reaches f_numOfLayers, so the file needs at least
				// that many non-retained rows.
				while(true) {
					str = rsText.GetText(i+2);
					i++;
					if (string.IsNullOrEmpty(str)) {
						continue;
					}
					buf = str.Split(',');
					index = 0;
					string prefabName = buf[index++];
					float imageSizeX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					float imageSizeY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					moveScaleX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					moveScaleY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					pinchScale = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					depth = float.Parse(buf[index++], CultureInfo.InvariantCulture) * -1.0f;
					int x = int.Parse(buf[index++]);
					int y = int.Parse(buf[index++]);
					string isRetain = buf[index++];
					if(isRetain == "True"){
						continue;
					}
					f_cameras[f_numOfRetainLayers + nowNum].SetDepth(depth);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetMoveScale(moveScaleX, moveScaleY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetSpriteNum(x,y);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetWaveSize(Work.game.GetClearType() == Define.GameClearType.Endless ? 0 : f_waveCount, waveSizeX, waveSizeY);
					// The new layer starts past the old one. With f_startX 0, startX 2000, image
					// width 1136 and wave width 2272, its X is 0 + 2000 + 1136 - 2272 = 864.
					// f_waveSizeX already holds this wave's width, set above.
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetStartPosition(f_startX + startX + imageSizeX - f_waveSizeX, f_startY + startY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetImageSize(imageSizeX, imageSizeY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetData(prefabName);
					// Points this layer's sprites at the same camera number that the old half's
					// sprites use until DestroyLastLayer terminates them.
					f_layers[nowNum +f_activeCount * f_numOfLayers].SetCamera (f_cameras[f_numOfRetainLayers+nowNum],(9+f_numOfRetainLayers+nowNum));
					f_layers[nowNum +f_activeCount * f_numOfLayers].SetPinchScale (pinchScale);
					nowNum ++;
					if(nowNum == f_numOfLayers) break;
				}
			}
		}
		/// <summary>
		/// Works like NextWave but loads the stage's result background: wave 0 of the ID whose last
		/// three digits are 000, so stage 1234567 reads Texts/Stage/01234/01234000_0_bg. Unlike
		/// NextWave, the ID is not looked up from saved data in Endless, though the wave index
		/// passed to the layers is still 0 there.
		/// </summary>
		public void CreateResult(float startX, float startY)
		{
			f_activeCount = (f_activeCount + 1) % 2;
			f_waveCount ++;
			int waveID = f_stageID;
			string fileName = string.Format("{0:D8}",waveID).Substring(0, 5);
			string fileWaveNum = "" + 0;
			string filePath = "Texts/Stage/"+fileName+"/"+fileName+"000"+"_"+fileWaveNum+"_bg";
			RsText rsText = resource.GetRsText(filePath);
			if (rsText != null) {
				//ウェーブの大きさとカメラの設定をするデータ
				string str = rsText.GetText(1);
				string[] buf = str.Split(',');
				int index = 0;
				float waveSizeX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float waveSizeY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
				float moveScaleX = float.Parse(buf[index++], CultureInfo.InvariantCulture);;
				float moveScaleY = float.Parse(buf[index++], CultureInfo.InvariantCulture);;
				float pinchScale;
				float depth = float.Parse(buf[index++], CultureInfo.InvariantCulture) * -1.0f;
				f_waveSizeX = waveSizeX;
				f_waveSizeY = waveSizeY;
				f_stageMoveScaleX = moveScaleX;
				f_stageMoveScaleY = moveScaleY;
				f_stageCamera.SetDepth(depth);
				int nowNum = 0;
				int i = 0;
				while(true) {
					str = rsText.GetText(i+2);
					i++;
					if (string.IsNullOrEmpty(str)) {
						continue;
					}
					buf = str.Split(',');
					index = 0;
					string prefabName = buf[index++];
					float imageSizeX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					float imageSizeY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					moveScaleX = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					moveScaleY = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					pinchScale = float.Parse(buf[index++], CultureInfo.InvariantCulture);
					depth = float.Parse(buf[index++], CultureInfo.InvariantCulture) * -1.0f;
					int x = int.Parse(buf[index++]);
					int y = int.Parse(buf[index++]);
					string isRetain = buf[index++];
					if(isRetain == "True"){
						continue;
					}
					f_cameras[f_numOfRetainLayers + nowNum].SetDepth(depth);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetMoveScale(moveScaleX, moveScaleY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetSpriteNum(x,y);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetWaveSize(Work.game.GetClearType() == Define.GameClearType.Endless ? 0 : f_waveCount, waveSizeX, waveSizeY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetStartPosition(f_startX + startX + imageSizeX - f_waveSizeX, f_startY + startY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetImageSize(imageSizeX, imageSizeY);
					f_layers[nowNum+f_activeCount * f_numOfLayers].SetData(prefabName);
					f_layers[nowNum +f_activeCount * f_numOfLayers].SetCamera (f_cameras[f_numOfRetainLayers+nowNum],(9+f_numOfRetainLayers+nowNum));
					f_layers[nowNum +f_activeCount * f_numOfLayers].SetPinchScale (pinchScale);
					nowNum ++;
					if(nowNum == f_numOfLayers) break;
				}
			}
		}

		/// <summary>
		/// SetData, SetMoveScale and SetImageSize reach only the wave layer with this ID in the
		/// active half; retained layers cannot be changed through them.
		/// </summary>
		public void SetData(int ID, string prefabName)
		{
			f_layers[ID + f_numOfLayers * f_activeCount].SetData(prefabName);
		}
		/// <summary>
		/// The new scale takes effect on the next position or move call, since those read it from
		/// the layer at call time.
		/// </summary>
		public void SetMoveScale(int ID, float moveScaleX, float moveScaleY)
		{
			f_layers[ID + f_numOfLayers * f_activeCount].SetMoveScale(moveScaleX, moveScaleY);
		}
		public void SetImageSize(int ID, Vector2 size)
		{
			f_layers[ID + f_numOfLayers * f_activeCount].SetImageSize(size);
		}
		/// <summary>
		/// Stores the base start used by SetStageID and added to in NextWave and CreateResult;
		/// layers that already exist do not move.
		/// </summary>
		public void SetStartPosition(float startX, float startY)
		{
			f_startX = startX;
			f_startY = startY;
		}
		/// <summary>
		/// Places every camera at the given point times its move scale, which produces the
		/// parallax. At (1000, 200), a layer with scale (0.5, 0.25) puts its camera at (500, 50),
		/// and the stage camera uses f_stageMoveScaleX and Y the same way. With f_ignoreScale, the
		/// Y factor becomes 1 for every camera, so that camera goes to (500, 200) while X stays
		/// scaled.
		/// </summary>
		public void SetPosition(float positionX, float positionY)
		{
			if(f_ignoreScale)
				f_stageCamera.SetPosition(positionX * f_stageMoveScaleX, positionY, 0.0f);
			else
				f_stageCamera.SetPosition(positionX * f_stageMoveScaleX, positionY * f_stageMoveScaleY, 0.0f);
			// Wave camera f_numOfRetainLayers + i follows active layer i, and retained camera i
			// follows f_retainLayers[i].
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers [i + f_numOfLayers * f_activeCount].GetMoveScaleX ();
				float moveScaleY = f_layers [i + f_numOfLayers * f_activeCount].GetMoveScaleY ();
				if (f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras [f_numOfRetainLayers + i].SetPosition (positionX * moveScaleX, positionY * moveScaleY, 0.0f);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers [i].GetMoveScaleX ();
				float moveScaleY = f_retainLayers [i].GetMoveScaleY ();
				if (f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras [i].SetPosition (positionX * moveScaleX, positionY * moveScaleY, 0.0f);
			}
		}
		/// <summary>
		/// Adds the scaled offset to where each camera is now, not to the stage camera's position,
		/// so cameras that have drifted apart stay apart.
		/// </summary>
		public void SetPositionOffset(float offsetX, float offsetY)
		{
			Vector3 position = f_stageCamera.GetPosition();
			if(f_ignoreScale)
				f_stageCamera.SetPosition(position.x + offsetX * f_stageMoveScaleX, position.y + offsetY, 0.0f);
			else
				f_stageCamera.SetPosition(position.x + offsetX * f_stageMoveScaleX, position.y + offsetY * f_stageMoveScaleY, 0.0f);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleX();
				float moveScaleY = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[f_numOfRetainLayers + i].GetPosition();
				f_cameras[f_numOfRetainLayers + i].SetPosition(position.x + offsetX * moveScaleX, position.y + offsetY * moveScaleY, 0.0f);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers[i].GetMoveScaleX();
				float moveScaleY = f_retainLayers[i].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[i].GetPosition();
				f_cameras[i].SetPosition(position.x + offsetX * moveScaleX, position.y + offsetY * moveScaleY, 0.0f);
			}
		}
		/// <summary>
		/// Vector2 form of SetPosition(float, float), with the same scaling.
		/// </summary>
		public void SetPosition(Vector2 position)
		{
			if(f_ignoreScale)
				f_stageCamera.SetPosition(position.x * f_stageMoveScaleX, position.y, 0.0f);
			else
				f_stageCamera.SetPosition(position.x * f_stageMoveScaleX, position.y * f_stageMoveScaleY, 0.0f);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers [i + f_numOfLayers * f_activeCount].GetMoveScaleX ();
				float moveScaleY = f_layers [i + f_numOfLayers * f_activeCount].GetMoveScaleY ();
				if (f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras [f_numOfRetainLayers + i].SetPosition (position.x * moveScaleX, position.y * moveScaleY, 0.0f);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers [i].GetMoveScaleX ();
				float moveScaleY = f_retainLayers [i].GetMoveScaleY ();
				if (f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras [i].SetPosition (position.x * moveScaleX, position.y * moveScaleY, 0.0f);
			}
		}
		/// <summary>
		/// Vector3 form of SetPositionOffset; offset.z is ignored and every camera's z is set to 0.
		/// </summary>
		public void SetOffsetPosition(Vector3 offset)
		{
			Vector3 position = f_stageCamera.GetPosition();
			if(f_ignoreScale)
				f_stageCamera.SetPosition(position.x + offset.x * f_stageMoveScaleX, position.y + offset.y, 0.0f);
			else
				f_stageCamera.SetPosition(position.x + offset.x * f_stageMoveScaleX, position.y + offset.y * f_stageMoveScaleY, 0.0f);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleX();
				float moveScaleY = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[f_numOfRetainLayers + i].GetPosition();
				f_cameras[f_numOfRetainLayers + i].SetPosition(position.x + offset.x * moveScaleX, position.y + offset.y * moveScaleY, 0.0f);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers[i].GetMoveScaleX();
				float moveScaleY = f_retainLayers[i].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[i].GetPosition();
				f_cameras[i].SetPosition(position.x + offset.x * moveScaleX, position.y + offset.y * moveScaleY, 0.0f);
			}
		}
		/// <summary>
		/// Starts a tween of every camera to its scaled target over time, in the given
		/// interpolation mode with no looping; the scaling matches SetPosition. CancelMovePosition
		/// stops it and IsPositionMoving reports it.
		/// </summary>
		public void MovePosition(Vector3 position, int time, Mathf.InterpolationMode moveMode = Mathf.InterpolationMode.Linear)
		{
			if(f_ignoreScale)
				f_stageCamera.MovePosition(position.x * f_stageMoveScaleX, position.y, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			else
				f_stageCamera.MovePosition(position.x * f_stageMoveScaleX, position.y * f_stageMoveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleX();
				float moveScaleY = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras[f_numOfRetainLayers + i].MovePosition(
					position.x * moveScaleX, position.y * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers[i].GetMoveScaleX();
				float moveScaleY = f_retainLayers[i].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras[i].MovePosition(
					position.x * moveScaleX, position.y * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
		}
		/// <summary>
		/// Tween form of SetPositionOffset. Each target is the camera's position at call time plus
		/// its scaled offset, so a call made mid-tween starts from the partly moved position.
		/// </summary>
		public void MovePositionOffset(Vector2 offset, int time, Mathf.InterpolationMode moveMode = Mathf.InterpolationMode.Linear)
		{
			Vector3 position = f_stageCamera.GetPosition();
			if(f_ignoreScale)
				f_stageCamera.MovePosition(position.x + offset.x * f_stageMoveScaleX, position.y + offset.y, 0.0f,
					time, moveMode, Mathf.InterpolationLoopType.None, 0);
			else
				f_stageCamera.MovePosition(position.x + offset.x * f_stageMoveScaleX, position.y + offset.y * f_stageMoveScaleY, 0.0f,
					time, moveMode, Mathf.InterpolationLoopType.None, 0);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleX();
				float moveScaleY = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[f_numOfRetainLayers + i].GetPosition();
				f_cameras[f_numOfRetainLayers + i].MovePosition(
					position.x + offset.x * moveScaleX, position.y + offset.y * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers[i].GetMoveScaleX();
				float moveScaleY = f_retainLayers[i].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[i].GetPosition();
				f_cameras[i].MovePosition(
					position.x + offset.x * moveScaleX, position.y + offset.y * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
		}
		/// <summary>
		/// Float form of MovePosition(Vector3, ...), with the same scaling.
		/// </summary>
		public void MovePosition(float positionX, float positionY, int time, Mathf.InterpolationMode moveMode = Mathf.InterpolationMode.Linear)
		{
			if(f_ignoreScale)
				f_stageCamera.MovePosition(positionX * f_stageMoveScaleX, positionY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			else
				f_stageCamera.MovePosition(positionX * f_stageMoveScaleX, positionY * f_stageMoveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleX();
				float moveScaleY = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras[f_numOfRetainLayers + i].MovePosition(
					positionX * moveScaleX, positionY * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers[i].GetMoveScaleX();
				float moveScaleY = f_retainLayers[i].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				f_cameras[i].MovePosition(
					positionX * moveScaleX, positionY * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
		}
		/// <summary>
		/// Float form of MovePositionOffset(Vector2, ...), with the same scaling.
		/// </summary>
		public void MovePositionOffset(float offsetX, float offsetY, int time, Mathf.InterpolationMode moveMode = Mathf.InterpolationMode.Linear)
		{
			Vector3 position = f_stageCamera.GetPosition();
			if(f_ignoreScale)
				f_stageCamera.MovePosition(position.x + offsetX * f_stageMoveScaleX, position.y + offsetY, 0.0f,
					time, moveMode, Mathf.InterpolationLoopType.None, 0);
			else
				f_stageCamera.MovePosition(position.x + offsetX * f_stageMoveScaleX, position.y + offsetY * f_stageMoveScaleY, 0.0f,
					time, moveMode, Mathf.InterpolationLoopType.None, 0);
			for (int i = 0; i < f_numOfLayers; i++) {
				float moveScaleX = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleX();
				float moveScaleY = f_layers[i + f_numOfLayers * f_activeCount].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[f_numOfRetainLayers + i].GetPosition();
				f_cameras[f_numOfRetainLayers + i].MovePosition(
					position.x + offsetX * moveScaleX, position.y + offsetY * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				float moveScaleX = f_retainLayers[i].GetMoveScaleX();
				float moveScaleY = f_retainLayers[i].GetMoveScaleY();
				if(f_ignoreScale)
					moveScaleY = 1.0f;
				position = f_cameras[i].GetPosition();
				f_cameras[i].MovePosition(
					position.x + offsetX * moveScaleX, position.y + offsetY * moveScaleY, 0.0f, time,
					moveMode, Mathf.InterpolationLoopType.None, 0);
			}
		}
		/// <summary>
		/// Stops the tweens on the stage camera and on every layer camera.
		/// </summary>
		public void CancelMovePosition()
		{
			f_stageCamera.CancelMovePosition();
			for (int i = 0; i < f_numOfLayers; i++) {
				f_cameras[f_numOfRetainLayers + i].CancelMovePosition();
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				f_cameras[i].CancelMovePosition();
			}
		}

		/// <summary>
		/// Rolls every camera about Z to the same angle; unlike position, rotation is not scaled
		/// per layer.
		/// </summary>
		public void SetRotation(float angle)
		{
			f_stageCamera.SetRotation(0.0f, 0.0f, angle);
			for (int i = 0; i < f_numOfLayers; i++) {
				f_cameras[f_numOfRetainLayers + i].SetRotation(0.0f, 0.0f, angle);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				f_cameras[i].SetRotation(0.0f, 0.0f, angle);
			}
		}

		/// <summary>
		/// Returns true while any layer camera is tweening; the stage camera is not checked, and
		/// with no layers the result is false.
		/// </summary>
		public bool IsPositionMoving()
		{
			for (int i = 0; i < f_numOfRetainLayers + f_numOfLayers; i++) {
				if (f_cameras[i].IsPositionMoving()) return true;
			}
			return false;
		}
		/// <summary>
		/// Sets the zoom as orthographic size 320 times a factor, with the magnification clamped to
		/// the min and max range unless boss event mode is on. The stage camera uses the
		/// magnification itself. Each layer uses 1 + pinchScale * (magnification - 1), so a pinch
		/// of 0 keeps a layer fixed; magnification 2 with pinch 0.5 gives 1.5, size 480.
		/// </summary>
		public void SetMagnification(float magnification)
		{
			if (!f_bossEventMode) {
				if (magnification < f_minMagnification) magnification = f_minMagnification;
				if (magnification > f_maxMagnification) magnification = f_maxMagnification;
			}
			f_magnification = magnification;
			float multi = f_magnification - 1.0f;
			float m = 1.0f + multi;
			f_stageCamera.SetOrthographicSize(320.0f * m);
			for (int i = 0; i < f_numOfLayers; i++) {
				Camera cam = f_cameras[f_numOfRetainLayers+i];
				// Cameras with depth above 0 have the excess capped at 2. The cap is written back
				// to multi, so once one camera triggers it, every later camera in both loops also
				// uses the capped value. At magnification 4 with pinch 0.5, such a layer gets 1 +
				// 0.5 * 2 = 2, size 640.
				if (cam.GetDepth() > 0.0f) {
					if (multi > 2.0f) multi = 2.0f;
				}
				m = 1.0f + f_layers[i + f_numOfLayers * f_activeCount].GetPinchScale () * multi;
				cam.SetOrthographicSize(320.0f * m);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				Camera cam = f_cameras[i];
				if (cam.GetDepth() > 0.0f) {
					if (multi > 2.0f) multi = 2.0f;
				}
				m = 1.0f + f_retainLayers[i].GetPinchScale () * multi;
				cam.SetOrthographicSize(320.0f * m);
			}
		}
		public float GetMagnification()
		{
			return f_magnification;
		}
		public float GetMaxMagnification()
		{
			return f_maxMagnification;
		}
		public float GetMinMagnification()
		{
			return f_minMagnification;
		}
		/// <summary>
		/// Only stores the range; the current zoom is not re-clamped until SetMagnification runs
		/// again.
		/// </summary>
		public void SetMagnificationMinMax(float min, float max)
		{
			f_minMagnification = min;
			f_maxMagnification = max;
		}
		/// <summary>
		/// Returns the stage camera's position, which is the input already multiplied by the stage
		/// move scale.
		/// </summary>
		public Vector3 GetPosition()
		{
			return f_stageCamera.GetPosition();
		}
		public Camera GetStageCamera()
		{
			return f_stageCamera;
		}
		/// <summary>
		/// Returns the first retained-layer camera whose depth equals exactly 1.0, or null if none
		/// does; wave-layer cameras are not searched.
		/// </summary>
		public Camera GetNearBGCamera()
		{
			for(int i=0;i < f_numOfRetainLayers;i++){
				if(f_cameras[i].GetDepth() == 1.0f){
					return f_cameras[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Frees the sprites of the inactive half, the wave shown before the last NextWave or
		/// CreateResult. The Layer objects remain, and the next switch allocates fresh sprites for
		/// them through SetSpriteNum.
		/// </summary>
		public void DestroyLastLayer()
		{
			for (int i = 0; i < f_numOfLayers; i++)
			{
				f_layers[i + f_numOfLayers * (1 - f_activeCount)].Term();
			}
		}
		/// <summary>
		/// While set, SetMagnification may go outside the min and max range.
		/// </summary>
		public void SetBossEventMode()
		{
			f_bossEventMode = true;
		}
		public void ResetBossEventMode()
		{
			f_bossEventMode = false;
		}
		/// <summary>
		/// While set, every camera follows the input Y one to one instead of by its move scale, in
		/// position, offset and move calls; X stays scaled.
		/// </summary>
		public void SetIgnoreMoveScale()
		{
			f_ignoreScale = true;
		}
		public void ResetIgnoreMoveScale()
		{
			f_ignoreScale = false;
		}
		//数フレームごとにカメラがスナップする位置のズレを補正する
		public void SetCameraOffset(float xoffset, float yoffset)
		{
			// The same offset goes to every camera, layer cameras first and the stage camera last,
			// without move scaling.
			for (int i = 0; i < f_numOfLayers; i++) {
				Camera cam = f_cameras[f_numOfRetainLayers + i];
				cam.SetPositionOffset(xoffset ,yoffset , 0.0f);
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				Camera cam = f_cameras[i];
				cam.SetPositionOffset(xoffset ,yoffset , 0.0f);
			}
			f_stageCamera.SetPositionOffset(xoffset,yoffset, 0.0f);
		}
		/// <summary>
		/// Exits the stage camera and every layer camera, and terminates both halves of wave
		/// layers, nulling each slot. The null checks let it run after DestroyLastLayer or with
		/// unfilled slots, but retained cameras are exited without a check, so they have to exist.
		/// </summary>
		public void Kill()
		{
			if (f_stageCamera != null)
			{
				f_stageCamera.Exit();
				f_stageCamera = null;
			}
			for (int i = 0; i < f_numOfLayers; i++)
			{
				if (f_layers[i] != null)
				{
					f_layers[i].Term();
					f_layers[i] = null;
				}
				if (f_layers[i + f_numOfLayers] != null)
				{
					f_layers[i + f_numOfLayers].Term();
					f_layers[i + f_numOfLayers] = null;
				}
				if (f_cameras[f_numOfRetainLayers+i] != null)
				{
					f_cameras[f_numOfRetainLayers+i].Exit();
					f_cameras[f_numOfRetainLayers+i] = null;
				}
			}
			for (int i = 0; i < f_numOfRetainLayers; i++)
			{
				f_cameras [i].Exit ();
				f_cameras [i] = null;
			}
		}
		/// <summary>
		/// Shows only the active half of the wave layers, together with all retained layers; Hide
		/// does the same.
		/// </summary>
		public void Show()
		{
			for (int i = 0; i < f_numOfLayers; i++) {
				f_layers [i + f_numOfLayers * f_activeCount].Show ();
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				f_retainLayers [i].Show ();
			}
		}
		public void Hide()
		{
			for (int i = 0; i < f_numOfLayers; i++) {
				f_layers [i + f_numOfLayers * f_activeCount].Hide ();
			}
			for (int i = 0; i < f_numOfRetainLayers; i++) {
				f_retainLayers [i].Hide ();
			}
		}

		/// <summary>
		/// One background layer: a grid of sprites from the same prefab, tiled at image-size steps.
		/// It carries the move and pinch factors that StageBG reads when placing and zooming the
		/// camera that draws it; the layer stores that camera but never positions it.
		/// </summary>
		[System.Serializable]
		public class Layer
		{
			public StillSprite[] f_stillSprites;
			public int f_numOfSprites;
			public float f_moveScaleX;
			public float f_moveScaleY;
			public float f_pinchScale;
			[SerializeField] public Vector2 f_imageSize = new Vector2(0.0f, 0.0f);
			public Camera f_camera;
			public int f_numOfSpriteX;
			public int f_numOfSpriteY;
			private float f_startX;
			private float f_startY;
			private int f_waveCount;
			public Vector2 f_waveSize = new Vector2(0.0f, 0.0f);

			public Layer()
			{
			}
			/// <summary>
			/// Removes every sprite from the Graphic instance and drops the array; a second call
			/// returns at once because the array is already null.
			/// </summary>
			public void Term()
			{
				if (f_stillSprites == null) return;
				for (int i = 0; i < f_numOfSprites; i++)
				{
					Graphic.GetInstance().RemoveSprite(f_stillSprites[i]);
				}
				f_stillSprites = null;
			}
			/// <summary>
			/// Places sprite (i, j) at x = startX + width * i, y = startY - 320 + height * j, z =
			/// 0.01 * i - 0.1 * waveCount, so later waves sit further back in Z. With start (0, 0),
			/// image 512 by 256 and wave 1, sprite (2, 1) lands at (1024, -64, -0.08). The 320
			/// matches the cameras' orthographic size, and both shift terms are 0 here.
			/// </summary>
			public void Update()
			{
				float nowX = f_startX;
				float nowY = f_startY - 320.0f;
				float hShift = 0.0f;
				float vShift = 0.0f;

				for (int i = 0; i < f_numOfSpriteX; i++) 
				{
					for (int j = 0; j < f_numOfSpriteY; j++) 
					{
						// Sprites are stored row by row, at index i + j * f_numOfSpriteX.
						f_stillSprites [i + j * f_numOfSpriteX].SetPosition (nowX - hShift + f_imageSize.x * i, nowY - vShift + f_imageSize.y * j, 0.01f * i - 0.1f * f_waveCount);
					}
				}
			}

			/// <summary>
			/// Requires SetSpriteNum first; gives every sprite the prefab and resets it to the
			/// origin.
			/// </summary>
			public void SetData(string prefabName)
			{
				for (int i = 0; i < f_numOfSprites; i++)
				{
					f_stillSprites[i].SetData(prefabName);
					f_stillSprites[i].SetPosition(0.0f, 0.0f, 0.0f, prefabName, null);
				}
			}
			/// <summary>
			/// Replaces the grid with numX * numY new sprites, first removing any old ones through
			/// Term; a 3 by 2 grid makes 6. Prefab and render target settings from the old sprites
			/// are lost, so SetData and SetCamera have to follow.
			/// </summary>
			public void SetSpriteNum(int numX, int numY)
			{
				f_numOfSpriteX = numX;
				f_numOfSpriteY = numY;
				f_numOfSprites = f_numOfSpriteX * f_numOfSpriteY;
				if(f_stillSprites != null) Term();
				f_stillSprites = new StillSprite[f_numOfSprites];
				for (int i = 0; i < f_numOfSprites; i++)
				{
					f_stillSprites[i] = Graphic.GetInstance().AddSprite(typeof(StillSprite), null) as StillSprite;
				}
			}
			public void SetImageSize(Vector2 imageSize)
			{
				f_imageSize = imageSize;
			}
			public void SetImageSize(float sizeX, float sizeY)
			{
				Vector2 imageSize = new Vector2(sizeX, sizeY);
				SetImageSize(imageSize);
			}
			//カメラの位置から画像の表示位置をずらす値を求める
			private float GetShiftSize(float cameraPosition, float imageSize)
			{
				// For a non-negative position, returns minus the largest whole multiple of
				// imageSize not above it: position 2500 with size 1000 gives -2000, and anything
				// below the size gives 0. imageSize has to be positive, or a position at or above
				// it never leaves the loop.
				float camPos = cameraPosition;
				float shift = 0.0f;
				while(true){
					if(camPos < imageSize) break;
					shift -= imageSize;
					camPos -= imageSize;
				}
				return shift;
			}
			/// <summary>
			/// Stores the wave index used for the Z term in Update, along with the wave size.
			/// </summary>
			public void SetWaveSize(int waveCount, float waveSizeX, float waveSizeY)
			{
				f_waveCount = waveCount;
				f_waveSize.x = waveSizeX;
				f_waveSize.y = waveSizeY;
			}
			public void SetMoveScale(float moveScaleX, float moveScaleY)
			{
				f_moveScaleX = moveScaleX;
				f_moveScaleY = moveScaleY;
			}
			public float GetMoveScaleX()
			{
				return f_moveScaleX;
			}
			public float GetMoveScaleY()
			{
				return f_moveScaleY;
			}
			public void SetPinchScale(float pinchScale)
			{
				f_pinchScale = pinchScale;
			}
			public float GetPinchScale()
			{
				return f_pinchScale;
			}
			/// <summary>
			/// Routes only the sprites that exist now to renderTarget, so a later SetSpriteNum
			/// needs another call to this.
			/// </summary>
			public void SetCamera(Camera camera, int renderTarget)
			{
				f_camera = camera;
				for (int i = 0; i < f_numOfSprites; i++)
				{
                    f_stillSprites[i].SetRenderTarget(renderTarget, true);
				}
			}
			public void SetStartPosition(float startX, float startY)
			{
				f_startX = startX;
				f_startY = startY;
			}
			public void Show()
			{
				for (int i = 0; i < f_numOfSprites; i++)
				{
					f_stillSprites[i].Show();
				}
			}
			public void Hide()
			{
				for (int i = 0; i < f_numOfSprites; i++)
				{
					f_stillSprites[i].Hide();
				}
			}
		}
		/// <summary>
		/// Retained layers, one per retain row, kept for the whole stage; index k pairs with
		/// f_cameras[k].
		/// </summary>
		[SerializeField] public Layer[] f_retainLayers;
		/// <summary>
		/// Wave layers in two halves of f_numOfLayers each; f_activeCount picks the half that is
		/// shown, updated and positioned.
		/// </summary>
		public Layer[] f_layers;
		/// <summary>
		/// One camera per layer row: retained ones at 0..f_numOfRetainLayers-1, then the wave ones,
		/// which both halves of f_layers share.
		/// </summary>
		Camera[] f_cameras;
		/// <summary>
		/// Separate from the layer cameras; it is positioned by f_stageMoveScaleX and Y and zoomed
		/// by the plain magnification.
		/// </summary>
		Camera f_stageCamera;
		private	int	f_numOfRetainLayers;
		private	int	f_numOfLayers;
		private	int	f_stageID;
		/// <summary>
		/// Base start position set through SetStartPosition.
		/// </summary>
		private	float	f_startX;
		private	float	f_startY;
		/// <summary>
		/// Stage camera move scales, replaced from row 1 of each loaded file.
		/// </summary>
		public	float f_stageMoveScaleX = 1.0f;
		public	float f_stageMoveScaleY = 1.0f;
		private float f_waveSizeX;
		private float f_waveSizeY;
		/// <summary>
		/// Wave number used in file paths and in layer Z; starts at 1 and rises with each NextWave
		/// or CreateResult.
		/// </summary>
		private int f_waveCount = 1;
		/// <summary>
		/// Either 0 or 1, selecting the live half of f_layers.
		/// </summary>
		private int f_activeCount = 0;
		private float f_magnification = 1.0f;
		/// <summary>
		/// Clamp range for SetMagnification, ignored in boss event mode.
		/// </summary>
		private float f_minMagnification = 1.0f;
		private float f_maxMagnification = 3.0f;
		private bool f_bossEventMode = false;
		private bool	f_ignoreScale = false;
	}
}
