/*
 * Base for frame-driven tasks arranged as a GameObject hierarchy; each task carries an integer
 * phase and a frame count inside that phase. Static state shared by all tasks tracks the live
 * tasks, the exited tasks waiting to be destroyed, the paused groups, the enabled back-key groups
 * and the running task, which RunAsRunningTask sets around each lifecycle call. Exit marks a task
 * and its children as exited, exits any graphic objects they own, notifies the event receiver, and
 * queues destruction for the next frame so a parent can still read IsExited. The Escape key goes
 * to the newest eligible task at most once per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evlelia
{
	///<summary>
	///(ja)タスク：フェーズで進む画面や処理の単位
	///</summary>
	public class Task : Object
	{
		///<summary>(ja)ポーズグループ</summary>
		public enum PauseGroup
		{
			A,
			B,
			C,
			D,
			E,
			F,
			G,
			H,
			I,
			J,
			System,
		}

		///<summary>(ja)バックキーグループ（グループごとにバックキーを有効/無効にする）</summary>
		public enum BackKeyGroup
		{
			A,
			B,
			C,
			D,
			E,
			F,
			G,
			H,
			I,
			J,
		}

		///<summary>(ja)イベント（子タスク）の開始・終了の通知：タスク名を受け取る</summary>
		public delegate void EventCallback(string taskName);

		/// <summary>
		/// Holds one flag for each BackKeyGroup member from A to J, so the ten entries must stay in
		/// step with that enum.
		/// </summary>
		private static bool[] f_backKeyEnabled = { true, true, true, true, true, true, true, true, true, true };	// (ja)バックキーグループが有効か

		protected EventCallback f_onEventBegin;	// (ja)通知先：イベント開始
		protected EventCallback f_onEventEnded;	// (ja)通知先：イベント終了（Exit で呼ぶ）

		/// <summary>
		/// Sized System + 1, giving 11 slots, so that every PauseGroup value, including System, has
		/// an index.
		/// </summary>
		private static bool[] f_pausedGroups = new bool[(int)PauseGroup.System + 1];	// (ja)ポーズ中のグループ
		private static List<Task> f_tasks = new List<Task>();							// (ja)生きているタスク
		private static List<Task> f_exitedTasks = new List<Task>();						// (ja)終了して消すのを待つタスク
		private static int f_backKeyFrame = -1;											// (ja)バックキーを処理したフレーム
		/// <summary>
		/// This counter only grows. The task with the highest f_backKeyOrder is the newest, and it
		/// gets the back key.
		/// </summary>
		private static int f_backKeyCounter = 0;										// (ja)バックキーを受ける順番の通し番号
		private static Task f_runningTask;												// (ja)更新中のタスク（親なしで作ったグラフィックの持ち主）

		private int f_phase;					// (ja)フェーズ
		private int f_lastPhase;				// (ja)前のフェーズ
		private int f_lastPhaseTime;			// (ja)前のフェーズを離れたときのフェーズ時間
		private int f_phaseTime;				// (ja)フェーズ内時間（フレーム）
		private bool f_phaseChanged;			// (ja)このフレームでフェーズ(時間)を設定したか
		private bool f_exited;					// (ja)終了したか
		/// <summary>
		/// Stays -1 until Exit sets it to the next frame.
		/// </summary>
		private int f_destroyFrame = -1;		// (ja)終了したタスクを消すフレーム（親が次のフレームで IsExited を見られるように）
		private PauseGroup f_pauseGroup = PauseGroup.A;	// (ja)ポーズグループ
		private int f_backKeyOrder;				// (ja)バックキーを受ける順番（新しいほど大きい）
		protected BackKeyGroup f_backKeyGroup = BackKeyGroup.A;	// (ja)バックキーグループ

		protected int f_exitCode;				// (ja)終了コード
		protected object[] f_args = new object[0];	// (ja)AddTask で渡された引数
		private static object[] f_nextArgs;			// (ja)次に作るタスクに渡す引数

		protected override void Awake()
		{
			// AddTask(type, args) sets f_nextArgs just before AddComponent, and Unity calls Awake
			// inside AddComponent on an active object, so the arguments arrive here. Clearing the
			// field stops a later task from picking them up.
			if (f_nextArgs != null)
			{
				f_args = f_nextArgs;
				f_nextArgs = null;
			}
			Task parent = GetParentTask();
			if (parent != null)
			{
				// A new child copies its parent's pause group when it is created. Later changes
				// reach it only through SetPauseGroup with inChildren.
				f_pauseGroup = parent.f_pauseGroup;
			}
			f_tasks.Add(this);
			SetBackKeyOrder();
			RunAsRunningTask(base.Awake);	// (ja)OnAwake で作ったグラフィックもこのタスクが持つ（親ではなく）
		}

		protected override void Start()
		{
			RunAsRunningTask(base.Start);
		}

		protected override void Update()
		{
			// Cleared at the start of every frame so that LateUpdate can tell whether the phase or
			// phase time was set during this frame.
			f_phaseChanged = false;
			// This static housekeeping runs from every task's Update. The frame checks inside make
			// any call after the first in the same frame do nothing new.
			DestroyExitedTasks();
			UpdateBackKey();
			if (f_exited || IsPaused())
			{
				return;
			}
			RunAsRunningTask(base.Update);
		}

		protected override void LateUpdate()
		{
			if (f_exited || IsPaused())
			{
				return;
			}
			RunAsRunningTask(base.LateUpdate);
			// Phase time goes up once per unpaused frame unless it was set that frame. After
			// SetPhase(2) in frame N's Update, Update reads 0 in frames N and N+1 and reads 1 in
			// frame N+2.
			if (!f_phaseChanged)
			{
				f_phaseTime++;
			}
		}

		protected override void FixedUpdate()
		{
			if (f_exited || IsPaused())
			{
				return;
			}
			// FixedUpdate is not wrapped in RunAsRunningTask, so GetRunningTask does not return
			// this task here.
			base.FixedUpdate();
		}

		///<summary>
		///(ja)更新中（Awake, Start, Update, LateUpdate の中. 通知を受けている時も）のタスク. 無ければ null
		///</summary>
		public static Task GetRunningTask()
		{
			return f_runningTask;
		}

		///<summary>
		///(ja)このタスクを更新中として処理を行う（通信やイベントの通知を受ける時も、作ったグラフィックの持ち主になる）
		///</summary>
		protected void RunAsRunningTask(Action action)
		{
			// Saving and restoring the previous value lets calls nest: a child created inside a
			// parent's Update runs its Awake as the running task, and then the parent becomes the
			// running task again. The finally block restores it even when the action throws.
			Task running = f_runningTask;
			f_runningTask = this;
			try
			{
				action();
			}
			finally
			{
				f_runningTask = running;
			}
		}

		///<summary>
		///(ja)子タスクを追加する（次のフレームから更新される）
		///</summary>
		public Task AddTask(Type type)
		{
			GameObject taskObject = new GameObject(type.Name);
			// Parenting the new object under this one makes GetParentTask, the pause-group copy in
			// Awake, and Exit's child search all see the new task.
			taskObject.transform.parent = transform;
			return taskObject.AddComponent(type) as Task;
		}

		///<summary>
		///(ja)引数を渡して子タスクを追加する（タスクは f_args で受け取る）
		///</summary>
		public Task AddTask(Type type, params object[] args)
		{
			// Cleared again afterwards, so arguments are not left behind for some other task whose
			// Awake runs later.
			f_nextArgs = args;
			Task task = AddTask(type);
			f_nextArgs = null;
			return task;
		}

		///<summary>
		///(ja)親タスクを返す
		///</summary>
		public Task GetParentTask()
		{
			if (transform.parent == null)
			{
				return null;
			}
			// Returns null when the parent object has no Task component.
			return transform.parent.GetComponent<Task>();
		}

		public void SetPhase(int phase)
		{
			// Setting the current phase again does nothing, so the phase time keeps counting and
			// the last phase is not overwritten.
			if (f_phase != phase)
			{
				f_lastPhase = f_phase;
				f_lastPhaseTime = f_phaseTime;
				f_phase = phase;
				SetPhaseTime(0);
			}
		}

		///<summary>
		///(ja)フェーズを設定する. phaseTimeReset なら同じフェーズでもフェーズ時間を 0 に戻す
		///</summary>
		public void SetPhase(int phase, bool phaseTimeReset)
		{
			// With phase 3 at time 40, SetPhase(3, true) only resets the time to 0 and keeps the
			// last phase. SetPhase(5, true) behaves like SetPhase(5).
			if (phaseTimeReset && f_phase == phase)
			{
				SetPhaseTime(0);
			}
			else
			{
				SetPhase(phase);
			}
		}

		///<summary>
		///(ja)前のフェーズに戻る（離れたときのフェーズ時間から続ける）
		///</summary>
		public void ReturnLast()
		{
			// Read before SetPhase because SetPhase overwrites f_lastPhaseTime. If the task leaves
			// phase 1 at time 30 for phase 2, then ReturnLast gives phase 1 at time 30, with phase
			// 2 as the last phase.
			int phaseTime = f_lastPhaseTime;
			SetPhase(f_lastPhase);
			SetPhaseTime(phaseTime);
		}

		public int GetPhase()
		{
			return f_phase;
		}

		public int GetLastPhase()
		{
			return f_lastPhase;
		}

		public void SetPhaseTime(int phaseTime)
		{
			f_phaseTime = phaseTime;
			// Marks the time as set so that LateUpdate skips its increment this frame.
			f_phaseChanged = true;
		}

		public int GetPhaseTime()
		{
			return f_phaseTime;
		}

		///<summary>
		///(ja)タスクを終了する（子タスクも終了する）
		///</summary>
		public virtual void Exit(int exitCode = 0)
		{
			f_exitCode = exitCode;
			f_exited = true;
			// GetComponentsInChildren includes this task itself and inactive children. Only this
			// task is queued, because destroying its GameObject also destroys the children.
			List<Task> exitedTasks = new List<Task>(GetComponentsInChildren<Task>(true));
			foreach (Task child in exitedTasks)
			{
				child.f_exited = true;
			}
			f_destroyFrame = Time.frameCount + 1;
			f_exitedTasks.Add(this);
			// (ja)このタスクと子が持ち主のグラフィック（親なしで作ったもの）も終了する
			f_tasks.RemoveAll(task => task == null);
			// Loops over a copy because the nested Exit calls modify f_tasks.
			foreach (Task task in f_tasks.ToArray())
			{
				GraphicObject graphicObject = task as GraphicObject;
				// Graphic objects inside this hierarchy were already marked exited above and are
				// skipped. Only those placed elsewhere whose owner is exiting are exited here.
				if (graphicObject != null && !graphicObject.f_exited && exitedTasks.Contains(graphicObject.GetOwner()))
				{
					graphicObject.Exit();
				}
			}
			if (f_onEventEnded != null)
			{
				EventCallback onEventEnded = f_onEventEnded;
				// The field is cleared before the call, so a callback that leads to Exit on this
				// task again does not send a second notification.
				f_onEventEnded = null;
				// When the delegate is bound to a Task instance, the callback runs with that task
				// as the running task, so graphics it creates belong to the receiver.
				Task receiver = onEventEnded.Target as Task;
				string name = GetName();
				if (receiver != null)
				{
					receiver.RunAsRunningTask(() => onEventEnded(name));
				}
				else
				{
					onEventEnded(name);
				}
			}
		}

		///<summary>
		///(ja)イベントの開始・終了の通知先を設定する（終了は Exit で通知する）
		///</summary>
		public virtual void SetEvent(EventCallback onEventBegin, EventCallback onEventEnded)
		{
			f_onEventBegin = onEventBegin;
			f_onEventEnded = onEventEnded;
		}

		///<summary>
		///(ja)終了したタスクを、終了した次のフレームに消す（どのタスクの更新からでも）
		///</summary>
		private static void DestroyExitedTasks()
		{
			// Loops backwards so that RemoveAt does not skip the entry that follows.
			for (int i = f_exitedTasks.Count - 1; i >= 0; i--)
			{
				Task task = f_exitedTasks[i];
				// A null entry was destroyed by other means, so it is only dropped from the list.
				if (task == null)
				{
					f_exitedTasks.RemoveAt(i);
				}
				else if (Time.frameCount >= task.f_destroyFrame)
				{
					// Destroying the GameObject also removes the children. Their f_tasks entries
					// become null and are pruned on the next sweep.
					f_exitedTasks.RemoveAt(i);
					Destroy(task.gameObject);
				}
			}
		}

		public bool IsExited()
		{
			return f_exited;
		}

		public int GetExitCode()
		{
			return f_exitCode;
		}

		///<summary>
		///(ja)ポーズグループを設定する
		///</summary>
		public void SetPauseGroup(PauseGroup pauseGroup, bool inChildren = true)
		{
			f_pauseGroup = pauseGroup;
			if (inChildren)
			{
				// The search also includes this task and inactive children, so the whole existing
				// subtree moves to the new group.
				foreach (Task child in GetComponentsInChildren<Task>(true))
				{
					child.f_pauseGroup = pauseGroup;
				}
			}
		}

		public PauseGroup GetPauseGroup()
		{
			return f_pauseGroup;
		}

		public bool IsPaused()
		{
			// Reads the shared flag for this task's group, so pausing a group affects every task
			// in it at once.
			return f_pausedGroups[(int)f_pauseGroup];
		}

		public bool IsPausing()
		{
			return IsPaused();
		}

		///<summary>
		///(ja)ポーズ状態が変わった時に呼ばれる
		///</summary>
		public virtual void OnPause(bool paused) { }
		///<summary>(ja)バックキーが押された時に呼ばれる（バックキーグループが有効な、一番新しいタスクに届く. メニューは開いているもの）</summary>
		protected virtual void OnBackKey() { }

		///<summary>(ja)バックキーを受けられるか（OnBackKey を持つタスク. メニューは開いている時）</summary>
		protected virtual bool IsBackKeyReceivable()
		{
			// GetMethod returns the most derived override of the non-public OnBackKey. A subclass
			// that overrides it has itself as DeclaringType and can receive the back key; a
			// subclass that does not override it finds Task and returns false.
			return GetType().GetMethod("OnBackKey", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).DeclaringType != typeof(Task);
		}

		///<summary>
		///(ja)バックキーを受ける順番を一番新しくする（作った時、メニューは開いた時）
		///</summary>
		protected void SetBackKeyOrder()
		{
			f_backKeyCounter++;
			// If two tasks are created in turn, the second gets the higher order. Calling this
			// again later raises a task above every task that already exists.
			f_backKeyOrder = f_backKeyCounter;
		}

		///<summary>
		///(ja)バックキーグループを設定する
		///</summary>
		public void SetBackKeyGroup(BackKeyGroup backKeyGroup)
		{
			f_backKeyGroup = backKeyGroup;
		}

		///<summary>
		///(ja)バックキー（Escape）が押されたフレームに、バックキーグループが有効な、一番新しいタスクの OnBackKey を呼ぶ（1フレームに1回）
		///</summary>
		private static void UpdateBackKey()
		{
			// The frame counter went backwards, so the stored frame is reset to keep the key from
			// being ignored.
			if (f_backKeyFrame > Time.frameCount)
			{
				// (ja)フレーム数が戻った（時間をやり直した）
				f_backKeyFrame = -1;
			}
			// Every task's Update calls this method, and the stored frame limits handling to one
			// time per frame.
			if (f_backKeyFrame == Time.frameCount || !Input.GetKeyDown(KeyCode.Escape))
			{
				return;
			}
			f_backKeyFrame = Time.frameCount;

			Task target = null;
			f_tasks.RemoveAll(task => task == null);
			foreach (Task task in f_tasks)
			{
				if (task.f_exited || task.IsPaused() || !CheckBackKeyEnabled(task.f_backKeyGroup) || !task.IsBackKeyReceivable())
				{
					continue;
				}
				// Every order number comes from one counter that only increases, so the highest
				// order is the newest eligible task.
				if (target == null || task.f_backKeyOrder > target.f_backKeyOrder)
				{
					target = task;
				}
			}
			if (target != null)
			{
				// Runs the handler as the running task so that graphics it creates belong to the
				// target.
				target.RunAsRunningTask(target.OnBackKey);
			}
		}

		///<summary>
		///(ja)グループのタスクをポーズ/再開する
		///</summary>
		public static void Pause(PauseGroup pauseGroup, bool pause)
		{
			// Setting a group to the state it already has returns early, so OnPause is called only
			// when the state changes.
			if (f_pausedGroups[(int)pauseGroup] == pause)
			{
				return;
			}
			f_pausedGroups[(int)pauseGroup] = pause;
			f_tasks.RemoveAll(task => task == null);
			// Loops over a copy because OnPause handlers may create tasks, and a new task's Awake
			// adds it to f_tasks.
			foreach (Task task in f_tasks.ToArray())
			{
				// Exited tasks and tasks in other groups are not notified.
				if (task.f_pauseGroup == pauseGroup && !task.f_exited)
				{
					task.OnPause(pause);
				}
			}
		}

		///<summary>
		///(ja)バックキーグループを有効にする
		///</summary>
		public static void EnableBackKey(BackKeyGroup backKeyGroup)
		{
			f_backKeyEnabled[(int)backKeyGroup] = true;
		}

		///<summary>
		///(ja)バックキーグループを無効にする
		///</summary>
		public static void DisableBackKey(BackKeyGroup backKeyGroup)
		{
			f_backKeyEnabled[(int)backKeyGroup] = false;
		}

		///<summary>
		///(ja)バックキーグループが有効か
		///</summary>
		public static bool CheckBackKeyEnabled(BackKeyGroup backKeyGroup)
		{
			return f_backKeyEnabled[(int)backKeyGroup];
		}

		///<summary>
		///(ja)全てのシェーダーを前もって準備する
		///</summary>
		public static void WarmupAllShaders()
		{
			Shader.WarmupAllShaders();
		}

		///<summary>
		///(ja)使われていないアセットを解放する
		///</summary>
		public static void UnloadUnusedAssets()
		{
			Resources.UnloadUnusedAssets();
		}
	}
}
