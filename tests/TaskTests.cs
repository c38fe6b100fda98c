/*
 * RecordingTask subclasses Task and logs "phase:phaseTime" on each update, plus each pause change;
 * it moves from phase 0 to phase 1 at phase time 2 and exits with the set code when phase time
 * reaches exitAtPhaseTime. TaskTests resets EngineLoop before and after each test and unpauses
 * group A on dispose, so a failing pause test leaves no paused group behind. Each test steps
 * frames with EngineLoop.RunFrame and compares the logs.
 */
using System.Collections.Generic;
using Evlelia;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// A task that records what it sees each frame, as the screens read their phases.
	public class RecordingTask : Task
	{
		public List<string> log = new List<string>();
		/// <summary>
		/// -1 never equals a phase time, which counts up from 0, so by default the task never
		/// exits.
		/// </summary>
		public int exitAtPhaseTime = -1;
		public int exitCodeToGive;

		public override void OnUpdate()
		{
			log.Add(GetPhase() + ":" + GetPhaseTime());
			// The switch happens on the third frame of phase 0, so five frames log 0:0, 0:1, 0:2,
			// 1:0, 1:1.
			if (GetPhase() == 0 && GetPhaseTime() == 2)
			{
				SetPhase(1);
			}
			if (GetPhaseTime() == exitAtPhaseTime)
			{
				Exit(exitCodeToGive);
			}
		}

		public override void OnPause(bool paused)
		{
			log.Add(paused ? "paused" : "resumed");
		}
	}

	[Collection("engine")]
	public class TaskTests : System.IDisposable
	{
		public TaskTests()
		{
			EngineLoop.Reset();
		}

		public void Dispose()
		{
			// Pauses group A before the EngineLoop reset, so the pause does not outlive the test.
			Task.Pause(Task.PauseGroup.A, false);
			EngineLoop.Reset();
		}

		private static RecordingTask CreateRoot()
		{
			return new GameObject("Root").AddComponent<RecordingTask>();
		}

		private static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.RunFrame();
			}
		}

		[Fact]
		public void PhaseTimeCountsFramesSinceSetPhase()
		{
			RecordingTask root = CreateRoot();
			RunFrames(5);
			Assert.Equal(new[] { "0:0", "0:1", "0:2", "1:0", "1:1" }, root.log);
			// The last phase is still 0 after the move to phase 1.
			Assert.Equal(0, root.GetLastPhase());
		}

		[Fact]
		public void ChildAddedInAFrameRunsFromTheNext()
		{
			RecordingTask root = CreateRoot();
			RunFrames(1);
			// Added between frames; the child updates only from the next RunFrame onward.
			RecordingTask child = root.AddTask(typeof(RecordingTask)) as RecordingTask;
			Assert.Same(root, child.GetParentTask());
			Assert.Empty(child.log);
			RunFrames(1);
			Assert.Equal(new[] { "0:0" }, child.log);
		}

		[Fact]
		public void ExitCodeIsSeenByTheParentAndEndsTheChildren()
		{
			RecordingTask root = CreateRoot();
			RecordingTask child = root.AddTask(typeof(RecordingTask)) as RecordingTask;
			RecordingTask grandChild = child.AddTask(typeof(RecordingTask)) as RecordingTask;
			child.exitAtPhaseTime = 1;
			child.exitCodeToGive = 7;
			// The child exits at its phase time 1, on the second frame, with code 7; its own child
			// ends too, and the root keeps running.
			RunFrames(3);
			Assert.True(child.IsExited());
			Assert.Equal(7, child.GetExitCode());
			Assert.True(grandChild.IsExited());
			// Unity's overloaded == reports a destroyed object as null.
			Assert.True(grandChild == null);
			Assert.False(root.IsExited());
		}

		[Fact]
		public void PausedGroupStopsAndResumes()
		{
			RecordingTask root = CreateRoot();
			RecordingTask other = root.AddTask(typeof(RecordingTask)) as RecordingTask;
			// Group H is not stopped when group A is paused.
			other.SetPauseGroup(Task.PauseGroup.H);
			RunFrames(1);
			Task.Pause(Task.PauseGroup.A, true);
			Assert.True(root.IsPaused());
			RunFrames(3);
			Task.Pause(Task.PauseGroup.A, false);
			RunFrames(1);
			// During the three paused frames the root logs nothing; it only reports the pause and
			// the resume.
			Assert.Equal(new[] { "0:0", "paused", "resumed", "0:1" }, root.log);
			// The task in group H updates on all five frames: 1 + 3 + 1.
			Assert.Equal(5, other.log.Count);
		}
	}
}
