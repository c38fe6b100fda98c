/*
 * Moves a weapon body along one of three trajectories and detects what it hits: LINE (eased tween
 * via the base MovePosition), PARABOLA (rigidbody velocity under gravity, or a waypoint path in
 * skill mode) and SINE (position set by hand every frame). Each launch method resets the shared
 * flight state and either starts motion at once or hides the body until OnUpdate's frame count
 * reaches the delay. OnUpdate then advances blink sprites and the sine path and calls
 * CheckCollide, which OnFixedUpdate also calls for physics-driven throws. CheckCollide estimates
 * this step's travel and raycasts across it, and SetHitCollider keeps hits whose names pass the
 * filter. Hits go into f_collideInfos and f_hitCollider, and SetHitSprite switches to the collide
 * look and freezes the body. SetType must run before any launch, since launches and hits read
 * f_info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InterpolationMode = Evlelia.Mathf.InterpolationMode;
using InterpolationLoopType = Evlelia.Mathf.InterpolationLoopType;

namespace Evlelia
{
  /// <summary>
  /// The gameObject property returns the data-built body that carries the collider and rigidbody,
  /// so physics, collider and GetPosition work goes through that body rather than the sprite
  /// transform.
  /// </summary>
  public class GameWeaponSprite : AnimationSprite
  {
    /// <summary>
    /// Set by every launch method and cleared by Hide or by OnUpdate's stop test; it gates
    /// OnUpdate, OnFixedUpdate and the pause handling.
    /// </summary>
    private bool f_shot;                         // 投擲中
    /// <summary>
    /// Local position at a LINE launch; CheckCollide eases from here to f_endPosition using f_time
    /// to predict where the tween should be.
    /// </summary>
    private Vector3 f_startPosition = new Vector3();
    private Vector3 f_endPosition = new Vector3();
    /// <summary>
    /// Copy of the skill-mode waypoints, replayed when a delayed parabola reaches its delay frame.
    /// </summary>
    private Vector3[] f_endPositions;

    /// <summary>
    /// For PARABOLA the launch velocity; for SINE the x and y amplitudes passed to Shot(x, y,
    /// speed).
    /// </summary>
    private Vector3 f_vector = new Vector3();               // ベクター
    /// <summary>
    /// Incremented once per OnUpdate while shot; compared with f_delay to start motion, and offset
    /// by f_delay for blink timing.
    /// </summary>
    private int f_elapsedFrameCount;             // 動作フレーム
    /// <summary>
    /// Tween length for LINE and skill parabolas; for SINE the number of updates the half wave
    /// takes.
    /// </summary>
    private int f_targetFrameCount;              // 動作フレーム
    /// <summary>
    /// Frames to stay hidden before motion starts; 0 starts at launch.
    /// </summary>
    private int f_delay;                         // 動作遅延
    /// <summary>
    /// Latest accepted hit; cleared together with f_collideInfos at the start of each non-skill
    /// OnUpdate check.
    /// </summary>
    private Collider f_hitCollider;
    private List<CollideInfo> f_collideInfos = new List<CollideInfo>();
    private Vector2 f_hitPosition = new Vector2();
    /// <summary>
    /// f_time accumulates Time.deltaTime; f_targetTime is the frame count over
    /// Application.targetFrameRate, e.g. 45 frames at 30 fps gives 1.5 s, and their ratio is LINE
    /// progress.
    /// </summary>
    private float f_time;                        // 実時間
    private float f_targetTime;                  // 実時間
    /// <summary>
    /// Spins part "11" in flight; hits disable it and zero that part's rotation, and Show
    /// re-enables it.
    /// </summary>
    private TweenRotation f_tweenRotation;

    /// <summary>
    /// Chosen by the launch call: MovePosition gives LINE, MovePositions and Shot(velocity) give
    /// PARABOLA, Shot(x, y, speed) gives SINE.
    /// </summary>
    private Define.TrajectoryType f_trajectoryType;  // タイプ

    /// <summary>
    /// Only SHOT makes a hit freeze the weapon and swap to the collide look; other values just
    /// record the hit.
    /// </summary>
    private Define.WeaponProperty f_property = Define.WeaponProperty.SHOT;  // プロパティ

    /// <summary>
    /// In skill mode OnUpdate skips CheckCollide and a delayed parabola follows f_endPositions
    /// instead of physics.
    /// </summary>
    private bool f_skillMode;
    /// <summary>
    /// Reset to 0 each OnUpdate and post-incremented in OnFixedUpdate, so the first fixed step
    /// after an Update skips its check and any further fixed steps in that frame check again.
    /// </summary>
    private int f_fixedUpdateTime;
    private string f_checkPrefixName = string.Empty;

    /// <summary>
    /// True only while PausePhysics has frozen a moving body; it blocks the stop test and the
    /// parabola check, and marks that ResumePhysics has velocities to restore.
    /// </summary>
    private bool f_taskPaused;

    private Vector3 f_saveVelocity = new Vector3();
    private Vector3 f_saveAngularVelocity = new Vector3();

    /// <summary>
    /// Vertical rays start this far inside the collider edge; downward rays are lengthened by the
    /// same amount.
    /// </summary>
    static readonly float LENGTH_RAY_OFFSET_Y = 10f;
    /// <summary>
    /// Lower bound on the parabola's vertical ray length, so a near-flat arc still probes 5 units
    /// up or down.
    /// </summary>
    static readonly float LENGTH_Y_MAX = 5f;
    /// <summary>
    /// CheckCollide makes the body kinematic once its speed, truncated to an int, is at most this;
    /// 10.9 truncates to 10 and stops, 11.0 does not.
    /// </summary>
    static readonly float RIGIDBODY_MAGNITUDE_STOP = 10f;

    // 設定データ
    private WeaponInfo f_info;
    /// <summary>
    /// Added to f_angle each update; 180 divided by the sine frame count.
    /// </summary>
    private float f_angleStep;
    /// <summary>
    /// -1 means no sine motion is running, both before a delayed SINE starts and after f_angle
    /// passes 180.
    /// </summary>
    private float f_angle = -1f;
    /// <summary>
    /// Half extents of the collider bounds, captured at launch; used to offset rays to the
    /// collider's edges and to restore a sphere radius on hit.
    /// </summary>
    private Vector3 f_halfColliderSize = new Vector3();

    // 補間用データ関係
    private Dictionary<int, List<string>> f_blinkSpriteData = new Dictionary<int, List<string>>();

    /// <summary>
    /// Scale last set through SetScale; flight and hit scales multiply its y without overwriting
    /// it.
    /// </summary>
    private Vector3 f_externalScale = new Vector3(1.0f, 1.0f, 1.0f);

    public override void OnUpdate()
    {
      base.OnUpdate();
      // Restarts the per-frame fixed-step count read by OnFixedUpdate.
      f_fixedUpdateTime = 0;

      if (!f_shot || IsPaused())
      {
        return;
      }

      // Ends the flight once the body is kinematic and not tweening, physics is not frozen by a
      // pause, no sine motion is running and the delay has passed; kinematic here means either
      // never released to physics or stopped by CheckCollide.
      if (!IsPositionMoving() && gameObject.rigidbody.isKinematic && !f_taskPaused && f_angle == -1f && f_elapsedFrameCount > f_delay)
      {
        f_shot = false;
        return;
      }

      ++f_elapsedFrameCount;

      // Delayed start: only a launch with a positive delay gets here, since delay 0 already began
      // motion inside the launch call.
      if (f_delay > 0 && f_elapsedFrameCount == f_delay)
      {
        Show(gameObject.name);

        switch (f_trajectoryType)
        {
          case Define.TrajectoryType.LINE:
            // The end point was stored at launch; the tween uses the weapon's own interpolation
            // mode.
            base.MovePosition(f_endPosition, f_targetFrameCount, f_info.shotInterpolationMode);
          break;
            
          case Define.TrajectoryType.PARABOLA:
            if (f_skillMode)
            {
              base.MovePositions(f_endPositions, f_targetFrameCount, InterpolationMode.OutSine);
            }
            else
            {
              // Released to physics with the stored velocity; trigger mode avoids physical
              // collisions, and hits come from the raycasts instead.
              gameObject.collider.isTrigger = true;
              gameObject.rigidbody.isKinematic = false;
              gameObject.rigidbody.velocity = f_vector;
            }
          break;

          case Define.TrajectoryType.SINE:
            // Starting the angle at 0 makes the sine block below begin moving this same update.
            f_angle = 0.0f;
          break;
        }
      }

      if (f_elapsedFrameCount <= 0 && gameObject.rigidbody.isKinematic)
      {
        return;
      }

      if (f_elapsedFrameCount >= f_delay)
      {
        if (f_blinkSpriteData.Count > 0)
        {
          // Blink step every blinkFrameTime frames after the delay; with blinkFrameTime 4 and
          // delay 2, frame 10 gives (10-2)/4 = index 2, which picks the third of three sprites.
          if ((f_elapsedFrameCount - f_delay) % f_info.blinkFrameTime == 0)
          {
            var blinkIndex = (f_elapsedFrameCount - f_delay) / f_info.blinkFrameTime;
            // Parts are named "11" to "20"; numbers without blink data keep their sprite.
            for (var i = 0; i < 10; ++i)
            {
              if (!f_blinkSpriteData.ContainsKey(10 + i + 1))
              {
                continue;
              }

              var tAccessorySpriteData = f_blinkSpriteData[10 + i + 1];
              SetSprite(tAccessorySpriteData[blinkIndex % tAccessorySpriteData.Count], string.Empty + (10 + i + 1));
            }
          }
        }

        if (f_trajectoryType == Define.TrajectoryType.SINE)
        {
          if (f_angle >= 0.0f)
          {
            // x = sin(angle) times x amplitude and y = -sin(2 angle) times y amplitude, so y
            // completes a full wave while x does a half wave; z is kept.
            var nextX = Mathf.Sin(f_angle) * f_vector.x;
            var nextY = -Mathf.Sin(f_angle * 2.0f) * f_vector.y;
            var currentPosition = GetPosition();
            SetPosition(nextX, nextY, currentPosition.z);
            f_angle += f_angleStep;
            // Passing 180 sets the -1 marker, which lets the stop test at the top of OnUpdate end
            // the flight.
            if (f_angle > 180.0f)
            {
              f_angle = -1.0f;
            }
          }
        }

        // スキルモードの終了判定は別で行うので、奔らせておく
        if (!f_skillMode)
        {
          // Hit results cover only this frame's check, so a collider that is no longer touched
          // drops out.
          f_collideInfos.Clear();
          f_hitCollider = null;
          f_time += Time.deltaTime;
          CheckCollide();
        }
      }
    }

    /// <summary>
    /// Runs extra checks only for physics-driven parabolas that are released, not frozen and past
    /// the delay, because the rigidbody can move several times per rendered frame.
    /// </summary>
    public override void OnFixedUpdate()
    {
      if (f_shot)
      {
        if (f_trajectoryType == Define.TrajectoryType.PARABOLA && !f_skillMode && !gameObject.rigidbody.isKinematic && !f_taskPaused)
        {
          if (f_elapsedFrameCount >= f_delay)
          {
            if (f_fixedUpdateTime++ > 0)
            {
              CheckCollide();
            }
          }
        }
      }
    }

    /// <summary>
    /// Freezes a released physics throw when suspended, unless a pause is already in effect.
    /// </summary>
    public override void OnSuspend()
    {
      // 実行中でないならポーズする
      if (!IsPaused() && !f_taskPaused)
      {
        if (f_shot && f_trajectoryType == Define.TrajectoryType.PARABOLA && !f_skillMode && !gameObject.rigidbody.isKinematic)
        {
          PausePhysics();
        }
      }
    }

    /// <summary>
    /// Restores a throw that PausePhysics froze, as long as no normal pause is active.
    /// </summary>
    public override void OnResume()
    {
      // ポーズしているかつ実行中なら復帰する
      if (!IsPaused() && f_shot && f_trajectoryType == Define.TrajectoryType.PARABOLA && !f_skillMode && f_taskPaused)
      {
        ResumePhysics();
      }
    }
   
    /// <summary>
    /// Besides the base pause, freezes or restores a released non-skill parabola's rigidbody.
    /// </summary>
    public override void OnPause(bool paused)
    {
      base.OnPause(paused);

      if (f_shot && f_trajectoryType == Define.TrajectoryType.PARABOLA && !f_skillMode)
      {
        if (paused)
        {
          if (!gameObject.rigidbody.isKinematic)
          {
            PausePhysics();
          }
        }
        else
        {
          if (f_taskPaused)
          {
            ResumePhysics();
          }
        }
      }
    }

    /// <summary>
    /// Velocities are saved and f_taskPaused set only when the body is moving under physics; Sleep
    /// is called in either case.
    /// </summary>
    private void PausePhysics()
    {
      if (!gameObject.rigidbody.isKinematic)
      {
        f_taskPaused = true;
        f_saveVelocity = gameObject.rigidbody.velocity;
        f_saveAngularVelocity = gameObject.rigidbody.angularVelocity;
      }
      gameObject.rigidbody.Sleep();
    }

    /// <summary>
    /// Velocities are restored only if the body is still non-kinematic, so a body stopped meanwhile
    /// stays still.
    /// </summary>
    private void ResumePhysics()
    {
      f_taskPaused = false;
      gameObject.rigidbody.WakeUp();

      if (!gameObject.rigidbody.isKinematic)
      {
        gameObject.rigidbody.velocity = f_saveVelocity;
        gameObject.rigidbody.angularVelocity = f_saveAngularVelocity;
      }
    }

    /// <summary>
    /// Builds the expected move for this step (target x in start, target y in endY, vertical delta
    /// moveY, horizontal gap wide, vertical gap height), then checks the stage end, casts sideways
    /// rays through CheckHitCollider, casts vertical rays when moving up or down, and finally stops
    /// a slow body.
    /// </summary>
    private void CheckCollide()
    {
      var start = 0f;
      var endY = 0.0f;
      var moveY = 0f;
      var wide = 0f;
      var height = 0f;
      var position = base.transform.localPosition;
      var globalPosition = base.transform.position;

      if (f_trajectoryType == Define.TrajectoryType.LINE)
      {
        // Past full progress the tween is over and the method returns before any ray or stop
        // check.
        var progresssRate = f_time / f_targetTime;
        if (progresssRate > 1f)
        {
          return;
        }

        // Recomputes the eased point for the tween's mode; at progress 0.5, Add gives 25% of the
        // distance, Sub gives 75%, and a mode not listed leaves start and endY at 0.
        switch (f_info.shotInterpolationMode)
        {
          case InterpolationMode.Linear:
            start = Mathf.Lerp(f_startPosition.x, f_endPosition.x, progresssRate);
            endY = Mathf.Lerp(f_startPosition.y, f_endPosition.y, progresssRate);
          break;

          case InterpolationMode.Add:
            start = (f_endPosition.x - f_startPosition.x)
              * progresssRate * progresssRate + f_startPosition.x;
            endY = (f_endPosition.y - f_startPosition.y)
              * progresssRate * progresssRate + f_startPosition.y;
          break;

          case InterpolationMode.Sub:
            start = -(f_endPosition.x - f_startPosition.x)
              * progresssRate * (progresssRate - 2) + f_startPosition.x;
            endY = -(f_endPosition.y - f_startPosition.y)
              * progresssRate * (progresssRate - 2) + f_startPosition.y;
          break;

          case InterpolationMode.InOutQuart:
            // InOutQuart works on doubled progress: at 0.75 it becomes 1.5, the second branch
            // shifts it to -0.5 and gives -0.5*(0.0625-2) = 96.875% of the distance.
            progresssRate /= 0.5f;
            if (progresssRate < 1)
            {
              start = (f_endPosition.x - f_startPosition.x)
                * 0.5f * progresssRate * progresssRate * progresssRate * progresssRate
                + f_startPosition.x;
              endY = (f_endPosition.y - f_startPosition.y)
                * 0.5f * progresssRate * progresssRate * progresssRate * progresssRate
                + f_startPosition.y;
            }
            else
            {
              progresssRate -= 2;
              start = -(f_endPosition.x - f_startPosition.x)
                * 0.5f * (progresssRate * progresssRate * progresssRate * progresssRate - 2) + f_startPosition.x;
              endY = -(f_endPosition.y - f_startPosition.y)
                * 0.5f * (progresssRate * progresssRate * progresssRate * progresssRate - 2) + f_startPosition.y;
            }
          break;
        }

        moveY = endY - base.transform.localPosition.y;

        if (position.x > start)
        {
          wide = base.transform.localPosition.x - start;
        }
        else
        {
          wide = start - base.transform.localPosition.x;
        }

        if (position.y > endY)
        {
          height = base.transform.localPosition.y - endY;
        }
        else
        {
          height = endY - base.transform.localPosition.y;
        }

        // Scaling both sides by lossyScale.x makes the left/right test below follow a mirrored
        // parent: with scale -1, a local move toward larger x is tested as a move left.
        position.x *= base.transform.lossyScale.x;
        start *= base.transform.lossyScale.x;
      }
      else if (f_trajectoryType == Define.TrajectoryType.SINE)
      {
        // OnUpdate has already advanced f_angle, so this is the point for the next step rather
        // than the current position.
        start = Mathf.Sin(f_angle) * f_vector.x;
        var y = -Mathf.Sin(f_angle * 2f) * f_vector.y;

        moveY = y - position.y;
        if (position.x > start)
        {
          wide = position.x - start;
        }
        else
        {
          wide = start - position.x;
        }

        if (position.y > y)
        {
          height = position.y - y;
        }
        else
        {
          height = y - position.y;
        }
      }
      else  // PARABOLA
      {
        // 複雑化すると、あたり判定が複雑化してスキルによる消えるタイミングまでのずれが生じるため、簡易なもので妥協
        // 軌道を求め、展開される接触点を求める
        if (f_taskPaused)
        {
          return;
        }

        // Parabolas work in world space, unlike LINE and SINE, which use local positions.
        position = gameObject.transform.position;

        // 次の座標を求める
        var nextPosition = GameCharacter.CalcPositionByVelocity(position, gameObject.rigidbody.velocity, Physics.gravity, 1, GameCharacter.NEXT_POSITION_SECOND);
        start = nextPosition.x;
        endY = nextPosition.y;
        moveY = endY - position.y;

        var wideHalf = start > position.x ? start - position.x : position.x - start;
        // Horizontal ray length is a quarter of the collider width plus the predicted travel plus
        // 5; extent 8 and travel 20 give 4 + 20 + 5 = 29.
        wide = f_halfColliderSize.x *  0.5f + wideHalf + 5f;
        height = Mathf.Abs(endY - position.y);

        if (height < LENGTH_Y_MAX)
        {
          height = LENGTH_Y_MAX;
        }

        globalPosition = position;
      }

      // ステージ終わりに衝突していたら、当たり判定を別途作るようにする
      if (globalPosition.x >= Work.game.GetStage().GetStageConstruct().GetWallPosition(StageConstruct.WALL_END_NAME).x)
      {
        var wallGameObject = Work.game.GetStage().GetStageConstruct().GetWallObject(StageConstruct.WALL_END_NAME);

        // すでに同一コライダがあった場合は追加しない
        if (f_collideInfos.Find(x => x.collider == wallGameObject.collider) == null)
        {
          f_collideInfos.Add(new CollideInfo(wallGameObject.collider, GetPosition().x, GetPosition().y));
        }
        f_hitCollider = wallGameObject.collider;
        f_hitPosition.Set(GetPosition().x, GetPosition().y);

        SetHitSprite(wallGameObject, new Vector2(globalPosition.x, globalPosition.y));

        return;
      }

      var rayPosition = globalPosition;
      var length = wide;

      // PARABOLAは回転に対応していないためそれへの対策だが、SINEは例外
      if (f_trajectoryType == Define.TrajectoryType.LINE && GetRotation().z != 0.0f
        || f_trajectoryType == Define.TrajectoryType.SINE)
      {
        // Rotated LINE and SINE cast along the diagonal, so wide 3 and height 4 give length 5.
        length = Mathf.Sqrt(wide * wide + height * height);
      }

      // The target lies on the smaller-x side, so the rays point left.
      if (position.x > start) // To Left
      {
        var direction = Vector3.left;
        if (f_trajectoryType == Define.TrajectoryType.LINE && GetRotation().z != 0.0f)
        {
          // Rotated LINE aims by atan(moveY / wide) and adds the x half extent when direction.x
          // exceeds direction.y, else the y half extent.
          var goal = UnityEngine.Mathf.Atan(moveY / wide);
          var radian = Vector3.left * UnityEngine.Mathf.Cos(goal) + Vector3.up * UnityEngine.Mathf.Sin(goal);
          direction = radian.normalized;
          length += direction.x > direction.y ? f_halfColliderSize.x : f_halfColliderSize.y;
        }
        else if (f_trajectoryType == Define.TrajectoryType.SINE)
        {
          // For SINE the atan result is scaled by 180 over PI before Cos and Sin, and the two
          // components are weighted by wide and height before normalizing.
          var goal = UnityEngine.Mathf.Atan(moveY / wide) * 180f / Mathf.PI;
          var radian = Vector3.left * Mathf.Cos(goal) * wide + Vector3.up * Mathf.Sin(goal) * height;
          direction = radian.normalized;
        }

        CheckHitCollider(rayPosition, direction, length);
      }
      else
      {
        var direction = Vector3.right;
        if (f_trajectoryType == Define.TrajectoryType.LINE && GetRotation().z != 0.0f)
        {
          var goal = UnityEngine.Mathf.Atan(moveY / wide);
          var radian = Vector3.right * UnityEngine.Mathf.Cos(goal) + Vector3.up * UnityEngine.Mathf.Sin(goal);
          direction = radian.normalized;
          length += direction.x > direction.y ? f_halfColliderSize.x : f_halfColliderSize.y;
        }
        else if (f_trajectoryType == Define.TrajectoryType.SINE)
        {
          var goal = UnityEngine.Mathf.Atan(moveY / wide) * 180f / Mathf.PI;
          var radian = Vector3.right * Mathf.Cos(goal) * wide + Vector3.up * Mathf.Sin(goal) * height;
          direction = radian.normalized;
        }

        CheckHitCollider(rayPosition, direction, length);
      }

      // 下に移動していた際の判定
      if (moveY < 0f)
      {
        // Because && binds tighter than ||, this covers parabolas and LINE moves whose z rotation
        // is a multiple of 90, including 0.
        if (f_trajectoryType == Define.TrajectoryType.PARABOLA || f_trajectoryType == Define.TrajectoryType.LINE && GetRotation().z % 90.0f == 0.0f)
        {
          // 画面外に出てしまったら、マップ端に当たったことにして削除する
          var stage = Work.game.GetStage();
          var viewCamera = stage.GetStageCamera().GetCameraOfUnityEngine();
          var viewPosition = viewCamera.WorldToViewportPoint(GetPosition());
          // A viewport y of -0.1 or less means the weapon fell more than a tenth of the view
          // height below the bottom edge.
          if (viewPosition.y <= -0.1f)
          {
            var wallGameObject = Work.game.GetStage().GetStageConstruct().GetWallObject(StageConstruct.WALL_END_NAME);

            // すでに同一コライダがあった場合は追加しない
            if (f_collideInfos.Find(x => x.collider == wallGameObject.collider) == null)
            {
              f_collideInfos.Add(new CollideInfo(wallGameObject.collider, GetPosition().x, GetPosition().y));
            }
            f_hitCollider = wallGameObject.collider;
            f_hitPosition.Set(GetPosition().x, GetPosition().y);

            SetHitSprite(wallGameObject, new Vector2(globalPosition.x, globalPosition.y));

            return;
          }

          // Two downward rays start at the right and left bottom edges, raised by the offset and
          // lengthened to match.
          rayPosition.x += f_halfColliderSize.x;
          rayPosition.y = globalPosition.y - f_halfColliderSize.y + LENGTH_RAY_OFFSET_Y;
          SetHitCollider(Physics.RaycastAll(rayPosition, Vector3.down, height + LENGTH_RAY_OFFSET_Y));
          rayPosition.x -= f_halfColliderSize.x * 2f;
          SetHitCollider(Physics.RaycastAll(rayPosition, Vector3.down, height + LENGTH_RAY_OFFSET_Y));
        }
      }

      // 上に移動していた際の判定
      if (moveY > 0f)
      {
        // 当たり判定が上を掠めてしまうため
        if (f_trajectoryType == Define.TrajectoryType.PARABOLA || (f_trajectoryType == Define.TrajectoryType.LINE && GetRotation().z % 90.0f == 0.0f))
        {
          // Two upward rays start at the right and left top edges, lowered by the offset; their
          // length is just height.
          rayPosition.x = globalPosition.x + f_halfColliderSize.x;
          rayPosition.y = globalPosition.y + f_halfColliderSize.y - LENGTH_RAY_OFFSET_Y;
          SetHitCollider(Physics.RaycastAll(rayPosition, Vector3.up, height));
          rayPosition.x -= f_halfColliderSize.x * 2f;
          SetHitCollider(Physics.RaycastAll(rayPosition, Vector3.up, height));
        }
      }

      // 移動を一定距離以内にしたのなら、止める
      if ((int)Mathf.Abs(gameObject.rigidbody.velocity.magnitude) <= RIGIDBODY_MAGNITUDE_STOP)
      {
        gameObject.rigidbody.isKinematic = true;
      }
    }

    /// <summary>
    /// After the base loads the sprite data, the spin tween is looked up on part "11"; if it is
    /// missing, later rotation resets are skipped.
    /// </summary>
    public override void SetData(string fileName)
    {
      base.SetData(fileName);

      // 投てき時の回転を行うTweenRotationを取得する
      var tWeapon = GetGameObject("11");
      if (tWeapon != null)
      {
        f_tweenRotation = tWeapon.GetComponent<TweenRotation>();
      }
    }

    /// <summary>
    /// Starts a LINE flight: it resets hits and timers and records start and end for CheckCollide;
    /// the tween uses f_info.shotInterpolationMode rather than the mode argument, so SetType must
    /// have run.
    /// </summary>
    public override void MovePosition(float x, float y, float z, int time = 0, InterpolationMode mode = InterpolationMode.Linear
      , InterpolationLoopType loopType = InterpolationLoopType.None, int delay = 0)
    {
      f_shot = true;
      f_elapsedFrameCount = 0;
      f_targetFrameCount = time;
      f_delay = delay;
      f_hitCollider = null;
      f_collideInfos.Clear();
      f_time = 0f;
      f_trajectoryType = Define.TrajectoryType.LINE;
      f_targetTime = f_targetFrameCount / (float)Application.targetFrameRate;
      f_startPosition = base.transform.localPosition;
      f_endPosition.Set(x, y, z);

      SetInternalScale(f_externalScale.x, f_externalScale.y * f_info.flyScaleY, 1.0f);
      // Delayed flights stay hidden; OnUpdate reveals the body and starts the tween on the delay
      // frame.
      if (f_delay > 0)
      {
        Hide(gameObject.name);
      }
      else
      {
        base.MovePosition(x, y, z, time, f_info.shotInterpolationMode);
      }

      // もし投てきであるならば、色をランダムにする
      if (f_info.type == Define.WeaponType.THROW)
      {
        var part = GetPartsInfo("11");
        if (part != null)
        {
          var tSpriteRenderer = GetSpriteRenderer(part);
          if (tSpriteRenderer != null)
          {
            var tSpriteList = tSpriteRenderer.GetComponent<SpriteList>();
            if (tSpriteList != null)
            {
              SetSprite(tSpriteList.sprites[UnityEngine.Random.Range(0, tSpriteList.sprites.Length)].name, part);
            }
          }
        }
      }

      // Extents are read after the flight setup so the rays match the collider's current bounds.
      f_halfColliderSize = gameObject.collider.bounds.extents;
    }

    /// <summary>
    /// Starts a skill-mode parabola along waypoints; unlike the other launch calls, it leaves
    /// f_hitCollider and f_collideInfos as they were.
    /// </summary>
    public override void MovePositions(Vector3[] positions, int time = 0, InterpolationMode mode = InterpolationMode.Linear
      , InterpolationLoopType loopType = InterpolationLoopType.None, int delay = 0, bool orientToPath = false)
    {
      f_shot = true;
      f_elapsedFrameCount = 0;
      f_targetFrameCount = time;
      f_delay = delay;
      f_time = 0f;
      f_trajectoryType = Define.TrajectoryType.PARABOLA;
      // Elements are copied, so later changes to the caller's array do not affect a delayed start.
      f_endPositions = new Vector3[positions.Length];
      for (var i = 0; i < positions.Length; i++) {
        f_endPositions[i] = positions[i];
      }

      SetInternalScale(f_externalScale.x, f_externalScale.y * f_info.flyScaleY, 1.0f);
      if (delay > 0) {
        Hide(gameObject.name);
      } else {
        base.MovePositions(positions, time, mode, loopType, delay, orientToPath);
      }
    }

    /// <summary>
    /// Reports the physics body's world position, falling back to the sprite's own position when
    /// there is no body.
    /// </summary>
    public override Vector3 GetPosition()
    {
      // 親Objectがnullの場合の対策
      if (gameObject != null)
      {
        return gameObject.transform.position;
      }

      return base.GetPosition();
    }

    public Vector3 GetPositionOfSprite()
    {
      return base.GetPosition();
    }

    /// <summary>
    /// Starts a physics parabola; with delay 0 the body is released at once, otherwise OnUpdate
    /// releases it with f_vector on the delay frame.
    /// </summary>
    public void Shot(Vector3 velocity, int delay = 0)
    {
      f_shot = true;
      f_elapsedFrameCount = 0;
      f_targetFrameCount = 0;
      f_delay = delay;
      f_hitCollider = null;
      f_collideInfos.Clear();
      f_time = 0f;
      f_vector = velocity;
      f_trajectoryType = Define.TrajectoryType.PARABOLA;
      SetInternalScale(f_externalScale.x, f_externalScale.y * f_info.flyScaleY, 1.0f);

      if (delay == 0)
      {
        gameObject.collider.isTrigger = true;
        gameObject.rigidbody.isKinematic = false;
        gameObject.rigidbody.velocity = velocity;
      }

      // もし武器の当たり判定が球であるならば、
      if (gameObject.collider.GetType() == typeof(SphereCollider))
      {
        // Shrinks a sphere collider to radius 1 for flight; SetHitSprite later sets the radius to
        // f_halfColliderSize.x.
        var tSphereCollider = gameObject.collider as SphereCollider;

        // 当たり判定を小さくしておく 
        tSphereCollider.radius = 1f;
      }
      

      if (f_delay > 0)
      {
        Hide(gameObject.name);
      }

      f_halfColliderSize = gameObject.collider.bounds.extents;
    }

    /// <summary>
    /// Starts a SINE flight whose frame count is x / speed truncated: x 120 and speed 4 give 30
    /// frames and a 6 step, so f_angle passes 180 after 31 updates.
    /// </summary>
    public void Shot(float x, float y, float speed, int delay = 0)
    {
      f_shot = true;
      f_elapsedFrameCount = 0;
      f_targetFrameCount = 0;
      f_delay = delay;
      f_hitCollider = null;
      f_collideInfos.Clear();
      f_time = 0f;
      f_targetFrameCount = (int)(x / speed);
      f_vector.Set(x, y, 0f);
      f_angle = 0f;
      f_angleStep = 180f / (float)f_targetFrameCount;
      f_trajectoryType = Define.TrajectoryType.SINE;
      SetInternalScale(f_externalScale.x, f_externalScale.y * f_info.flyScaleY, 1.0f);

      if (delay == 0)
      {
        // The rigidbody is left as it is; sine motion is applied only through SetPosition.
        gameObject.collider.isTrigger = true;
      }

      f_halfColliderSize = gameObject.collider.bounds.extents;

      if (f_delay > 0)
      {
        // -1 holds the sine motion until OnUpdate sets the angle to 0 on the delay frame.
        f_angle = -1f;
        Hide(gameObject.name);
      }
    }

    public void SetProperty(Define.WeaponProperty property)
    {
      f_property = property;
    }

    public void SetCheckPrefixName(string prefixName)
    {
      // Hit GameObject names must start with this prefix, apart from the gimmick and ground
      // exceptions in SetHitCollider.
      f_checkPrefixName = prefixName;
    }

    public Collider GetHitCollider()
    {
      return f_hitCollider;
    }

    public class CollideInfo
    {
      public Collider collider;
      public Vector2 point = new Vector2();

      public CollideInfo(Collider _collider, Vector2 _point)
      {
        Init(_collider, _point.x, _point.y);
      }

      public CollideInfo(Collider _collider, float x, float y)
      {
        Init(_collider, x, y);
      }

      public void Init(Collider _collider, float x, float y)
      {
        collider = _collider;
        point.x = x;
        point.y = y;
      }
    }

    /// <summary>
    /// Returns the live list, which the next OnUpdate check clears and refills.
    /// </summary>
    public List<CollideInfo> GetHitCollideInfos()
    {
      return f_collideInfos;
    }

    public Vector2 GetHitPosition()
    {
      return f_hitPosition;
    }

    public bool IsShot()
    {
      return f_shot;
    }

    /// <summary>
    /// Sweeps the segment with rays along the top and bottom edges, first forward from the start
    /// and then backward from the far end; SINE also adds rays along the left and right edges.
    /// </summary>
    private void CheckHitCollider(Vector3 position, Vector3 direction, float length)
    {
      // A zero or negative length becomes 0.1 so the casts still probe a little.
      if (length <= 0.0f)
      {
        length = 0.1f;
      }

      // SINE positions are local, so a mirrored parent (x scale 0 or less) flips the world
      // direction; LINE already handled the mirroring through lossyScale.
      if (base.transform.parent.localScale.x <= 0
          && f_trajectoryType == Define.TrajectoryType.SINE)
      {
        direction.x = direction.x * -1;
      }

      // Rays start at z -10.
      position.z = -10f;
      var saveNewPosition = new Vector3(position.x, position.y, position.z);
      position.y += f_halfColliderSize.y;
      SetHitCollider(Physics.RaycastAll(position, direction, length));
      position.y = saveNewPosition.y - f_halfColliderSize.y;
      SetHitCollider(Physics.RaycastAll(position, direction, length));

      position += direction * length;
      direction *= -1;
      SetHitCollider(Physics.RaycastAll(position, direction, length));
      position.y += f_halfColliderSize.y * 2f;
      SetHitCollider(Physics.RaycastAll(position, direction, length));
      direction *= -1;

      position = saveNewPosition;
      if (f_trajectoryType == Define.TrajectoryType.SINE)
      {
        position.x += f_halfColliderSize.x;
        SetHitCollider(Physics.RaycastAll(position, direction, length));
        position.x -= f_halfColliderSize.x * 2f;
        SetHitCollider(Physics.RaycastAll(position, direction, length));
        position += direction * length;
        direction *= -1;
        SetHitCollider(Physics.RaycastAll(position, direction, length));
        position.x += f_halfColliderSize.x * 2f;
        SetHitCollider(Physics.RaycastAll(position, direction, length));
      }
    }

    /// <summary>
    /// Accepts a hit whose name starts with the check prefix, a gimmick trigger when checking for
    /// enemies, or ground and end-wall objects for parabolas; every accepted hit updates
    /// f_hitCollider and calls SetHitSprite, so the last accepted entry in the array wins.
    /// </summary>
    private void SetHitCollider(RaycastHit[] hits)
    {
      for (var i = 0; i < hits.Length; ++i)
      {
        if (hits[i].collider.gameObject.name.StartsWith(f_checkPrefixName)
          // Enemyが敵以外の当たり判定に当たっていることを試みる場合はGimmickチェックをする
          || f_checkPrefixName == Enemy.PREFIX_NAME && hits[i].collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)
          // 放物線の場合は、地面や壁にもヒット判定を入れる
          || f_trajectoryType == Define.TrajectoryType.PARABOLA
               && (hits[i].collider.gameObject.name.EndsWith(StageConstruct.GROUND_NAME) || hits[i].collider.gameObject.name.StartsWith(StageConstruct.WALL_END_NAME))
          )
        {
          // すでに同一コライダがあった場合は追加しない
          if (f_collideInfos.Find(x => x.collider == hits[i].collider) == null)
          {
            f_collideInfos.Add(new CollideInfo(hits[i].collider, hits[i].point));
          }
          f_hitCollider = hits[i].collider;
          f_hitPosition.Set(hits[i].point.x, hits[i].point.y);

          SetHitSprite(hits[i].collider.gameObject, hits[i].point);
        }
      }
    }

    /// <summary>
    /// Applies the same prefix and gimmick filter to a given collider, without the parabola ground
    /// rule, and records the body's current position as the hit point.
    /// </summary>
    public void SetHitCollider(Collider collider)
    {
      if (collider.gameObject.name.StartsWith(f_checkPrefixName)
        || f_checkPrefixName == Enemy.PREFIX_NAME && collider.gameObject.name.StartsWith(GimmickObject.GIMMICK_NAME_TRIGGER)
        )
      {
        // すでに同一コライダがあった場合は追加しない
        if (f_collideInfos.Find(x => x.collider == collider) == null)
        {
          f_collideInfos.Add(new CollideInfo(collider, GetPosition().x, GetPosition().y));
        }
        f_hitCollider = collider;
        f_hitPosition.Set(GetPosition().x, GetPosition().y);

        // Repeats SetHitSprite's freeze and collide look but skips the ground rotation, the LINE
        // position snap and the sphere radius restore.
        if (f_property == Define.WeaponProperty.SHOT)
        {
          if (f_tweenRotation != null)
          {
            f_tweenRotation.enabled = false;
            SetRotation(0f, 0f, 0f, "11");
          }

          if (!string.IsNullOrEmpty(f_info.collideSpriteName))
          {
            for (var i = 0; i < 10; ++i)
            {
              SetSprite(f_info.collideSpriteName, string.Empty + (10 + i + 1));
            }
          }

          SetInternalScale(f_externalScale.x, f_externalScale.y * f_info.collideScaleY, 1.0f);
          Hide("2");
          CancelMovePosition();
          gameObject.rigidbody.isKinematic = true;
        }
      }
    }

    /// <summary>
    /// For SHOT weapons, switches to the collide look and scale, stops the tween and physics, and
    /// puts a shrunken sphere collider back to its recorded size.
    /// </summary>
    private void SetHitSprite(GameObject wallObject, Vector2 point)
    {
      if (f_property == Define.WeaponProperty.SHOT)
      {
        if (f_tweenRotation != null)
        {
          f_tweenRotation.enabled = false;
          SetRotation(0f, 0f, 0f, "11");
        }

        if (!string.IsNullOrEmpty(f_info.collideSpriteName))
        {
          for (var i = 0; i < 10; ++i)
          {
            SetSprite(f_info.collideSpriteName, string.Empty + (10 + i + 1));
          }
        }

        SetInternalScale(f_externalScale.x, f_externalScale.y * f_info.collideScaleY, 1.0f);

        // 画像の回転を角度に合わせて回転する場合でかつ、
        // ヒットしたものが地面系の場合は、ドロップの回転を行ったあとにZ-45度の回転を行う
        if (f_info.spriteRotated && f_tweenRotation != null && wallObject.name.EndsWith(StageConstruct.GROUND_NAME))
        {
          SetRotation(0f, 0f, -45f, "11");
        }

        Hide("2");

        if (f_trajectoryType == Define.TrajectoryType.LINE)
        {
          // AddComponentHelperのスケールが設定されているため打ち消す
          SetPosition((point.x - base.transform.parent.position.x) * base.transform.parent.lossyScale.x
            , GetRotation().z == 0.0f ? base.transform.localPosition.y : point.y - base.transform.parent.position.y, GetPositionOfSprite().z);
        }
        CancelMovePosition();
        gameObject.rigidbody.isKinematic = true;

        // もし武器の当たり判定が球であるならば、
        if (gameObject.collider.GetType() == typeof(SphereCollider))
        {
          var tSphereCollider = gameObject.collider as SphereCollider;

          // 当たり判定を元の大きさに戻す
          tSphereCollider.radius = f_halfColliderSize.x;
        }
      }
    }

    /// <summary>
    /// Returns the sprite, part "11" and the physics body to the parent's origin with zero
    /// rotation.
    /// </summary>
    public void ResetPosition()
    {
      base.SetPosition(0f, 0f, 0f);
      base.SetRotation(0f, 0f, 0f);

      // 投てき時の回転を行うTweenRotationを取得する
      if (f_tweenRotation != null)
      {
        SetRotation(0f, 0f, 0f, "11");
      }

      // 当たり判定のポジションを戻す
      gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Undoes the collide look: blink parts "11" to "20" get "throwweapon01", part "2" is shown
    /// again, and the spin tween restarts from its beginning.
    /// </summary>
    public override void Show()
    {
      base.Show();

      for (var i = 0; i < 10; ++i)
      {
        SetSprite("throwweapon01", string.Empty + (10 + i + 1));
      }
      Show("2");

      if (f_tweenRotation != null)
      {
        f_tweenRotation.enabled = true;
        f_tweenRotation.ResetToBeginning();
      }

      SetRotation(0f, 0f, 0f);

      // 投てき時の回転を行うTweenRotationを取得する
      if (f_tweenRotation != null)
      {
        SetRotation(0f, 0f, 0f, "11");
      }
    }

    public override void Hide()
    {
      base.Hide();
      // Hiding also ends the flight, so updates stop moving and checking.
      f_shot = false;
    }

    // 武器の本体（データから作った GameObject：当たり判定と剛体を持つ。データが無ければ null）
    new public GameObject gameObject
    {
      get { return f_gameObject; }
    }

    new public GameObject GetGameObject()
    {
      return gameObject;
    }

    new public Vector3 GetColliderExtents()
    {
      return gameObject.collider.bounds.extents;
    }

    new public void EnableCollider()
    {
      gameObject.collider.enabled = true;
    }

    new public void DisableCollider()
    {
      gameObject.collider.enabled = false;
    }

    public void SetSkillMode(bool skillMode = true)
    {
      f_skillMode = skillMode;
      // Making the body kinematic in skill mode stops physics from moving it; turning skill mode
      // off makes it non-kinematic again.
      gameObject.rigidbody.isKinematic = skillMode; // これがトリガー入るのに必要

      if (skillMode)
      {
        Show(gameObject.name);
      }
    }

    /// <summary>
    /// Loads the weapon's settings and rebuilds the blink table: prefab number i owns names i*3 to
    /// i*3+2, e.g. numbers [11, 0, 12] read names 0-2 for part 11 and 6-8 for part 12; zero entries
    /// are skipped, and a repeated number replaces the earlier list.
    /// </summary>
    public void SetType(Define.WeaponType type)
    {
      f_info = Data.GetWeaponInfo(type);

      f_blinkSpriteData.Clear();
      for (var i = 0; i < f_info.blinkPrefabNumbers.Length; ++i)
      {
        if (f_info.blinkPrefabNumbers[i] > 0)
        {
          f_blinkSpriteData[f_info.blinkPrefabNumbers[i]] = new List<string>();
          for (var j = 0; j < 3; ++j)
          {
            if (!string.IsNullOrEmpty(f_info.blinkSpriteNames[i * 3 + j]))
            {
              f_blinkSpriteData[f_info.blinkPrefabNumbers[i]].Add(f_info.blinkSpriteNames[i * 3 + j]);
            }
          }
        }
      }
    }

    /// <summary>
    /// The externally set scale is stored so flight and hit scales can be derived from it.
    /// </summary>
    public override void SetScale(float x, float y, float z)
    {
      base.SetScale(x, y, z);
      f_externalScale.Set(x, y, z);
    }

    /// <summary>
    /// Applies a derived scale without storing it, so multipliers do not compound: external y 2
    /// with flyScaleY 0.5 gives 1, while f_externalScale keeps 2.
    /// </summary>
    private void SetInternalScale(float x, float y, float z)
    {
      base.SetScale(x, y, z);
    }
  }
}
