/*
 * Tweens a gimmick's objects, or the gimmick root when objectIndex is -1, over a duration given in
 * frames. Position, rotation and scale go through iTween, with the duration turned into seconds.
 * Alpha runs its own per-frame coroutine. Each start finds the target with GetMoveObject and
 * raises a moving flag for that index through SetMoving. It then names an On...Complete method on
 * this gimmick that receives the index. An index outside f_objects gives no target, so the call
 * returns without flagging or starting anything.
 */
using System.Collections;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)ギミック：オブジェクト（objectIndex、-1 ならギミック全体）を時間（フレーム）をかけて動かす.
	///(ja)終わると On○○Complete で移動中の印を下ろす
	///</summary>
	public abstract partial class GimmickObject
	{
		///<summary>
		///(ja)オブジェクトを位置まで動かす
		///</summary>
		protected void MovePosition(int objectIndex, float x, float y, float z, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
		{
			// A single point goes through MovePositions without orienting to the path.
			MovePositions(objectIndex, new Vector3[] { new Vector3(x, y, z) }, time, interpolationMode, false);
		}

		///<summary>
		///(ja)オブジェクトを通る点を順にたどって動かす
		///</summary>
		protected void MovePositions(int objectIndex, Vector3[] positions, int time, Mathf.InterpolationMode interpolationMode, bool orientToPath)
		{
			GameObject target = GetMoveObject(objectIndex);
			// Nothing is flagged when there is no target or no point, so no completion follows for
			// that call.
			if (target == null || positions == null || positions.Length == 0)
			{
				return;
			}
			SetMoving(f_positionMoves, ref f_positionMoved, objectIndex);
			Hashtable args = iTween.Hash("time", GetMoveSecond(time), "easetype", GetEaseType(interpolationMode), "orienttopath", orientToPath,
				"oncomplete", "OnMovePositionComplete", "oncompletetarget", gameObject, "oncompleteparams", objectIndex);
			// One point is a straight move. Two or more are handed to iTween as a path the object
			// follows in order.
			if (positions.Length == 1)
			{
				args.Add("position", positions[0]);
			}
			else
			{
				args.Add("path", positions);
			}
			iTween.MoveTo(target, args);
		}

		///<summary>
		///(ja)オブジェクトを角度（度）まで回す
		///</summary>
		protected void MoveRotation(int objectIndex, float x, float y, float z, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
		{
			GameObject target = GetMoveObject(objectIndex);
			if (target == null)
			{
				return;
			}
			SetMoving(f_rotateMoves, ref f_rotateMoved, objectIndex);
			// Reads the current local Euler angles and adds the shortest signed difference per
			// axis, so turning from 350 to 10 degrees adds +20 rather than -340.
			Vector3 angles = target.transform.localEulerAngles;
			Vector3 amount = new Vector3(GetDeltaAngle(angles.x, x), GetDeltaAngle(angles.y, y), GetDeltaAngle(angles.z, z));
			iTween.RotateAdd(target, iTween.Hash("amount", amount, "time", GetMoveSecond(time), "easetype", GetEaseType(interpolationMode),
				"oncomplete", "OnMoveRotateComplete", "oncompletetarget", gameObject, "oncompleteparams", objectIndex));
		}

		///<summary>
		///(ja)オブジェクトを大きさまで拡縮する
		///</summary>
		protected void MoveScale(int objectIndex, float x, float y, float z, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
		{
			GameObject target = GetMoveObject(objectIndex);
			if (target == null)
			{
				return;
			}
			SetMoving(f_scaleMoves, ref f_scaleMoved, objectIndex);
			iTween.ScaleTo(target, iTween.Hash("scale", new Vector3(x, y, z), "time", GetMoveSecond(time), "easetype", GetEaseType(interpolationMode),
				"oncomplete", "OnMoveScaleComplete", "oncompletetarget", gameObject, "oncompleteparams", objectIndex));
		}

		///<summary>
		///(ja)オブジェクトのスプライトの透明度を変える
		///</summary>
		protected void MoveAlpha(int objectIndex, float alpha, int time, Mathf.InterpolationMode interpolationMode = Mathf.InterpolationMode.Linear)
		{
			GameObject target = GetMoveObject(objectIndex);
			if (target == null)
			{
				return;
			}
			SetMoving(f_alphaMoves, ref f_alphaMoved, objectIndex);
			StartCoroutine(MoveAlphaCoroutine(target, objectIndex, alpha, time, interpolationMode));
		}

		private IEnumerator MoveAlphaCoroutine(GameObject target, int objectIndex, float alpha, int time, Mathf.InterpolationMode interpolationMode)
		{
			// GetComponentsInChildren also includes a renderer on the target itself. Start alphas
			// are captured once, so every frame blends from the same origin.
			SpriteRenderer[] renderers = target.GetComponentsInChildren<SpriteRenderer>();
			float[] fromAlphas = new float[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				fromAlphas[i] = renderers[i].color.a;
			}
			// The yield comes first, so the first change shows one frame later. With time 4 the
			// rates come from 1/4, 2/4, 3/4 and 4/4. A time of 0 or less skips the loop.
			for (int frame = 1; frame <= time; frame++)
			{
				yield return null;
				float rate = Mathf.Interpolate(interpolationMode, (float)frame / time);
				SetAlpha(renderers, fromAlphas, alpha, rate);
			}
			// Lands exactly on the target alpha whatever the curve gave, then reports completion,
			// on the same frame when the loop was skipped.
			SetAlpha(renderers, fromAlphas, alpha, 1.0f);
			OnMoveAlphaComplete(objectIndex);
		}

		private static void SetAlpha(SpriteRenderer[] renderers, float[] fromAlphas, float alpha, float rate)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				// Renderers destroyed during the fade compare equal to null and are skipped.
				if (renderers[i] != null)
				{
					Color color = renderers[i].color;
					// Linear blend from the captured start: fading 1.0 toward 0.0 at rate 0.25
					// gives 0.75.
					color.a = fromAlphas[i] + (alpha - fromAlphas[i]) * rate;
					renderers[i].color = color;
				}
			}
		}

		///<summary>
		///(ja)動かすオブジェクト（-1 ならギミック全体）
		///</summary>
		private GameObject GetMoveObject(int objectIndex)
		{
			if (objectIndex == -1)
			{
				return gameObject;
			}
			if (f_objects != null && objectIndex >= 0 && objectIndex < f_objects.Length)
			{
				return f_objects[objectIndex];
			}
			return null;
		}

		/// <summary>
		/// Only -1 sets the shared whole-gimmick flag. An index beyond the flag array is ignored.
		/// </summary>
		private static void SetMoving(bool[] moves, ref bool moved, int objectIndex)
		{
			if (objectIndex == -1)
			{
				moved = true;
			}
			else if (moves != null && objectIndex < moves.Length)
			{
				moves[objectIndex] = true;
			}
		}

		///<summary>
		///(ja)角度 current から target への最短の回転量（-180～180 度）
		///</summary>
		private static float GetDeltaAngle(float current, float target)
		{
			// C# % keeps the dividend's sign, so the value lies in (-360, 360) before folding: 10
			// - 350 = -340 becomes +20.
			float delta = (target - current) % 360.0f;
			if (delta > 180.0f)
			{
				delta -= 360.0f;
			}
			else if (delta < -180.0f)
			{
				delta += 360.0f;
			}
			return delta;
		}

		///<summary>
		///(ja)フレーム数を秒にする
		///</summary>
		private static float GetMoveSecond(int time)
		{
			// Frames become seconds at the target frame rate: 60 frames at 30 fps is 2 seconds.
			return (float)time / Application.targetFrameRate;
		}

		/// <summary>
		/// Add eases in, Sub eases out, and any other mode is linear.
		/// </summary>
		private static iTween.EaseType GetEaseType(Mathf.InterpolationMode interpolationMode)
		{
			switch (interpolationMode)
			{
			case Mathf.InterpolationMode.Add:
				return iTween.EaseType.easeInQuad;
			case Mathf.InterpolationMode.Sub:
				return iTween.EaseType.easeOutQuad;
			default:
				return iTween.EaseType.linear;
			}
		}
	}
}
