/*
 * Loads a UI prefab by name, instantiates it under this object and indexes the copy's parts into
 * typed lists (buttons, sliders, scroll views, digit displays, labels, animators, panels), so
 * callers can drive each part by name. SetData builds, reuses or swaps the copy, and every part
 * added to the copy passes through OnPartsInfoToListAdded, which sorts it into a list by a
 * substring of its GameObject name. Most public methods come in three forms: one acting on every
 * entry of a list, one on a named part with an optional parent filter, and one on an info object,
 * with the first two funnelling into the third. OnUpdate refreshes each button's clicked flag
 * every frame and replays animations that were requested while a file was being set, so
 * PlayAnimation calls made right after SetData take effect one update later. OnPause turns off
 * colliders, listeners, scroll views and part animators, and resuming restores them from the
 * actived and enabled flags kept in the info objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


namespace Evlelia
{
	public class MenuSprite : Sprite
	{
		// (ja)プレハブの部品の名前
		public const string BUTTON_CLOSE = "button_close";
		/// <summary>
		/// Only names containing button_, slider_, scroll_, number_ or text_ are picked up by the
		/// rules in OnPartsInfoToListAdded, so text_ and button_ names here become typed parts,
		/// while contents_ and page_ names match none of those rules and are reached only through
		/// the part lookups by name.
		/// </summary>
		public const string CONTENTS_FRIENDS = "contents_friends";
		public const string PAGE_1 = "page_1";
		public const string PAGE_2 = "page_2";
		public const string TEXT_1 = "text_1";
		public const string TEXT_ABILITY = "text_ability";
		public const string TEXT_ABILITY_NAME = "text_ability_name";
		public const string TEXT_COMBINATION = "text_combination";
		public const string TEXT_COUNT = "text_count";
		public const string TEXT_FRIEND_LEVEL = "text_friend_level";
		public const string TEXT_FRIEND_NAME = "text_friend_name";
		public const string TEXT_HITPOINT = "text_hitpoint";
		public const string TEXT_LAST_PLAY = "text_last_play";
		public const string TEXT_LEVEL = "text_level";
		public const string TEXT_LIMIT = "text_limit";
		public const string TEXT_NAME = "text_name";
		public const string TEXT_NAME_RUBY = "text_name_ruby";
		public const string TEXT_POWER = "text_power";
		public const string TEXT_REWARD = "text_reward";
		public const string TEXT_TECHNIQUE = "text_technique";
		public const string TEXT_TECHNIQUE_NAME = "text_technique_name";


		/// <summary>
		/// States used both to read buttons (GetButtonStatus) and to force them (SetButtonStatus,
		/// SetButtonColor, SetButtonSound); each of those handles only some members, so Repeated,
		/// for example, changes no color in SetButtonColor. Num is a count sentinel, not a state
		/// any method acts on.
		/// </summary>
		public enum ButtonStatus
		{
			Normal,
			Downed,
			Decided,
			DoubleClicked,
			Touched,
			Canceled,
			Repeated,
			Invalided,
			Num
		}

		/// <summary>
		/// Cast by ordinal to UnityEngine.FilterMode in SetText, where Point is 0, Bilinear 1 and
		/// Trilinear 2, so the member order here is the mapping and must stay aligned with that
		/// enum.
		/// </summary>
		public enum TextFilterMode
		{
			Point,
			Bilinear,
			Trilinear
		}

		/// <summary>
		/// Cast by ordinal to UILabel.Overflow in SetTextOverflowType; reordering these members
		/// changes which overflow method a label receives.
		/// </summary>
		public enum TextOverflowType
		{
			ShrinkContent,
			ClampContent,
			ResizeFreely,
			ResizeHeight
		}

		/// <summary>
		/// Drives digit placement in UpdateNumberSprite and label alignment in SetTextAlignment;
		/// None (-1) leaves digit positions where the prefab put them and is ignored for labels.
		/// </summary>
		public enum AlignmentType
		{
			None = -1,
			Left = 0,
			Center = 1,
			Right = 2,
		}

		/// <summary>
		/// SetSliderDirection and GetSliderDirection convert to and from
		/// UIProgressBar.FillDirection by integer value, which is why TopToBottom is 3 and
		/// BottomToTop 2: the numbers, not the order of declaration, must match that enum. None
		/// (-1) comes back only when no UISlider is available to read.
		/// </summary>
		public enum SliderDirection
		{
			None = -1,
			LeftToRight = 0,
			RightToLeft = 1,
			TopToBottom = 3,
			BottomToTop = 2,
		}

		/// <summary>
		/// Bookkeeping for one button part: the UIButton components of the first direct child that
		/// carries any, the UIButtonListener on the part itself, and flags that let pause and
		/// resume restore whatever EnableButton or DisableButton last set.
		/// </summary>
		public class ButtonInfo
		{
			/// <summary>
			/// Every UIButton on that child; the four color arrays below are parallel to this array
			/// by index.
			/// </summary>
			public UIButton[] uiButtons = null;

			public UIButtonListener uiButtonListener = null;
			/// <summary>
			/// Listener state last chosen through EnableButton or DisableButton; PauseButton reads
			/// it on resume and never writes it, so pausing cannot lose it.
			/// </summary>
			public bool uiButtonListenerEnabled = false;

			public GameObject buttonObject = null;
			public GameObject uiButtonObject = null;

			public BoxCollider boxCollider = null;
			public UIButtonOffset buttonOffset = null;

			/// <summary>
			/// Colors each UIButton had when the part was registered; ResetButtonColor writes them
			/// back by index after SetButtonColor has changed them.
			/// </summary>
			public Color[] defaultColors = null;
			public Color[] disabledColors = null;
			public Color[] hoverColors = null;
			public Color[] pressedColors = null;

			public ButtonAnimationController animationController = null;

			// ボタン自体のオン・オフ
			public bool actived = true;

			// ボタンの有効、無効選択
			public bool invalided = false;

			// ボタンが一度でも押下されたか
			public bool clicked = false;
		}


		/// <summary>
		/// Bookkeeping for one slider part: the UISlider on its first direct child that has one,
		/// that child's UISliderListener, and two colliders that are switched on and off together.
		/// </summary>
		public class SliderInfo
		{
			public UISlider uiSlider = null;

			public UISliderListener uiSliderListener = null;

			public GameObject sliderObject = null;

			/// <summary>
			/// Always SLIDER_COLLIDER_NUM long; slot 0 is the collider on the UISlider object and
			/// slot 1 the one on its child named Thumb, and either slot may be null.
			/// </summary>
			public BoxCollider[] boxColliders = null;

			// スライダー自体のオン・オフ
			public bool actived = true;
		}

		/// <summary>
		/// Bookkeeping for one scroll part; grid, table and centering component are each the first
		/// of their type found among the part's direct children.
		/// </summary>
		public class ScrollInfo
		{
			public UIScrollView uiScrollView = null;
			public UIGrid uiGrid = null;
			public UITable uiTable = null;
			/// <summary>
			/// Taken from the scroll view's panel at registration; every clip-range, softness and
			/// offset call goes through it and does nothing while it is null.
			/// </summary>
			public UIPanel uiPanel = null;

			public GameObject scrollObject = null;

			// 各アイテムのイベント通知用リスト
			public System.Collections.Generic.List<UIScrollListener> uiScrollListenerList = null;

			public UICenterOnChild uiCenterOnChild = null;

			// スクロール自体のオン・オフ
			public bool actived = true;
		}

		/// <summary>
		/// One digit sprite of a number display; index is parsed from the child's name and gives
		/// its decimal place, 0 being the ones digit.
		/// </summary>
		public class UISpriteInfo
		{
			public int index = -1;
			public UISprite uiSprite = null;
			public GameObject gameObject = null;
		}


		/// <summary>
		/// State of one digit display built from numerically named child sprites;
		/// UpdateNumberSprite reads all of it to pick sprite names, visibility and positions.
		/// </summary>
		public class NumberInfo
		{
			public GameObject numberObject = null;
			/// <summary>
			/// Sorted by index after registration, so element 0 is the ones digit and the last
			/// element the highest place shown.
			/// </summary>
			public System.Collections.Generic.List<UISpriteInfo> uiSpriteInfos = new System.Collections.Generic.List<UISpriteInfo>();

			public long volume = 0;
			/// <summary>
			/// volumeMax is 10 raised to the number of digit sprites, minus one (999 for three
			/// sprites); every value set is passed through Mathf.Clamp with bounds 0 and volumeMax
			/// before drawing.
			/// </summary>
			public long volumeMax = 0;

			// ワールド座標系のローカル座標。
			public float leftPoint = 0.0f;
			/// <summary>
			/// rightPoint is the x of the ones-digit sprite and leftPoint that of the highest-place
			/// sprite, both read once at registration; UpdateNumberSprite derives the digit spacing
			/// from their difference.
			/// </summary>
			public float rightPoint = 0.0f;

			public float width = 0.0f;
			/// <summary>
			/// width is the local x scale of the last child visited at registration, and totalWidth
			/// multiplies it by the digit count.
			/// </summary>
			public float totalWidth = 0.0f;

			/// <summary>
			/// When true every digit sprite stays visible, leading zeros included, and Left and
			/// Center placement treat the number as filling every sprite.
			/// </summary>
			public bool numberDigitFixed = false;

			public AlignmentType alignmentType = AlignmentType.None;
		}

		/// <summary>
		/// One text part; it holds either a SysFontText or a UILabel, and a UILabel is added to the
		/// part when it has neither.
		/// </summary>
		public class TextInfo
		{
			public UILabel uiLabel = null;
			public GameObject textObject = null;
			/// <summary>
			/// Becomes true on the first SetText or any SetTextColor; from then on defaultColor,
			/// not the label's own tint, is the color embedded into the text.
			/// </summary>
			public bool savedColor = false;
			public SysFontText sysFontText = null;
			public Color defaultColor = new Color(0.0f,0.0f,0.0f);
		}


		/// <summary>
		/// A part that has an Animator, together with its AnimationListener, which AddAnimationInfo
		/// adds when the part lacks one.
		/// </summary>
		public class AnimationInfo
		{
			public GameObject animationObject = null;
			public Animator animator = null;
			public AnimationListener animationListener = null;

		}


		/// <summary>
		/// A PlayAnimation request recorded while f_dataSetting is true; OnUpdate replays it once
		/// and then drops it.
		/// </summary>
		public class AnimationSaveInfo
		{
			// アニメーション名
			public string animationName = null;
			// 先頭から再生し直すかどうか
			public bool restart = true;
			// パーツ名
			public string partsName = null;
		}


		/// <summary>
		/// A part carrying a UIPanel, linked to the nearest panel above it, so SetDepthInChild can
		/// walk the panels as a tree.
		/// </summary>
		public class PanelInfo
		{
			public GameObject panelObject = null;
			public UIPanel uiPanel = null;

			/// <summary>
			/// The panel's depth when it was registered (left at 0 for the copy's root), used as an
			/// offset that SetDepthInChild adds to a new base depth.
			/// </summary>
			public int differenceDepth = 0;

			/// <summary>
			/// Object of the nearest panel found above this one by SearchParentPanelObject; null
			/// when that search finds none, and for the root entry.
			/// </summary>
			public GameObject parentPanelObject = null;
		}


		public UIButtonMessage.Trigger[] UIButtonMeesageTrigger =
			new UIButtonMessage.Trigger[4]
			{
				UIButtonMessage.Trigger.OnClick,
				UIButtonMessage.Trigger.OnPress,
				UIButtonMessage.Trigger.OnRelease,
				UIButtonMessage.Trigger.OnDoubleClick
			};

		/// <summary>
		/// One list per part kind, filled as parts are added after a prefab is instantiated and
		/// emptied when the copy is torn down or swapped for another file; lookups scan them in
		/// registration order, so among parts sharing a name the first registered wins.
		/// </summary>
		private System.Collections.Generic.List<ButtonInfo> f_buttonInfos = new System.Collections.Generic.List<ButtonInfo>();
		private System.Collections.Generic.List<SliderInfo> f_sliderInfos = new System.Collections.Generic.List<SliderInfo>();
		private System.Collections.Generic.List<ScrollInfo> f_scrollInfos = new System.Collections.Generic.List<ScrollInfo>();
		private System.Collections.Generic.List<NumberInfo> f_numberInfos = new System.Collections.Generic.List<NumberInfo>();
		private System.Collections.Generic.List<TextInfo> f_textInfos = new System.Collections.Generic.List<TextInfo>();
		private System.Collections.Generic.List<AnimationInfo> f_animationInfos = new System.Collections.Generic.List<AnimationInfo>();
		private System.Collections.Generic.List<PanelInfo> f_panelInfos = new System.Collections.Generic.List<PanelInfo>();
		/// <summary>
		/// UISprite on the root of the instantiated copy, if it has one; SetSize resizes it.
		/// </summary>
		private UISprite f_sprite = null;

		/// <summary>
		/// Root-level paused state as last requested through PlayAnimation or PauseAnimation
		/// without a part name.
		/// </summary>
		private bool f_animationPaused = false;
		private float f_animationSpeed = 1.0f;

		/// <summary>
		/// True from the end of a SetData call until the next OnUpdate; while it is set,
		/// PlayAnimation queues its request in f_animationSaveInfos as well as enabling the
		/// animator, instead of driving states directly.
		/// </summary>
		private bool f_dataSetting = false;
		private System.Collections.Generic.List<AnimationSaveInfo> f_animationSaveInfos = new System.Collections.Generic.List<AnimationSaveInfo>();

		/// <summary>
		/// Applied to a bitmap font's texture each time SetText writes a UILabel that uses one;
		/// SetTextFilterMode changes it only for later writes.
		/// </summary>
		private TextFilterMode f_textFilterMode = TextFilterMode.Bilinear;

		/// <summary>
		/// Animator and listener on the root of the copy; the animation methods use them whenever
		/// no part name is given.
		/// </summary>
		private Animator f_animator = null;
		private AnimationListener f_animationListener = null;


		// theh nubmer of parts for sliders.
		private const int SLIDER_COLLIDER_NUM = 2;

		/// <summary>
		/// Last depth requested through SetDepth(int, bool); when f_depthChanged is set, SetData
		/// reapplies it to every newly instantiated copy, with f_depthSetInChild choosing whether
		/// descendant panels are rebased too.
		/// </summary>
		private int f_depth = 0;
		private bool f_depthChanged = false;
		private bool f_depthSetInChild = false;

		public MenuSprite()
		{

		}
		
		public override void OnAwake()
		{
			base.OnAwake ();

			SetName ("MenuSprite");
		}

		public override void OnStart()
		{
			base.OnStart ();
		}

		/// <summary>
		/// Drops every cached part reference and the pending animation queue before base teardown,
		/// so no list here still refers to components of the destroyed copy.
		/// </summary>
		public override void OnDestroy()
		{
			f_buttonInfos.Clear ();
			f_sliderInfos.Clear ();
			f_scrollInfos.Clear ();
			f_numberInfos.Clear ();
			f_textInfos.Clear ();
			f_animationInfos.Clear ();
			f_panelInfos.Clear ();
			f_animationSaveInfos.Clear ();

			f_animator = null;

			// 一応
			f_animationListener = null;

			f_sprite = null;

			base.OnDestroy ();
		}

		public override void OnUpdate()
		{
			base.OnUpdate ();


			// The flag is cleared before replaying because PlayAnimation checks f_dataSetting;
			// with the flag still set, each replayed request would queue itself again instead of
			// playing, and the queue would never drain.
			if (f_dataSetting == true) {
				f_dataSetting = false;
				foreach (AnimationSaveInfo anim_save_info in f_animationSaveInfos) {
					// アニメーションを再開する
					PlayAnimation (anim_save_info.animationName, anim_save_info.restart, anim_save_info.partsName, null);
				}
				f_animationSaveInfos.Clear ();
			}


			if (f_buttonInfos != null) {
				foreach (ButtonInfo info in f_buttonInfos) {
					if (info != null && info.uiButtons != null) {

						// clicked is sampled before UpdateListener runs, so ButtonInfo.clicked
						// reflects the listener's state as it stood at the start of this update.
						UIButtonListener listener = info.uiButtonListener;
						if (listener != null) {
							info.clicked = listener.IsClicked ();
							listener.UpdateListener ();
						}
					}
				}
			}
		}

		/// <summary>
		/// Tweens are not touched here; only buttons, sliders, scroll views and registered part
		/// animators are paused, and each helper resumes from the flags stored in its info objects
		/// rather than from the state it found when pausing.
		/// </summary>
		public override void OnPause( bool paused )
		{
			base.OnPause( paused );

			this.PauseButton( paused );

			this.PauseSlider( paused );

			this.PauseScroll( paused );


			this.PauseAnimationAll( paused );

		}

		/// <summary>
		/// Loads with immediate playback, so tweens restart and animations are left running.
		/// </summary>
		public override void SetData(string fileName)
		{
			this.SetData (fileName, true);
		}

		/// <summary>
		/// Four outcomes: an empty name destroys the copy and empties every list; no copy yet
		/// instantiates the prefab; a copy made from another file is cleared, destroyed and
		/// replaced; the same file keeps the copy and only restarts its parts' tweens when
		/// immediatelyPlayback is set. The same-file test compares the copy's name, which is why a
		/// new copy is renamed to fileName below.
		/// </summary>
		public void SetData(string fileName, bool immediatelyPlayback)
		{
			// Teardown path: it returns before f_dataSetting is raised, and when no copy exists it
			// changes nothing at all.
			if ( string.IsNullOrEmpty( fileName ) )
			{
				if ( nf != null )
				{
					// UnityのUIButtonObjectを削除して初期化する。
					Destroy(nf);
					nf = null;

					f_animator = null;
					f_animationListener = null;

					// SpriteInfo系情報を消去
					this.f_buttonInfos.Clear ();
					this.f_sliderInfos.Clear ();
					this.f_scrollInfos.Clear ();
					this.f_numberInfos.Clear ();
					this.f_textInfos.Clear ();
					this.f_animationInfos.Clear ();
					this.f_panelInfos.Clear ();

					// PartsInfoのリストそのもの
					this.RemovePartsInfoAll ();

					// ColliderInfoのリストそのもの
					this.RemoveColliderInfoAll ();
				}
				return;
			}
			else
			{
			
				// A name the resource cache does not hold yields a null prefab; no copy is then
				// created, only a warning is logged, and nf remains null.
				RsPrefab rs_prefab = this.resource.GetRsPrefab( fileName );
				GameObject gameobject = ( rs_prefab != null ) ? rs_prefab.GetGameObject() : null;


				bool changed = false;
				// First load: the base class's part and collider lists are reset before anything
				// is instantiated, so no entries from an earlier hierarchy remain.
				if ( nf == null )
				{
					f_animator = null;
					f_animationListener = null;

					// PartsInfoのリストそのもの
					this.RemovePartsInfoAll ();

					// ColliderInfoのリストそのもの
					this.RemoveColliderInfoAll ();


					if ( gameobject != null )
					{
						// Instantiated at this object's position, then parented and given the
						// prefab's own local position, rotation and scale, so the copy sits under
						// this object exactly as it is laid out in the prefab.
						nf = Instantiate( gameobject, this.transform.localPosition, this.transform.rotation ) as GameObject;
						nf.transform.parent = this.transform;
						nf.transform.localPosition = gameobject.transform.localPosition;
						nf.transform.localRotation = gameobject.transform.localRotation;
						nf.transform.localScale = gameobject.transform.localScale;

						// Root components are cached for SetSize and the root-level animation
						// calls; each is null when the prefab root lacks that component.
						f_sprite = nf.GetComponent( typeof( UISprite ) ) as UISprite;
						f_animator = nf.GetComponent( typeof( Animator ) ) as Animator;
						f_animationListener = nf.GetComponent( typeof( AnimationListener ) ) as AnimationListener;


						changed = true;
					}
					else if( !string.IsNullOrEmpty( fileName ) )
					{
						this.DebugWarning( "[WARNING] File is not loaded! <" + fileName + ">" );
					}
				}
				else
				{
					// The copy's name holds the file it was built from (set below), so this
					// compares file names and swaps only when they differ.
					if( nf.name != fileName )
					{
						f_animator = null;
						f_animationListener = null;

						// SpriteInfo系情報を消去
						this.f_buttonInfos.Clear ();
						this.f_sliderInfos.Clear ();
						this.f_scrollInfos.Clear ();
						this.f_numberInfos.Clear ();
						this.f_textInfos.Clear ();
						this.f_animationInfos.Clear ();
						this.f_panelInfos.Clear ();

						// PartsInfoのリストそのもの
						this.RemovePartsInfoAll ();

						// ColliderInfoのリストそのもの
						this.RemoveColliderInfoAll ();


						if ( nf != null )
						{
							Destroy(nf);
						}
						
						nf = null;
						if ( gameobject != null )
						{
							nf = Instantiate( gameobject, this.transform.localPosition, this.transform.rotation ) as GameObject;
							nf.transform.parent = this.transform;
							nf.transform.localPosition = gameobject.transform.localPosition;
							nf.transform.localRotation = gameobject.transform.localRotation;
							nf.transform.localScale = gameobject.transform.localScale;
							
							f_sprite = nf.GetComponent( typeof( UISprite ) ) as UISprite;
							f_animator = nf.GetComponent( typeof( Animator ) ) as Animator;
							f_animationListener = nf.GetComponent( typeof( AnimationListener ) ) as AnimationListener;


							changed = true;
						}
						else if( !string.IsNullOrEmpty( fileName ) )
						{
							this.DebugWarning( "[WARNING] File is not loaded! <" + fileName + ">" );
						}
					}
					else
					{
						// Same file again: the existing copy is reused untouched and only its
						// parts' tweens are restarted from their beginning.
						if ( immediatelyPlayback ) {
							foreach( GraphicObject.PartsInfo parts_info in f_partsList ) {
								// ツインアニメーションも実行。
								this.PlayTweenAnimation( parts_info );
							}
						}
					}
				}

				if ( changed ) {
					// Renaming the copy is what lets a later call with the same fileName take the
					// reuse branch instead of destroying and rebuilding it.
					nf.name = fileName;

					// Registers the new hierarchy as parts; each added part goes through
					// OnPartsInfoToListAdded, which fills the typed lists this class works from.
					this.AddPartsInfo( nf, true );

					// Re-applies the render target, color and alpha held by the base class to the
					// fresh components, which otherwise start with the prefab's values.
					this.SetRenderTarget( this.f_renderTarget, true );

					// 設定した色情報と透明度をリセットする。
					SetColor( f_color );
					SetAlpha(f_color.a);

					// Only when SetDepth was called at some point; a copy created before any
					// SetDepth call keeps the prefab's own depths.
					if (f_depthChanged == true) {
						this.SetDepth(this.f_depth, this.f_depthSetInChild);
					}
				}
			}

			// Runs on every path, reuse included, so a copy can be put into a stopped state: the
			// root animator is disabled and tweens are disabled on the root object.
			if (immediatelyPlayback == false) {
				// アニメーションは停止状態
				StopAnimation(null, null);
				
				// ツインアニメションは停止状態
				StopTweenAnimation( (string) null );
			}

			// ファイルが設定された時に値をセットする
			f_dataSetting = true;
		}

		/// <summary>
		/// Each part's kind comes from a substring of its GameObject name, tested in the order
		/// button_, slider_, scroll_, number_, text_, with the first match winning; IndexOf finds
		/// the text anywhere, so text_button_ok becomes a button and my_text_title a text. Animator
		/// and UIPanel registration run for every part, whatever its kind.
		/// </summary>
		protected override void OnPartsInfoToListAdded( GraphicObject.PartsInfo partsInfo )
		{
			if ( partsInfo != null && partsInfo.gameObject != null )
			{
				GameObject gameObject = partsInfo.gameObject;
				if (partsInfo.uiWidget != null) {
					partsInfo.color = partsInfo.uiWidget.color;
				}

				this.AddAnimationInfo( gameObject );

				if ( gameObject.name.IndexOf( "button_" ) >= 0 )
				{
					this.AddButtonObject( gameObject );
				}
				else if ( gameObject.name.IndexOf( "slider_" ) >= 0 )
				{
					this.AddSliderObject( gameObject );
				}
				else if ( gameObject.name.IndexOf( "scroll_" ) >= 0 )
				{
					this.AddScrollObject( gameObject );
				}
				else if ( gameObject.name.IndexOf( "number_" ) >= 0 )
				{
					this.AddNumberObject( gameObject );
					// 一旦０を表示
					this.SetNumberVolume (0, gameObject.name);
				}
				else if ( gameObject.name.IndexOf( "text_" ) >= 0 )
				{
					this.AddTextObject( gameObject );
				}
				this.AddPanelInfo (gameObject);
			}
		}

		/// <summary>
		/// Color changes made through the base class land on the part's UIWidget; parts without a
		/// widget keep their color.
		/// </summary>
		protected override void ReflectColorToObject( Color color, GraphicObject.PartsInfo partsInfo )
		{
			if ( partsInfo != null && partsInfo.uiWidget != null ) {
				partsInfo.uiWidget.color = color;
			}
		}


		/// <summary>
		/// Registers only parts that have an Animator; an AnimationListener is added when missing,
		/// so receive-parameter and IsPlaying queries always have a listener to ask.
		/// </summary>
		private void AddAnimationInfo( GameObject animationObject )
		{
			Animator animator = animationObject.GetComponent( typeof( Animator ) ) as Animator;
			if ( animator != null ) {
				AnimationInfo animation_info = new AnimationInfo();
				animation_info.animationObject = animationObject;
				animation_info.animator = animator;
				animation_info.animationListener = animationObject.GetComponent( typeof( AnimationListener ) ) as AnimationListener;
				if ( animation_info.animationListener == null ) {
					animation_info.animationListener = animationObject.AddComponent( typeof( AnimationListener ) ) as AnimationListener;
				}
				
				this.f_animationInfos.Add( animation_info );
			}
		}

		/// <summary>
		/// First entry whose object has exactly this name, with no parent filter; throws nothing
		/// and returns null when nothing matches.
		/// </summary>
		protected AnimationInfo GetAnimationInfo( string animationObject )
		{
			return this.f_animationInfos.Find( c => c.animationObject.name == animationObject );
		}

		/// <summary>
		/// Same name match, but when parentName is given the entry must also pass
		/// Evlelia.Object.FindParentObject(parentName, object); with duplicate names under
		/// different parents this selects the one under the named parent. Returns null when nothing
		/// matches. The other two-argument Get*Info lookups below follow this same rule.
		/// </summary>
		protected AnimationInfo GetAnimationInfo( string animationObject, string parentName )
		{
			bool anyParent = string.IsNullOrEmpty(parentName);

			foreach (AnimationInfo info in this.f_animationInfos) {
				if (info.animationObject.name == animationObject) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.animationObject))) {
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A null info falls back to the root animator, unlike the string overload, which returns
		/// null for an unknown name.
		/// </summary>
		protected Animator GetAnimator( AnimationInfo animationInfo )
		{
			if (animationInfo != null) {
				return animationInfo.animator;
			}

			return f_animator;
		}

		/// <summary>
		/// Empty name means the root animator; a name that matches no entry gives null rather than
		/// the root, so the calling animation method then does nothing.
		/// </summary>
		protected Animator GetAnimator( string animationObject = null, string parentName = null )
		{
			if ( string.IsNullOrEmpty( animationObject ) == false )
			{
				AnimationInfo animation_info = this.GetAnimationInfo( animationObject, parentName );
				if( animation_info != null )
				{
					return animation_info.animator;
				}
			} else {
				return f_animator;
			}

			return null;
		}

		protected AnimationListener GetAnimationListener( AnimationInfo animationInfo )
		{
			if (animationInfo != null) {
				return animationInfo.animationListener;
			}

			return f_animationListener;
		}


		/// <summary>
		/// Same rule as GetAnimator(string, string): the root listener for an empty name, null for
		/// a name that matches no registered animator part.
		/// </summary>
		protected AnimationListener GetAnimationListener( string animationObject = null, string parentName = null )
		{
			if( string.IsNullOrEmpty( animationObject ) == false )
			{
				AnimationInfo animation_info = this.GetAnimationInfo( animationObject, parentName );
				if( animation_info != null )
				{
					return animation_info.animationListener;
				}
			}
			else
			{
				return f_animationListener;
			}

			return null;
		}


		/// <summary>
		/// Uses the first direct child that carries any UIButton; collider, event trigger and
		/// animator come from that child, while the UIButtonListener lives on the part itself and
		/// is added even when no such child exists, in which case no ButtonInfo is registered.
		/// </summary>
		private void AddButtonObject( GameObject gameObject )
		{
			GameObject uibutton_object = null;
			bool childs_exist = false;

			UIButton[] buttons = null;
			UIButtonListener listener = gameObject.GetComponent( typeof( UIButtonListener ) ) as UIButtonListener;
			if ( !listener )
			{
				listener = gameObject.AddComponent( typeof( UIButtonListener ) ) as UIButtonListener;
			}

			BoxCollider box_col = null;
			UIEventTrigger trigger = null;
			ButtonAnimationController animation_controller = null;
			Animator animator = null;

			// The loop breaks after the first hit, so later children carrying UIButtons are never
			// considered for this part.
			foreach ( Transform child in gameObject.transform )
			{
				// まずUIButtonコンポーネント
				buttons = child.gameObject.GetComponents<UIButton>();
				if ( buttons != null && buttons.Length > 0 )
				{
					uibutton_object = child.gameObject;
					childs_exist = true;

					// BoxColliderコンポーネント。
					box_col = child.gameObject.GetComponent( typeof( BoxCollider ) ) as BoxCollider;
					
					// UIButtonObjectに対して必要な機能をアソシエーションする。
					trigger = uibutton_object.GetComponent( typeof( UIEventTrigger ) ) as UIEventTrigger;
					if ( !trigger )
					{
						trigger = uibutton_object.AddComponent( typeof( UIEventTrigger ) ) as UIEventTrigger;
					}
					

					// ボタンのアニメーション制御スクリプト
					animation_controller = uibutton_object.GetComponent( typeof( ButtonAnimationController ) ) as ButtonAnimationController;
					
					// ボタンのアニメーションコンポーネント
					animator = uibutton_object.GetComponent( typeof( Animator ) ) as Animator;
					if ( animator != null )
					{
						// applyRootMotion off keeps root motion in the button animation from
						// moving the child, and CullUpdateTransforms skips transform updates while
						// the animator is not visible.
						animator.applyRootMotion = false;
						animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
					}
					
					// アニメーション制御スクリプト、アニメーターを、ボタンのハンドリングスクリプトへ
					listener.SetAnimator( animator );
					listener.SetButtonAnimationController( animation_controller );

					break;
				}
			}
			
			if ( childs_exist && uibutton_object != null )
			{
				// UIButtonInfo構造体を設定
				ButtonInfo button_info = new ButtonInfo();
				button_info.uiButtonListener = listener;
				button_info.uiButtons = buttons;
				button_info.boxCollider = box_col;
				
				if ( listener != null )
				{
					// These initial listener and collider states are what PauseButton restores on
					// resume until EnableButton or DisableButton records new ones.
					button_info.uiButtonListenerEnabled = listener.IsEnabled();
				}
				
				if ( box_col != null )
				{
					button_info.actived = box_col.enabled;
				}
				
				if ( buttons != null )
				{
					// Every UIEventTrigger event is forwarded to the listener; the three Ex events
					// use delegates built from method-name strings, so renaming OnPressEx,
					// OnReleaseEx or OnClickEx on the listener breaks them without any compile
					// error.
					EventDelegate.Add(trigger.onClick, listener.OnClick);
					EventDelegate.Add(trigger.onPress, listener.OnPress);
					EventDelegate.Add(trigger.onRelease, listener.OnRelease);
					EventDelegate.Add(trigger.onSelect, listener.OnSelect);
					EventDelegate.Add(trigger.onDeselect, listener.OnDeselect);
					EventDelegate.Add(trigger.onDoubleClick, listener.OnDoubleClick);
					EventDelegate.Add(trigger.onDragStart, listener.OnDragStart);
					EventDelegate.Add(trigger.onDragEnd, listener.OnDragEnd);
					EventDelegate.Add(trigger.onDragOver, listener.OnDragOver);
					EventDelegate.Add(trigger.onDragOut, listener.OnDragOut);
					EventDelegate.Add(trigger.onDrag, listener.OnDrag);
					EventDelegate.Add(trigger.onPressEx, new EventDelegate(listener, "OnPressEx"));
					EventDelegate.Add(trigger.onReleaseEx, new EventDelegate(listener, "OnReleaseEx"));
					EventDelegate.Add(trigger.onClickEx, new EventDelegate(listener, "OnClickEx"));
					
					
					if(buttons.Length > 0)
					{
						int size = buttons.Length;
						button_info.defaultColors = new Color[size];
						button_info.disabledColors = new Color[size];
						button_info.hoverColors = new Color[size];
						button_info.pressedColors = new Color[size];
					}
					
					// Colors are copied per UIButton index so ResetButtonColor can restore each
					// button individually later.
					for(int i = 0; i < buttons.Length; i++)
					{
						if(buttons[i] != null)
						{
							button_info.defaultColors[i] = buttons[i].defaultColor;
							button_info.disabledColors[i] = buttons[i].disabledColor;
							button_info.hoverColors[i] = buttons[i].hover;
							button_info.pressedColors[i] = buttons[i].pressed;
						}
					}
				}
				
				button_info.buttonObject = gameObject;
				button_info.uiButtonObject = uibutton_object;
				
				this.f_buttonInfos.Add( button_info );
			}
		}

		protected ButtonInfo GetButtonInfo( string buttonName )
		{
			return this.f_buttonInfos.Find( c => c.buttonObject.name == buttonName );
		}

		/// <summary>
		/// Same matching rule as GetAnimationInfo(string, string); most named button methods
		/// resolve their target through this.
		/// </summary>
		protected ButtonInfo GetButtonInfo( string buttonName, string parentName )
		{
			bool anyParent = string.IsNullOrEmpty(parentName);
			
			foreach (ButtonInfo info in this.f_buttonInfos) {
				if (info.buttonObject.name == buttonName) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.buttonObject))) {
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the live list itself; adding or removing entries from outside changes what every
		/// button method here sees.
		/// </summary>
		public List<ButtonInfo> GetButtonInfoAll()
		{
			return this.f_buttonInfos;
		}

		/// <summary>
		/// The part must have a direct child with a UISlider, because the collider lookup below
		/// dereferences that child; the child gets a UISliderListener and UIEventTrigger if
		/// missing, and its own child named exactly Thumb supplies the second collider.
		/// </summary>
		private void AddSliderObject( GameObject gameObject )
		{
			GameObject uislider_object = null;
			
			// UIスライダーコンポーネント
			UISlider ui_slider = null;
			
			// 制御スクリプト
			UISliderListener listener = null;
			
			// コライダーに割りつける
			GameObject thumb_object = null;

			foreach ( Transform child in gameObject.transform ){

				// スライダーコンポーネント
				ui_slider = child.gameObject.GetComponent( typeof( UISlider ) ) as UISlider;

				if ( ui_slider ){
					uislider_object = child.gameObject;
					listener = uislider_object.GetComponent( typeof( UISliderListener ) ) as UISliderListener;
					if ( !listener )
					{
						listener = uislider_object.AddComponent( typeof( UISliderListener ) ) as UISliderListener;
					}

					// GUIイベントを取得する
					UIEventTrigger trigger = uislider_object.GetComponent( typeof( UIEventTrigger ) ) as UIEventTrigger;
					if ( !trigger )
					{
						trigger = uislider_object.AddComponent( typeof( UIEventTrigger ) ) as UIEventTrigger;
					}
					

					// スライダーは、１階層しかつかってない
					foreach ( Transform child3 in child ){
						// tumb_object
						if( child3.gameObject.name == "Thumb") {
							thumb_object = child3.gameObject;
							break;
						}
					}
					
					
					break;
				}
			}
			
			// スライダー構造体を作る
			SliderInfo slider_info = new SliderInfo();
			slider_info.uiSlider = ui_slider;
			slider_info.uiSliderListener = listener;
			slider_info.sliderObject = gameObject;
			
			slider_info.boxColliders = new BoxCollider[SLIDER_COLLIDER_NUM];
			
			// BOXコライダー１
			slider_info.boxColliders[0] = uislider_object.GetComponent( typeof( BoxCollider ) ) as BoxCollider;
			if ( slider_info.boxColliders[0] != null )
			{
				slider_info.actived = slider_info.boxColliders [0].enabled;
			}
			
			// BOXコライダー２
			if ( thumb_object != null ) {
				slider_info.boxColliders[1] = thumb_object.GetComponent( typeof( BoxCollider ) ) as BoxCollider;
				if ( slider_info.boxColliders[1] != null ) {
					// The thumb collider is set to match the track collider, so both start in the
					// same enabled state that actived records.
					slider_info.boxColliders[1].enabled = slider_info.boxColliders[0].enabled;
				}
			}

			// Registered as a slider first; the UISlider child is then also passed to
			// AddButtonObject, which searches that child's own children for UIButtons, so a slider
			// can also appear in the button list under the child's name.
			this.f_sliderInfos.Add( slider_info );
			
			// スライダーであって、ボタンの機能もある。
			AddButtonObject(uislider_object);
		}

		protected SliderInfo GetSliderInfo( string sliderName )
		{
			return this.f_sliderInfos.Find( c => c.sliderObject.name == sliderName );
		}

		/// <summary>
		/// Same matching rule as GetAnimationInfo(string, string).
		/// </summary>
		protected SliderInfo GetSliderInfo( string sliderName, string parentName)
		{
			bool anyParent = string.IsNullOrEmpty(parentName);
			
			foreach (SliderInfo info in this.f_sliderInfos) {
				if (info.sliderObject.name == sliderName) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.sliderObject))) {
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Live list, as with GetButtonInfoAll.
		/// </summary>
		public List<SliderInfo> GetSliderInfoAll()
		{
			return this.f_sliderInfos;
		}

		/// <summary>
		/// The UIScrollView must sit on the part itself; its enabled state seeds actived and its
		/// panel becomes uiPanel. Grid, table and centering component are each taken from the first
		/// direct child that has one, independently of each other.
		/// </summary>
		private void AddScrollObject( GameObject gameObject )
		{
			ScrollInfo scroll_info = new ScrollInfo();
			scroll_info.scrollObject = gameObject;
			scroll_info.uiScrollView = gameObject.GetComponent( "UIScrollView" ) as UIScrollView;
			if( scroll_info.uiScrollView != null )
			{
				scroll_info.actived = scroll_info.uiScrollView.enabled;
				scroll_info.uiPanel = scroll_info.uiScrollView.panel;
			}
			
			foreach ( Transform child in gameObject.transform )
			{
				if ( scroll_info.uiGrid == null )
				{
					scroll_info.uiGrid = child.gameObject.GetComponent( typeof( UIGrid ) ) as UIGrid;
				}
				if ( scroll_info.uiTable == null )
				{
					scroll_info.uiTable = child.gameObject.GetComponent( typeof( UITable ) ) as UITable;
				}
				if ( scroll_info.uiCenterOnChild == null )
				{
					scroll_info.uiCenterOnChild = child.gameObject.GetComponent( typeof( UICenterOnChild ) ) as UICenterOnChild;
				}
			}
			
			this.f_scrollInfos.Add( scroll_info );
		}

		protected ScrollInfo GetScrollInfo( string scrollName )
		{
			return this.f_scrollInfos.Find( c => c.scrollObject.name == scrollName );
		}
		
		/// <summary>
		/// Same matching rule as GetAnimationInfo(string, string).
		/// </summary>
		protected ScrollInfo GetScrollInfo( string scrollName, string parentName )
		{
			bool anyParent = string.IsNullOrEmpty(parentName);
			
			foreach (ScrollInfo info in this.f_scrollInfos) {
				if (info.scrollObject.name == scrollName) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.scrollObject))) {
						return info;
					}
				}
			}
			return null;
		}
		
		public List<ScrollInfo> GetScrollInfoAll()
		{
			return this.f_scrollInfos;
		}

		/// <summary>
		/// Every direct child is a digit sprite whose name must parse as an integer (int.Parse
		/// throws otherwise), and there must be at least one child, because the edge positions read
		/// the first and last entries. Example: children named 0, 1, 2 at x 60, 30 and 0 give
		/// rightPoint 60, leftPoint 0 and volumeMax 999.
		/// </summary>
		private void AddNumberObject( GameObject gameObject )
		{
			float width = 0.0f;
			UISpriteInfo uisprite_info = null;
			
			NumberInfo number_info = new NumberInfo();
			number_info.numberObject = gameObject;
			number_info.volume = 0L;
			number_info.alignmentType = AlignmentType.None;
			
			foreach (Transform child in gameObject.transform){
				
				uisprite_info = new UISpriteInfo();
				
				uisprite_info.gameObject = child.gameObject;

				Vector3 volume = uisprite_info.gameObject.transform.localScale;
				width = volume.x;
				
				uisprite_info.uiSprite = child.gameObject.GetComponent(typeof(UISprite)) as UISprite;
				uisprite_info.index = int.Parse (child.gameObject.name);
				
				number_info.uiSpriteInfos.Add ( uisprite_info );
				
				// デフォルトは、非表示
				uisprite_info.gameObject.SetActive( uisprite_info.index == 0 );
			}
			
			
			// Numberオブジェクトにぶらさがった子要素の数字順に並び変える
			number_info.uiSpriteInfos.Sort ( (a, b) => a.index - b.index );
			
			// 数値の上限は、桁数が進むごとに9が追加する
			number_info.volumeMax = (long)(UnityEngine.Mathf.Pow(10.0f, (float)number_info.uiSpriteInfos.Count)) - 1L;
			
			// After sorting, element 0 is the ones digit, so the highest place's x becomes
			// leftPoint and the ones digit's x becomes rightPoint.
			number_info.leftPoint = number_info.uiSpriteInfos[number_info.uiSpriteInfos.Count - 1].gameObject.transform.localPosition.x;
			number_info.rightPoint = number_info.uiSpriteInfos[0].gameObject.transform.localPosition.x;
			
			number_info.totalWidth = number_info.uiSpriteInfos.Count * width;
			number_info.width = width;
			
			number_info.numberDigitFixed = false;

			this.f_numberInfos.Add( number_info );
		}

		/// <summary>
		/// Same lookup as the two-argument form with no parent filter.
		/// </summary>
		protected NumberInfo GetNumberInfo( string numberName )
		{
			return this.GetNumberInfo( numberName, (string)null );
		}

		protected NumberInfo GetNumberInfo( string numberName, string parentName )
		{
			bool anyParent = string.IsNullOrEmpty(parentName);
			
			foreach (NumberInfo info in this.f_numberInfos) {
				if (info.numberObject.name == numberName) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.numberObject))) {
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A SysFontText takes precedence; a UILabel is looked up or added only when it is absent,
		/// so a TextInfo never holds both components.
		/// </summary>
		private void AddTextObject( GameObject gameObject )
		{
			TextInfo text_info = new TextInfo();
			text_info.textObject = gameObject;
			text_info.sysFontText = gameObject.GetComponent(typeof(SysFontText)) as SysFontText;
			if ( text_info.sysFontText == null )
			{
				text_info.uiLabel = gameObject.GetComponent( typeof( UILabel ) ) as UILabel;
				if ( text_info.uiLabel == null )
				{
					text_info.uiLabel = gameObject.AddComponent( typeof( UILabel ) ) as UILabel;
				}
			}

			this.f_textInfos.Add( text_info );

		}

		protected TextInfo GetTextInfo( string textName )
		{
			return GetTextInfo(textName, (string) null);
		}

		protected TextInfo GetTextInfo( string textName, string parentName )
		{
			bool anyParent = string.IsNullOrEmpty(parentName);
			
			foreach (TextInfo info in this.f_textInfos) {
				if (info.textObject.name == textName) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.textObject))) {
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Registers any part with a UIPanel. For panels other than the copy's root, the current
		/// depth is stored as differenceDepth and the nearest panel above is recorded, which builds
		/// the tree SetDepthInChild walks; the root entry keeps 0 and a null parent.
		/// </summary>
		private void AddPanelInfo( GameObject partsObject )
		{
			// panelが許されるのは、nf自身が持っているか、子に所有者がいるか、子を持っているか
			UIPanel uipanel = partsObject.GetComponent( typeof( UIPanel ) ) as UIPanel;
			if ( uipanel != null ) {
				PanelInfo panel_info = new PanelInfo();
				panel_info.panelObject = partsObject;
				panel_info.uiPanel = uipanel;

				if (nf != partsObject) {
					UIPanel uipanen_parent = this.SearchParentPanelObject(partsObject);
					panel_info.differenceDepth = uipanel.depth;

					if ( uipanen_parent != null ) {
						panel_info.parentPanelObject = uipanen_parent.gameObject;
					}
				}

				
				this.f_panelInfos.Add( panel_info );
			}
		}

		// panelを持っていれば、そこでおしまい
		private UIPanel SearchParentPanelObject( GameObject gameObject )
		{
			// Climbs one parent at a time and returns the first parent carrying a UIPanel; it
			// stops once the object whose parent was checked is nf, so the highest parent ever
			// examined is nf's own parent.
			if (gameObject != null && gameObject.transform.parent != null) {
				UIPanel uipanen = gameObject.transform.parent.GetComponent (typeof(UIPanel)) as UIPanel;
				if (uipanen != null) {
					return uipanen;
				}

				if (gameObject != nf) {
					return SearchParentPanelObject (gameObject.transform.parent.gameObject);
				}
			}

			return null;
		}

		protected PanelInfo GetPanelInfo( string panelName )
		{
			return GetPanelInfo(panelName, (string) null);
		}
		
		/// <summary>
		/// Same matching rule as GetAnimationInfo(string, string).
		/// </summary>
		protected PanelInfo GetPanelInfo( string panelName, string parentName )
		{
			bool anyParent = string.IsNullOrEmpty(parentName);
			
			foreach (PanelInfo info in this.f_panelInfos) {
				if (info.panelObject.name == panelName) {
					if (anyParent == true || (anyParent == false && Evlelia.Object.FindParentObject(parentName, info.panelObject))) {
						return info;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Matches by object identity rather than by name; SetDepth uses it to find the panel of
		/// the root or of a given part.
		/// </summary>
		protected PanelInfo GetPanelInfo( GameObject panelObject )
		{
			if ( panelObject != null )
			{
				foreach( PanelInfo info in this.f_panelInfos )
				{
					if ( info.panelObject == panelObject )
					{
						return info;
					}
				}
			}
			
			return null;
		}

		/// <summary>
		/// Applies to every registered part; parts without a UISprite are skipped by the per-part
		/// overload.
		/// </summary>
		public void SetSprite( string spriteName )
		{
			if ( f_partsList != null )
			{
				foreach( GraphicObject.PartsInfo parts_info in this.f_partsList )
				{
					SetSprite( spriteName, parts_info );
				}
			}
		}

		/// <summary>
		/// Only parts whose parent is a UIButton tweening this very part get their button state
		/// sprites rewritten, and only the states that showed the old frame. Example: normalSprite
		/// btn_a, pressedSprite btn_a_on, part showing btn_a; SetSprite(btn_b) changes normalSprite
		/// to btn_b and leaves pressedSprite as it was.
		/// </summary>
		protected void SetSprite( string spriteName, GraphicObject.PartsInfo partsInfo )
		{
			UISprite ui_sprite = null;
			UIButton button = null;
			GameObject plate = null;

			string frame = string.Empty;
			
			if( partsInfo != null && partsInfo.gameObject != null )
			{
				plate = partsInfo.gameObject;
				ui_sprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( ui_sprite != null )
				{
					// とりあえず、保険をかけて保存しておく
					frame = ui_sprite.spriteName;
					
					// アクションが登録されているパーツだけ、設定したスプライトで初期化する
					ui_sprite.spriteName = spriteName;
					
					// ボタンかどうかを判定
					if ( this.nf != null && this.nf.transform.parent != null ) {
						if ( partsInfo.gameObject.transform.parent != null ) {
							button = partsInfo.gameObject.transform.parent.GetComponent( typeof( UIButton ) ) as UIButton;
						}
						
						if ( button != null && button.tweenTarget == plate ) {
							// スプライトが同一であれば変更をかける
							if ( !string.IsNullOrEmpty( button.normalSprite ) && button.normalSprite.Equals( frame ) ) {
								button.normalSprite = spriteName;
							}
							if ( !string.IsNullOrEmpty( button.pressedSprite ) && button.pressedSprite.Equals( frame ) ) {
								button.pressedSprite = spriteName;
							}
							if ( !string.IsNullOrEmpty( button.hoverSprite ) && button.hoverSprite.Equals( frame ) ) {
								button.hoverSprite = spriteName;
							}
							if ( !string.IsNullOrEmpty( button.disabledSprite ) && button.disabledSprite.Equals( frame ) ) {
								button.disabledSprite = spriteName;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Empty partsName applies to every part; otherwise the part is looked up by name and
		/// optional parent, and a missing part leaves everything unchanged.
		/// </summary>
		public void SetSprite( string spriteName, string partsName, string parentName = null )
		{
			if ( string.IsNullOrEmpty( partsName ) == false )
			{
				SetSprite(spriteName, GetPartsInfo(partsName, parentName));
			}
			else
			{
				SetSprite( spriteName );
			}
		}

		/**
		 * ボタン時のゴーストを出さない時はボタンとして別のp_frameを設定できない仕組みだがボタンを入れたい時はこのメソッド
		 */
		public void ChangeSprite( string spriteName, GraphicObject.PartsInfo partsInfo, bool buttonChanged = true )
		{
			SetSprite ( spriteName, partsInfo );
		}
		/**
		 * ボタン時のゴーストを出さない時はボタンとして別のp_frameを設定できない仕組みだがボタンを入れたい時はこのメソッド
		 */
		public void ChangeSprite( string spriteName, string partsName = null, string parentName = null, bool buttonChanged = true )
		{
			SetSprite ( spriteName, partsName, parentName );
		}
		
		/// <summary>
		/// Sets mainTexture on each part with a UITexture; other parts are skipped silently.
		/// </summary>
		public void SetTexture( UnityEngine.Texture texture )
		{
			if ( f_partsList != null )
			{
				foreach( GraphicObject.PartsInfo parts_info in f_partsList )
				{
					SetTexture( texture, parts_info );
				}
			}
		}
		
		/// <summary>
		/// Resolves the name through the resource cache; an empty name clears every texture with
		/// null, and an unloaded name only logs a warning and changes nothing. Nothing at all
		/// happens while the parts list is null.
		/// </summary>
		public void SetTexture(string textureName)
		{
			if ( f_partsList != null )
			{
				if( string.IsNullOrEmpty( textureName ) == false )
				{
					RsTexture rsTexture = this.resource.GetRsTexture( textureName );
					if( rsTexture != null )
					{
						this.SetTexture( rsTexture.GetTexture() );
					}
					else
					{
						this.DebugWarning( "[WARNING] File is not loaded! <" + textureName + ">" );
					}
				}
				else
				{
					this.SetTexture( (UnityEngine.Texture)null );
				}
			}
		}
		
		protected void SetTexture( UnityEngine.Texture texture, GraphicObject.PartsInfo partsInfo )
		{
			UITexture ui_texture = null;
			
			if( partsInfo != null )
			{
				ui_texture = partsInfo.gameObject.GetComponent( typeof( UITexture ) ) as UITexture;
				if( ui_texture != null ) {
					ui_texture.mainTexture = texture;
				}
			}
		}
		
		/// <summary>
		/// Empty partsName falls back to every part.
		/// </summary>
		public void SetTexture( UnityEngine.Texture texture, string partsName, string parentName = null )
		{
			if( string.IsNullOrEmpty( partsName ) == false )
			{
				SetTexture( texture, GetPartsInfo( partsName, parentName ) );
			}
			else
			{
				this.SetTexture( texture );
			}
		}

		/// <summary>
		/// Same name resolution as SetTexture(string), aimed at one part or, for an empty
		/// partsName, at every part.
		/// </summary>
		public void SetTexture( string textureName, string partsName, string parentName = null )
		{
			if( string.IsNullOrEmpty( textureName ) == false )
			{
				RsTexture rsTexture = this.resource.GetRsTexture( textureName );
				if( rsTexture != null )
				{
					this.SetTexture( rsTexture.GetTexture(), partsName, parentName );
				}
				else
				{
					this.DebugWarning( "[WARNING] File is not loaded! <" + textureName + ">" );
				}
			}
			else
			{
				this.SetTexture( (UnityEngine.Texture)null, partsName, parentName );
			}
		}

		/// <summary>
		/// Writes into the property named by Sprite.TEXTURE_PROPERTY_DEFAULT_MASK on each part's
		/// UITexture material.
		/// </summary>
		public void SetTextureMask( UnityEngine.Texture texture )
		{
			if ( f_partsList != null )
			{
				foreach( GraphicObject.PartsInfo parts_info in f_partsList )
				{
					SetTextureMask( texture, parts_info, Sprite.TEXTURE_PROPERTY_DEFAULT_MASK );
				}
			}
		}

		public void SetTextureMask(string textureName)
		{
			if ( f_partsList != null )
			{
				if( string.IsNullOrEmpty( textureName ) == false )
				{
					RsTexture rsTexture = this.resource.GetRsTexture( textureName );
					if( rsTexture != null )
					{
						this.SetTextureMask( rsTexture.GetTexture() );
					}
					else
					{
						this.DebugWarning( "[WARNING] File is not loaded! <" + textureName + ">" );
					}
				}
				else
				{
					this.SetTextureMask( (UnityEngine.Texture)null );
				}
			}
		}

		/// <summary>
		/// HasProperty guards the write, so a shader without that slot leaves its material
		/// unchanged; parts without a UITexture are skipped.
		/// </summary>
		protected void SetTextureMask( UnityEngine.Texture texture, GraphicObject.PartsInfo partsInfo, string propertyName = "_MaskTex")
		{
			UITexture ui_texture = null;
			
			if( partsInfo != null )
			{
				ui_texture = partsInfo.gameObject.GetComponent( typeof( UITexture ) ) as UITexture;
				
				if( ui_texture != null )
				{
					Material material = ui_texture.material;
					if (material.HasProperty(propertyName)) {
						material.SetTexture(propertyName, texture);
					}
				}
			}
		}
		
		/// <summary>
		/// Unlike SetTextureMask(Texture), an empty partsName loops over every part with the given
		/// propertyName rather than the default one.
		/// </summary>
		public void SetTextureMask(UnityEngine.Texture texture, string partsName, string parentName = null, string propertyName = "_MaskTex")
		{
			if ( string.IsNullOrEmpty( partsName ) == false )
			{
				SetTextureMask( texture, GetPartsInfo( partsName, parentName ), propertyName );
			}
			else if ( f_partsList != null )
			{
				foreach( GraphicObject.PartsInfo parts_info in f_partsList )
				{
					SetTextureMask( texture, parts_info, propertyName );
				}
			}
		}
		
		/// <summary>
		/// Texture resolution as in SetTexture(string); an empty textureName clears the mask with
		/// null instead of logging.
		/// </summary>
		public void SetTextureMask(string textureName, string partsName, string parentName = null, string propertyName = "_MaskTex")
		{
			if( string.IsNullOrEmpty( textureName ) == false )
			{
				RsTexture rsTexture = this.resource.GetRsTexture( textureName );
				if( rsTexture != null )
				{
					this.SetTextureMask( rsTexture.GetTexture(), partsName, parentName, propertyName );
				}
				else
				{
					this.DebugWarning( "[WARNING] File is not loaded! <" + textureName + ">" );
				}
			}
			else
			{
				this.SetTextureMask( (UnityEngine.Texture)null, partsName, parentName, propertyName );
			}
		}
		
		/// <summary>
		/// Assigns the atlas to each part's UISprite; parts without one are skipped.
		/// </summary>
		public void SetAtlas( UIAtlas uiAtlas )
		{
			if ( f_partsList != null )
			{
				foreach( GraphicObject.PartsInfo parts_info in f_partsList )
				{
					SetAtlas( uiAtlas, parts_info );
				}
			}
		}
		/// <summary>
		/// An empty name sets a null atlas on every sprite part; an unloaded name warns and changes
		/// nothing.
		/// </summary>
		public void SetAtlas(string atlasName)
		{
			if ( f_partsList != null )
			{
				if( string.IsNullOrEmpty( atlasName ) == false )
				{
					RsAtlas rsAtlas = this.resource.GetRsAtlas( atlasName );
					if( rsAtlas != null )
					{
						this.SetAtlas( rsAtlas.GetAtlas() );
					}
					else
					{
						this.DebugWarning( "[WARNING] File is not loaded! <" + atlasName + ">" );
					}
				}
				else
				{
					this.SetAtlas( (UIAtlas)null );
				}
			}
		}
		
		protected void SetAtlas( UIAtlas uiAtlas, GraphicObject.PartsInfo partsInfo )
		{
			UISprite ui_sprite = null;
			
			if( partsInfo != null )
			{
				ui_sprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( ui_sprite != null ) {
					ui_sprite.atlas = uiAtlas;
				}
			}
		}
		
		public void SetAtlas( UIAtlas uiAtlas, string partsName, string parentName = null )
		{
			if( string.IsNullOrEmpty( partsName ) == false )
			{
				this.SetAtlas( uiAtlas, this.GetPartsInfo( partsName, parentName ) );
			}
			else
			{
				this.SetAtlas( uiAtlas );
			}
		}

		/// <summary>
		/// With an empty atlasName the target parts receive a null atlas; the early return keeps a
		/// failed lookup from also nulling them.
		/// </summary>
		public void SetAtlas( string atlasName, string partsName, string parentName = null )
		{
			if( string.IsNullOrEmpty( atlasName ) == false )
			{
				RsAtlas rsAtlas = this.resource.GetRsAtlas( atlasName );
				if( rsAtlas != null )
				{
					this.SetAtlas( rsAtlas.GetAtlas(), partsName, parentName );
				}
				else
				{
					this.DebugWarning( "[WARNING] File is not loaded! <" + atlasName + ">" );
				}
				
				return;
			}
			
			this.SetAtlas( (UIAtlas)null, partsName, parentName );
		}

		/// <summary>
		/// All-of check: false as soon as one registered button is not fully enabled, and true for
		/// an empty list.
		/// </summary>
		public bool IsButtonEnabled()
		{
			foreach( ButtonInfo info in this.f_buttonInfos )
			{
				if( this.IsButtonEnabled( info ) == false )
				{
					return false;
				}
			}

			return true;
		}

		public bool IsButtonEnabled ( string buttonName, string parentName = null )
		{
			if ( string.IsNullOrEmpty( buttonName ) )
			{
				return this.IsButtonEnabled();
			}

			return this.IsButtonEnabled( this.GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// A button counts as enabled only if every UIButton on it is enabled; a null info, or one
		/// without UIButtons, counts as disabled, which in turn makes every IsButton query and
		/// GetButtonStatus treat it as idle.
		/// </summary>
		public bool IsButtonEnabled( ButtonInfo buttonInfo )
		{
			if( buttonInfo != null && buttonInfo.uiButtons != null )
			{
				for(int i = 0; i < buttonInfo.uiButtons.Length; i++)
				{
					if( buttonInfo.uiButtons[i].enabled != true )
					{
						return false;
					}
				}
				
				return true;
			}

			return false;
		}

		public void EnableButton()
		{
			if ( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					EnableButton(button_info);
				}
			}
		}

		public void EnableButton( string buttonName, string parentName = null )
		{
			EnableButton( GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// Invalided buttons are skipped entirely, so SetButtonStatus must clear invalided before
		/// it can re-enable one. Otherwise every UIButton is enabled and put into its normal look,
		/// stale listener input is reset, collider and offset are turned on, and actived and
		/// uiButtonListenerEnabled are recorded for PauseButton.
		/// </summary>
		public void EnableButton( ButtonInfo buttonInfo )
		{
			if( buttonInfo != null && buttonInfo.uiButtons != null )
			{
				if( buttonInfo.invalided ) {
					return;
				}

				for(int i = 0; i < buttonInfo.uiButtons.Length; i ++)
				{
					buttonInfo.uiButtons[i].enabled = true;
					if( buttonInfo.invalided == false )
					{
						buttonInfo.uiButtons[i].SetState( UIButtonColor.State.Normal, true );
					}
				}
				
				// Reset goes by name, so among buttons sharing a name it is the first registered
				// one whose listener is reset.
				this.ResetButtonListener( buttonInfo.buttonObject.name );
				
				if( buttonInfo.boxCollider != null )
				{
					buttonInfo.boxCollider.enabled = true;
				}
				
				UIButtonOffset button_offset = buttonInfo.uiButtonObject.GetComponent( typeof( UIButtonOffset ) ) as UIButtonOffset;
				if( button_offset != null )
				{
					button_offset.enabled = true;
				}
				
				buttonInfo.actived = true;
				if( buttonInfo.uiButtonListener != null )
				{
					buttonInfo.uiButtonListener.Enable();
					buttonInfo.uiButtonListenerEnabled = true;
				}
			}
		}

		public void DisableButton()
		{
			if ( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					DisableButton(button_info);
				}
			}
		}

		public void DisableButton( string buttonName, string parentName = null )
		{
			DisableButton( GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// The listener's recorded input is cleared first, then the UIButtons, collider and offset
		/// go off; lowering actived and uiButtonListenerEnabled makes a later resume from pause
		/// keep the button off.
		/// </summary>
		public void DisableButton( ButtonInfo buttonInfo )
		{
			if( buttonInfo != null && buttonInfo.uiButtons != null )
			{
				this.ResetButtonListener( buttonInfo.buttonObject.name );
				
				for(int i = 0; i < buttonInfo.uiButtons.Length; i ++)
				{
					buttonInfo.uiButtons[i].enabled = false;
				}
				
				if( buttonInfo.boxCollider != null )
				{
					buttonInfo.boxCollider.enabled = false;
				}
				
				UIButtonOffset button_offset = buttonInfo.uiButtonObject.GetComponent( typeof( UIButtonOffset ) ) as UIButtonOffset;
				if( button_offset != null )
				{
					button_offset.enabled = false;
				}
				
				buttonInfo.actived = false;
				if( buttonInfo.uiButtonListener != null )
				{
					buttonInfo.uiButtonListener.Disable();
					buttonInfo.uiButtonListenerEnabled = false;
				}
			}
		}

		// 削除予定、置き換え中
		public void EnableButtonAll()
		{
			// Logs a warning naming EnableButton on every call, then forwards to it.
			this.DebugWarning( "<color=green>[WARNING]Please change it | EnableButtonAll() ->> EnableButton()</color>" );
			this.EnableButton();
		}

		// 削除予定、置き換え中
		public void DisableButtonAll()
		{
			this.DebugWarning( "<color=green>[WARNING]Please change it | DisableButtonAll() ->> DisableButton()</color>" );
			this.DisableButton();
		}

		private void PauseButton( bool paused )
		{
			if ( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					PauseButton( paused, button_info );
				}
			}
		}

		/// <summary>
		/// Pausing turns collider and listener off without touching actived or
		/// uiButtonListenerEnabled; resuming restores the collider from actived and re-enables the
		/// listener only when uiButtonListenerEnabled is set. The UIButton components themselves
		/// stay as they are in both directions, and listener input is reset on each transition.
		/// </summary>
		private void PauseButton( bool paused, ButtonInfo buttonInfo )
		{
			if( paused )
			{
				if( buttonInfo != null && buttonInfo.uiButtons != null )
				{
					if( buttonInfo.buttonObject != null )
					{
						this.ResetButtonListener( buttonInfo.buttonObject.name );
					}

					if( buttonInfo.boxCollider != null )
					{
						buttonInfo.boxCollider.enabled = false;
					}
					
					if( buttonInfo.uiButtonListener != null )
					{
						buttonInfo.uiButtonListener.Disable();
					}
				}
			}
			else
			{
				if( buttonInfo != null && buttonInfo.uiButtons != null )
				{
					if( buttonInfo.buttonObject != null )
					{
						this.ResetButtonListener( buttonInfo.buttonObject.name );
					}
					
					if( buttonInfo.boxCollider != null )
					{
						buttonInfo.boxCollider.enabled = buttonInfo.actived;
					}
					
					if( buttonInfo.uiButtonListener != null && buttonInfo.uiButtonListenerEnabled == true )
					{
						buttonInfo.uiButtonListener.Enable();
					}
				}
			}
		}

		private void PauseButton( bool paused, string buttonName, string parentName = null )
		{
			ButtonInfo button_info = this.GetButtonInfo( buttonName, parentName );
			if( button_info != null )
			{
				PauseButton(paused, button_info);
			}
		}

		public void SetButtonColor( UnityEngine.Color color, ButtonStatus buttonStatus )
		{
			foreach( ButtonInfo button_info in f_buttonInfos )
			{
				SetButtonColor(color, buttonStatus, button_info);
			}
		}

		public void SetButtonColor( UnityEngine.Color color, ButtonStatus buttonStatus, string buttonName, string parentName = null )
		{
			if ( string.IsNullOrEmpty( buttonName ) ) {
				SetButtonColor(color, buttonStatus);
				return;
			}
			
			this.SetButtonColor(color, buttonStatus, this.GetButtonInfo(buttonName, parentName));
		}

		/// <summary>
		/// Normal sets both the default and hover colors, Touched the pressed color, Invalided the
		/// disabled color; every other status only refreshes. A disabled UIButton is enabled for
		/// the UpdateColor call and switched back afterwards, while isEnabled is left true.
		/// </summary>
		protected void SetButtonColor( UnityEngine.Color color, ButtonStatus buttonStatus, ButtonInfo buttonInfo )
		{
			if( buttonInfo != null && buttonInfo.uiButtons != null )
			{
				bool uibutton_enabled = true;
				
				for(int i = 0; i < buttonInfo.uiButtons.Length; i++)
				{
					uibutton_enabled = buttonInfo.uiButtons[i].enabled;
					if ( uibutton_enabled != true )
					{
						buttonInfo.uiButtons[i].enabled = true;
					}
					
					switch(buttonStatus)
					{
					case ButtonStatus.Normal:
						buttonInfo.uiButtons[i].defaultColor = color;
						buttonInfo.uiButtons[i].hover = color;
						break;
						
					case ButtonStatus.Touched:
						buttonInfo.uiButtons[i].pressed = color;
						break;
						
					case ButtonStatus.Invalided:
						buttonInfo.uiButtons[i].disabledColor = color;
						break;
						
					case ButtonStatus.Downed:
					case ButtonStatus.Decided:
					case ButtonStatus.DoubleClicked:
					case ButtonStatus.Repeated:
						break;
					}
				
					buttonInfo.uiButtons[i].isEnabled = true;
					buttonInfo.uiButtons[i].UpdateColor( true );

					if ( uibutton_enabled != true )
					{
						buttonInfo.uiButtons[i].enabled = uibutton_enabled;
					}
				}
			}
		}

		/// <summary>
		/// Walks the buttons and returns the first color that is not white, or white when all are,
		/// so a button colored white on purpose reads the same as finding nothing.
		/// </summary>
		public UnityEngine.Color GetButtonColor( ButtonStatus buttonStatus )
		{
			UnityEngine.Color color = UnityEngine.Color.white;
			
			foreach( ButtonInfo button_info in f_buttonInfos )
			{
				color = this.GetButtonColor( buttonStatus, button_info );
				if( color != UnityEngine.Color.white )
				{
					break;
				}
			}
			
			return color;
		}

		public UnityEngine.Color GetButtonColor( ButtonStatus buttonStatus, string buttonName, string parentName = null )
		{
			if ( string.IsNullOrEmpty( buttonName ) ) {
				return this.GetButtonColor(buttonStatus);
			}
			
			return this.GetButtonColor(buttonStatus, GetButtonInfo(buttonName, parentName));
		}

		/// <summary>
		/// With several UIButtons on one button the last one's color wins, since each iteration
		/// replaces the value. Normal, Decided and DoubleClicked read the default color; Downed,
		/// Touched and Repeated the pressed color; Invalided the disabled color; Canceled returns
		/// white.
		/// </summary>
		protected UnityEngine.Color GetButtonColor( ButtonStatus buttonStatus, ButtonInfo buttonInfo )
		{
			UnityEngine.Color color = UnityEngine.Color.white;
			
			if( buttonInfo != null && buttonInfo.uiButtons != null )
			{
				for(int i = 0; i < buttonInfo.uiButtons.Length; i++)
				{
					switch(buttonStatus)
					{
					case ButtonStatus.Normal:
					case ButtonStatus.Decided:
					case ButtonStatus.DoubleClicked:
						if(color != buttonInfo.uiButtons[i].defaultColor)
						{
							color = buttonInfo.uiButtons[i].defaultColor;
						}
						break;
						
					case ButtonStatus.Downed:
					case ButtonStatus.Touched:
					case ButtonStatus.Repeated:
						if(color != buttonInfo.uiButtons[i].pressed)
						{
							color = buttonInfo.uiButtons[i].pressed;
						}
						break;
						
					case ButtonStatus.Invalided:
						if(color != buttonInfo.uiButtons[i].disabledColor)
						{
							color = buttonInfo.uiButtons[i].disabledColor;
						}
						break;
					}
				}
			}

			return color;
		}

		public void ResetButtonColor()
		{
			foreach( ButtonInfo button_info in f_buttonInfos )
			{
				this.ResetButtonColor( button_info );
			}
		}

		public void ResetButtonColor( string buttonName, string parentName = null )
		{
			if ( string.IsNullOrEmpty( buttonName ) ) {
				this.ResetButtonColor();
				return;
			}

			this.ResetButtonColor( this.GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// Writes back the colors captured at registration, with the same temporary enabling of
		/// disabled UIButtons as SetButtonColor.
		/// </summary>
		protected void ResetButtonColor( ButtonInfo buttonInfo )
		{
			if( buttonInfo != null && buttonInfo.uiButtons != null )
			{
				bool uibutton_enabled = true;
				Color color = Color.white;
				
				for(int i = 0; i < buttonInfo.uiButtons.Length; i++)
				{
					uibutton_enabled = buttonInfo.uiButtons[i].enabled;
					if ( uibutton_enabled != true )
					{
						buttonInfo.uiButtons[i].enabled = true;
					}
					
					buttonInfo.uiButtons[i].defaultColor = buttonInfo.defaultColors[i];
					buttonInfo.uiButtons[i].hover = buttonInfo.hoverColors[i];
					buttonInfo.uiButtons[i].pressed = buttonInfo.pressedColors[i];
					buttonInfo.uiButtons[i].disabledColor = buttonInfo.disabledColors[i];
					
					buttonInfo.uiButtons[i].isEnabled = true;
					buttonInfo.uiButtons[i].UpdateColor( true );

					if ( uibutton_enabled != true )
					{
						buttonInfo.uiButtons[i].enabled = uibutton_enabled;
					}
				}
			}
		}

		/// <summary>
		/// First non-null listener in registration order, or null when no buttons are registered.
		/// </summary>
		protected UIButtonListener GetButtonListener()
		{
			UIButtonListener button_listener = null;
			
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					button_listener = GetButtonListener( button_info );
					if( button_listener != null )
					{
						break;
					}
				}
			}

			return button_listener;
		}

		protected UIButtonListener GetButtonListener( string buttonName, string parentName = null )
		{
			ButtonInfo button_info = this.GetButtonInfo( buttonName, parentName );

			return GetButtonListener( button_info );
		}

		protected UIButtonListener GetButtonListener( ButtonInfo buttonInfo )
		{
			if( buttonInfo != null ) {
				return buttonInfo.uiButtonListener;
			}

			return null;
		}

		/// <summary>
		/// Any-of check across buttons; the Decided, DoubleClicked, Touched, Released, Canceled and
		/// Repeated families below follow the same three-overload pattern.
		/// </summary>
		public bool IsButtonDowned()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonDowned( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonDowned( string buttonName, string parentName = null )
		{
			return this.IsButtonDowned( this.GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// Input is reported only for enabled buttons, so a disabled or invalided button reads
		/// false even while its listener holds a press.
		/// </summary>
		public bool IsButtonDowned( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsDowned();
			}
			return false;
		}

		public bool IsButtonDecided()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonDecided( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonDecided( string buttonName, string parentName = null )
		{
			return this.IsButtonDecided( this.GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// Decided maps to the listener's IsClicked.
		/// </summary>
		public bool IsButtonDecided( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsClicked();
			}
			return false;
		}

		public bool IsButtonDoubleClicked()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonDoubleClicked( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonDoubleClicked( string buttonName, string parentName = null )
		{
			return this.IsButtonDoubleClicked( this.GetButtonInfo( buttonName, parentName ) );
		}

		public bool IsButtonDoubleClicked( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsDoubleClicked();
			}
			
			return false;
		}

		public bool IsButtonTouched()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonTouched( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonTouched( string buttonName, string parentName = null )
		{
			return this.IsButtonTouched( this.GetButtonInfo( buttonName, parentName ) );
		}

		/// <summary>
		/// Touched maps to the listener's IsPressed, whereas Downed maps to IsDowned.
		/// </summary>
		public bool IsButtonTouched( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsPressed();
			}
			return false;
		}

		public bool IsButtonReleased()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonReleased( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonReleased( string buttonName, string parentName = null )
		{
			return this.IsButtonReleased( this.GetButtonInfo( buttonName, parentName ) );
		}

		public bool IsButtonReleased( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsReleased();
			}
			return false;
		}

		public bool IsButtonCanceled()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonCanceled( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonCanceled( string buttonName, string parentName = null )
		{
			return this.IsButtonCanceled( this.GetButtonInfo( buttonName, parentName ) );
		}

		public bool IsButtonCanceled( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsCanceled();
			}
			return false;
		}

		public bool IsButtonRepeated()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					if( this.IsButtonRepeated( button_info ) == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsButtonRepeated( string buttonName, string parentName = null )
		{
			return this.IsButtonRepeated( this.GetButtonInfo( buttonName, parentName ) );
		}

		public bool IsButtonRepeated( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) )
			{
				return button_listener.IsRepeated();
			}
			return false;
		}

		/// <summary>
		/// Clears recorded input on every registered listener.
		/// </summary>
		public void ResetButtonListener()
		{
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					ResetButtonListener(button_info);
				}
			}
		}

		/// <summary>
		/// The named form resolves the first button of that name with no parent filter; an unknown
		/// name does nothing.
		/// </summary>
		public void ResetButtonListener( string buttonName, string parentName = null )
		{
			UIButtonListener button_listener = GetButtonListener( buttonName, parentName );
			if( button_listener != null )
			{
				button_listener.Reset();
			}
		}

		protected void ResetButtonListener( ButtonInfo buttonInfo )
		{
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null )
			{
				button_listener.Reset();
			}
		}

		public void SetButtonStatus( ButtonStatus buttonStatus )
		{
			if ( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					SetButtonStatus(buttonStatus, button_info);
				}
			}
		}

		public void SetButtonStatus( ButtonStatus buttonStatus, string buttonName, string parentName = null )
		{
			SetButtonStatus(buttonStatus, GetButtonInfo(buttonName, parentName));
		}

		/// <summary>
		/// Every status except Invalided clears invalided before enabling, because EnableButton
		/// refuses invalided buttons; Invalided sets the flag and disables. Decided, DoubleClicked
		/// and Canceled set Pressed immediately, then Normal with the immediate flag off; the press
		/// states hold Pressed. The listener receives the status only if the button ended up
		/// enabled, so Invalided never reaches it.
		/// </summary>
		public void SetButtonStatus( ButtonStatus buttonStatus, ButtonInfo buttonInfo )
		{
			if( buttonInfo.uiButtons != null )
			{
				foreach(UIButton button in buttonInfo.uiButtons)
				{
					switch(buttonStatus)
					{
					case ButtonStatus.Normal:
						
						buttonInfo.invalided = false;
						
						if( this.IsButtonEnabled( buttonInfo ) == false ) {
							EnableButton( buttonInfo );
						}
						
						button.SetState( UIButtonColor.State.Normal, true );
						
						break;
						
					case ButtonStatus.Decided:
					case ButtonStatus.DoubleClicked:
					case ButtonStatus.Canceled:
						
						buttonInfo.invalided = false;
						
						if (this.IsButtonEnabled( buttonInfo ) == false) {
							EnableButton(buttonInfo);
						}
						
						button.SetState( UIButtonColor.State.Pressed, true );
						button.SetState( UIButtonColor.State.Normal, false );
						break;
						
					case ButtonStatus.Downed:
					case ButtonStatus.Touched:
					case ButtonStatus.Repeated:
						
						buttonInfo.invalided = false;
						
						if ( this.IsButtonEnabled( buttonInfo ) == false ) {
							EnableButton( buttonInfo );
						}
						
						button.SetState( UIButtonColor.State.Pressed, true );
						
						break;
						
					case ButtonStatus.Invalided:
						
						buttonInfo.invalided = true;
						
						if ( this.IsButtonEnabled( buttonInfo ) == true ) {
							DisableButton( buttonInfo );
						}
						
						button.SetState( UIButtonColor.State.Disabled, true );

						break;
					}
				}
			}

			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if( button_listener != null && this.IsButtonEnabled( buttonInfo ) ) {
				button_listener.SetStatus( buttonStatus );
			}
		}
		
		/// <summary>
		/// The first button whose status is not Normal decides the result; Normal when none is
		/// active.
		/// </summary>
		public ButtonStatus GetButtonStatus()
		{
			ButtonStatus status = ButtonStatus.Normal;
			
			if( f_buttonInfos != null )
			{
				foreach( ButtonInfo button_info in f_buttonInfos )
				{
					status = GetButtonStatus(button_info);
					if( status != ButtonStatus.Normal ) {
						return status;
					}
				}
			}
			
			return status;
		}
		
		/// <summary>
		/// Priority when several flags are set: clicked (Decided), then downed, pressed (Touched),
		/// double-click, and released, which is reported as Canceled. Disabled buttons always read
		/// Normal.
		/// </summary>
		public ButtonStatus GetButtonStatus( ButtonInfo buttonInfo ) {
			UIButtonListener button_listener = this.GetButtonListener( buttonInfo );
			if ( button_listener != null && this.IsButtonEnabled( buttonInfo ) ) {
				if (button_listener.IsClicked()) {
					return ButtonStatus.Decided;
				} else if (button_listener.IsDowned()) {
					return ButtonStatus.Downed;
				} else if (button_listener.IsPressed()) {
					return ButtonStatus.Touched;
				} else if (button_listener.IsDoubleClicked()) {
					return ButtonStatus.DoubleClicked;
				} else if (button_listener.IsReleased()) {
					return ButtonStatus.Canceled;
				}
			}
			
			return ButtonStatus.Normal;
		}
		
		public ButtonStatus GetButtonStatus( string buttonName, string parentName = null )
		{
			return GetButtonStatus(GetButtonInfo(buttonName, parentName));
		}

		/// <summary>
		/// Without a button name the sound goes to every button; with one, the first button of that
		/// name receives it, with no parent filter.
		/// </summary>
		public void SetButtonSound( string soundName, ButtonStatus buttonStatus = ButtonStatus.Decided, string buttonName = null )
		{
			if( string.IsNullOrEmpty( buttonName ) ) {
				foreach( ButtonInfo button_info in f_buttonInfos ) {
					if ( button_info != null && button_info != null && button_info.uiButtons != null ) {
						this.SetButtonSoundToListener( button_info.uiButtonListener, soundName, buttonStatus );
					}
				}
			} else {
				UIButtonListener button_listener = GetButtonListener( buttonName );
				SetButtonSoundToListener( button_listener, soundName, buttonStatus );
			}
		}
		
		/// <summary>
		/// Downed and Touched both set the pressed sound; Normal and Invalided have no sound slot
		/// and are ignored.
		/// </summary>
		private void SetButtonSoundToListener( UIButtonListener listener, string soundName, ButtonStatus buttonStatus = ButtonStatus.Decided ) {
			if ( listener != null ) {
				switch( buttonStatus )
				{
				case ButtonStatus.Decided:
					listener.SetClickedSound( soundName );
					break;
					
				case ButtonStatus.DoubleClicked:
					listener.SetDoubleClickedSound( soundName );
					break;
					
				case ButtonStatus.Downed:
					listener.SetPressedSound( soundName );
					break;
					
				case ButtonStatus.Touched:
					listener.SetPressedSound( soundName );
					break;
					
				case ButtonStatus.Canceled:
					listener.SetReleasedSound( soundName );
					break;
					
				case ButtonStatus.Repeated:
					listener.SetRepeatedSound( soundName );
					break;
				}
			}
		}


		public void SetButtonCallback( UIButtonListener.ProcessCallback onDecided ) {
			if ( f_buttonInfos != null ) {
				foreach( ButtonInfo button_info in f_buttonInfos ) {
					SetButtonCallback(onDecided, button_info);
				}
			}
		}
		public void SetButtonCallback( UIButtonListener.ProcessCallback onDecided, string buttonName, string parentName = null ) {
			SetButtonCallback(onDecided, GetButtonInfo(buttonName, parentName));
		}
		/// <summary>
		/// Replaces the decided callback on the button's listener; a null info does nothing.
		/// </summary>
		public void SetButtonCallback( UIButtonListener.ProcessCallback onDecided, ButtonInfo buttonInfo ) {
			if (buttonInfo != null) {
				buttonInfo.uiButtonListener.SetDecidedCallback(onDecided);
			}
		}

		/// <summary>
		/// Reads only the first registered slider; 0 when there is none.
		/// </summary>
		public float GetSliderValue()
		{
			if ( f_sliderInfos != null )
			{
				foreach(SliderInfo slider_info in this.f_sliderInfos)
				{
					return this.GetSliderValue(slider_info);
				}
			}
			
			return 0.0f;
		}

		public float GetSliderValue( string sliderName, string parentName = null )
		{
			return this.GetSliderValue( this.GetSliderInfo( sliderName, parentName ) );
		}

		public float GetSliderValue( SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISlider ui_slider = sliderInfo.uiSlider;
				if( ui_slider != null )
				{
					return ui_slider.value;
				}
			}
			
			return 0.0f;
		}

		/// <summary>
		/// Writes the same value to every registered slider.
		/// </summary>
		public void SetSliderValue( float value )
		{
			if ( f_sliderInfos != null )
			{
				foreach(SliderInfo slider_info in this.f_sliderInfos)
				{
					this.SetSliderValue(value, slider_info);
				}
			}
		}

		public void SetSliderValue( float value, SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISlider ui_slider = sliderInfo.uiSlider;
				if( ui_slider != null )
				{
					ui_slider.value = value;
				}
			}
		}

		public void SetSliderValue( float value, string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				this.SetSliderValue( value, slider_info );
			}
		}

		/// <summary>
		/// Reads only the first registered slider; 0 when there is none or it lacks a UISlider.
		/// </summary>
		public int GetSliderSteps()
		{
			if ( f_sliderInfos != null )
			{
				foreach(SliderInfo slider_info in this.f_sliderInfos)
				{
					return this.GetSliderSteps(slider_info);
				}
			}
			return 0;
		}

		public int GetSliderSteps( SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISlider ui_slider = sliderInfo.uiSlider;
				if( ui_slider != null )
				{
					return ui_slider.numberOfSteps;
				}
			}
			
			return 0;
		}

		public int GetSliderSteps( string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				return this.GetSliderSteps ( slider_info );
			}

			return 0;
		}

		public void SetSliderSteps( int steps )
		{
			if ( f_sliderInfos != null )
			{
				foreach(SliderInfo slider_info in this.f_sliderInfos)
				{
					this.SetSliderSteps(steps, slider_info);
				}
			}
		}

		public void SetSliderSteps( int steps, SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISlider ui_slider = sliderInfo.uiSlider;
				if( ui_slider != null )
				{
					ui_slider.numberOfSteps = steps;
				}
			}
		}

		public void SetSliderSteps( int steps, string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				this.SetSliderSteps( steps, slider_info );
			}
		}


		public void SetSliderDirection( SliderDirection direction )
		{
			if ( f_sliderInfos != null )
			{
				foreach(SliderInfo slider_info in this.f_sliderInfos)
				{
					this.SetSliderDirection(direction, slider_info);
				}
			}
		}

		public void SetSliderDirection( SliderDirection direction, SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISlider ui_slider = sliderInfo.uiSlider;
				if( ui_slider != null )
				{
					// Integer cast; see SliderDirection for why its values must match
					// FillDirection.
					ui_slider.fillDirection = ( UIProgressBar.FillDirection )direction;
				}
			}
		}
		
		public void SetSliderDirection( SliderDirection direction, string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				this.SetSliderDirection( direction, slider_info );
			}
		}

		/// <summary>
		/// The first slider with a UISlider decides; None when no slider has one.
		/// </summary>
		public SliderDirection GetSliderDirection()
		{
			SliderDirection direction = SliderDirection.None;
			
			if ( f_sliderInfos != null )
			{
				foreach(SliderInfo slider_info in this.f_sliderInfos)
				{
					direction = this.GetSliderDirection(slider_info);
					if ( direction != SliderDirection.None ) {
						break;
					}
				}
			}

			return direction;
		}

		public SliderDirection GetSliderDirection( SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISlider ui_slider = sliderInfo.uiSlider;
				if( ui_slider != null )
				{
					return (SliderDirection)ui_slider.fillDirection;
				}
			}
			
			return SliderDirection.None;
		}
		
		public SliderDirection GetSliderDirection(string sliderName, string parentName = null)
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				return this.GetSliderDirection( slider_info );
			}

			return SliderDirection.None;
		}

		/// <summary>
		/// Any-of across sliders, each asked through its UISliderListener.
		/// </summary>
		public bool IsSliderVolumeChanged()
		{
			if( f_sliderInfos != null )
			{
				foreach( SliderInfo slider_info in f_sliderInfos )
				{
					if( IsSliderVolumeChanged( slider_info ) ) {
						return true;
					}
				}
			}

			return false;
		}

		public bool IsSliderVolumeChanged( string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				return this.IsSliderVolumeChanged( slider_info );
			}

			return false;
		}

		public bool IsSliderVolumeChanged( SliderInfo sliderInfo )
		{
			if( sliderInfo != null )
			{
				UISliderListener listener = sliderInfo.uiSliderListener;
				if( listener != null )
				{
					return listener.IsVolumeChanged();
				}
			}

			return false;
		}

		public void EnableSlider()
		{
			if ( f_sliderInfos != null )
			{
				foreach( SliderInfo slider_info in f_sliderInfos )
				{
					EnableSlider(slider_info);
				}
			}
		}

		/// <summary>
		/// Enables both colliders and the UISlider, and records actived, so a resume from pause
		/// keeps the slider on.
		/// </summary>
		public void EnableSlider( SliderInfo sliderInfo )
		{
			if( sliderInfo != null && sliderInfo.boxColliders != null )
			{
				for(int i = 0; i < SLIDER_COLLIDER_NUM; i++)
				{
					if( sliderInfo.boxColliders[i] != null )
					{
						sliderInfo.boxColliders[i].enabled = true;
					}
				}
				
				sliderInfo.actived = true;
				sliderInfo.uiSlider.enabled = true;
			}
		}

		public void EnableSlider( string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				EnableSlider(slider_info);
			}
		}

		public void DisableSlider()
		{
			if ( f_sliderInfos != null )
			{
				foreach( SliderInfo slider_info in f_sliderInfos )
				{
					this.DisableSlider(slider_info);
				}
			}
		}

		/// <summary>
		/// Mirror of EnableSlider; actived false makes PauseSlider keep the colliders off on
		/// resume.
		/// </summary>
		public void DisableSlider( SliderInfo sliderInfo )
		{
			if( sliderInfo != null && sliderInfo.boxColliders != null )
			{
				for(int i = 0; i < SLIDER_COLLIDER_NUM; i++)
				{
					if( sliderInfo.boxColliders[i] != null )
					{
						sliderInfo.boxColliders[i].enabled = false;
					}
				}
				
				sliderInfo.actived = false;
				sliderInfo.uiSlider.enabled = false;
			}
		}

		public void DisableSlider( string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				this.DisableSlider(slider_info);
			}
		}
		
		/// <summary>
		/// Logs a warning naming EnableSlider on every call, then forwards to it.
		/// </summary>
		public void EnableSliderAll()
		{
			this.DebugWarning( "<color=green>[WARNING]Please change it | EnableSliderAll() ->> EnableSlider()</color>" );
			this.EnableSlider();
		}
		
		public void DisableSliderAll()
		{
			this.DebugWarning( "<color=green>[WARNING]Please change it | DisableSliderAll() ->> DisableSlider()</color>" );
			this.DisableSlider();
		}

		private void PauseSlider( bool paused )
		{
			if ( f_sliderInfos != null )
			{
				foreach( SliderInfo slider_info in f_sliderInfos )
				{
					PauseSlider( paused, slider_info );
				}
			}
		}

		/// <summary>
		/// Only colliders are paused; the UISlider component stays enabled, and resume restores the
		/// colliders from actived.
		/// </summary>
		private void PauseSlider( bool paused, SliderInfo sliderInfo )
		{
			if( sliderInfo != null && sliderInfo.boxColliders != null )
			{
				for(int i = 0; i < SLIDER_COLLIDER_NUM; i++)
				{
					if( sliderInfo.boxColliders[i] != null )
					{
						if( paused ) {
							sliderInfo.boxColliders[i].enabled = false;
						} else {
							sliderInfo.boxColliders[i].enabled = sliderInfo.actived ;
						}
					}
				}
			}
		}

		private void PauseSlider( bool paused, string sliderName, string parentName = null )
		{
			SliderInfo slider_info = this.GetSliderInfo( sliderName, parentName );
			if( slider_info != null )
			{
				PauseSlider( paused, slider_info );
			}
		}

		public void EnableScroll()
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.EnableScroll(scroll_info);
				}
			}
		}

		/// <summary>
		/// Toggles the scroll view and both scrollbars when present, and records actived for
		/// PauseScroll.
		/// </summary>
		public void EnableScroll( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				scrollInfo.uiScrollView.enabled = true;
				scrollInfo.actived = true;

				if( scrollInfo.uiScrollView.horizontalScrollBar != null ) {
					scrollInfo.uiScrollView.horizontalScrollBar.enabled = true;
				}
				if( scrollInfo.uiScrollView.verticalScrollBar != null ) {
					scrollInfo.uiScrollView.verticalScrollBar.enabled = true;
				}
			}
		}

		public void EnableScroll( string scrollName, string parentName = null )
		{
			this.EnableScroll( this.GetScrollInfo( scrollName, parentName ) );
		}

		public void DisableScroll()
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.DisableScroll(scroll_info);
				}
			}
		}

		public void DisableScroll( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				scrollInfo.uiScrollView.enabled = false;
				scrollInfo.actived = false;

				if( scrollInfo.uiScrollView.horizontalScrollBar != null ) {
					scrollInfo.uiScrollView.horizontalScrollBar.enabled = false;
				}
				if( scrollInfo.uiScrollView.verticalScrollBar != null ) {
					scrollInfo.uiScrollView.verticalScrollBar.enabled = false;
				}
			}
		}

		public void DisableScroll( string scrollName, string parentName = null )
		{
			this.DisableScroll( this.GetScrollInfo( scrollName, parentName ) );
		}

		private void PauseScroll( bool paused )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					PauseScroll( paused, scroll_info );
				}
			}
		}

		/// <summary>
		/// Pausing disables only the scroll view; scrollbars keep their state. Resume re-enables
		/// the view only if actived is set.
		/// </summary>
		private void PauseScroll( bool paused, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				if( paused ) {
					scrollInfo.uiScrollView.enabled = false;
				} else {
					scrollInfo.uiScrollView.enabled = scrollInfo.actived;
				}
			}
		}

		private void PauseScroll( bool paused, string scrollName, string parentName = null )
		{
			this.PauseScroll( paused, this.GetScrollInfo( scrollName, parentName ) );
		}


		public void DisableScrollSpring()
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.DisableScrollSpring(scroll_info);
				}
			}
		}

		/// <summary>
		/// Zeroing currentMomentum and calling DisableSpring together halt both drag momentum and
		/// spring motion on the view.
		/// </summary>
		public void DisableScrollSpring( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				scrollInfo.uiScrollView.currentMomentum = Vector3.zero;
				scrollInfo.uiScrollView.DisableSpring();
			}
		}

		public void DisableScrollSpring( string scrollName, string parentName = null )
		{
			this.DisableScrollSpring( this.GetScrollInfo( scrollName, parentName ) );
		}

		public void SetScrollClipRange( UnityEngine.Vector4 clipRange )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollClipRange(clipRange, scroll_info);
				}
			}
		}
		
		/// <summary>
		/// Writes baseClipRegion on the scroll's panel; the Vector4 holds position x, y and size x,
		/// y, matching the two-vector overload below.
		/// </summary>
		public void SetScrollClipRange( UnityEngine.Vector4 clipRange, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				scrollInfo.uiPanel.baseClipRegion = clipRange;
			}
		}
		
		public void SetScrollClipRange( UnityEngine.Vector4 clipRange, string scrollName, string parentName = null )
		{
			this.SetScrollClipRange( clipRange, this.GetScrollInfo( scrollName, parentName ) );
		}

		public void RestrictWithinBounds( bool instant = false, bool horizontal = true, bool vertical = true )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.RestrictWithinBounds(scroll_info, instant, horizontal, vertical);
				}
			}
		}

		public void RestrictWithinBounds( ScrollInfo scrollInfo, bool instant = false, bool horizontal = true, bool vertical = true )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				scrollInfo.uiScrollView.RestrictWithinBounds( instant, horizontal, vertical );
			}
		}

		/// <summary>
		/// Name-only lookup; this overload has no parent filter.
		/// </summary>
		public void RestrictWithinBounds( string scrollName, bool instant = false, bool horizontal = true, bool vertical = true )
		{
			this.RestrictWithinBounds( this.GetScrollInfo( scrollName ), instant, horizontal, vertical );
		}

		public void SetScrollClipRange( UnityEngine.Vector2 clipPosition, UnityEngine.Vector2 clipSize )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollClipRange(clipPosition, clipSize, scroll_info);
				}
			}
		}
		
		public void SetScrollClipRange( UnityEngine.Vector2 clipPosition, UnityEngine.Vector2 clipSize, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				scrollInfo.uiPanel.baseClipRegion = new UnityEngine.Vector4( clipPosition.x, clipPosition.y, clipSize.x, clipSize.y );
			}
		}
		
		public void SetScrollClipRange( UnityEngine.Vector2 clipPosition, UnityEngine.Vector2 clipSize, string scrollName, string parentName = null )
		{
			this.SetScrollClipRange( clipPosition, clipSize, this.GetScrollInfo( scrollName, parentName ) );
		}

		/// <summary>
		/// Clip region of the first registered scroll, or zero when there is none.
		/// </summary>
		public UnityEngine.Vector4 GetScrollClipRange()
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					return GetScrollClipRange(scroll_info);
				}
			}
			
			return new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, 0.0f);
		}
		
		public UnityEngine.Vector4 GetScrollClipRange( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				return scrollInfo.uiPanel.baseClipRegion;
			}
			
			return new UnityEngine.Vector4(0.0f, 0.0f, 0.0f, 0.0f);
		}
		
		public UnityEngine.Vector4 GetScrollClipRange( string scrollName, string parentName = null )
		{
			return GetScrollClipRange(this.GetScrollInfo( scrollName ));
		}

		public void SetScrollClipSoftness( UnityEngine.Vector2 clipSoftness )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollClipSoftness(clipSoftness, scroll_info);
				}
			}
		}
		
		public void SetScrollClipSoftness( UnityEngine.Vector2 clipSoftness, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				scrollInfo.uiPanel.clipSoftness = clipSoftness;
			}
		}
		
		public void SetScrollClipSoftness( UnityEngine.Vector2 clipSoftness, string scrollName, string parentName = null )
		{
			this.SetScrollClipSoftness( clipSoftness, this.GetScrollInfo( scrollName, parentName ) );
		}
		
		public UnityEngine.Vector2 GetScrollClipSoftness()
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					return GetScrollClipSoftness(scroll_info);
				}
			}
			
			return new UnityEngine.Vector2(0.0f, 0.0f);
		}
		
		public UnityEngine.Vector2 GetScrollClipSoftness( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				return scrollInfo.uiPanel.clipSoftness;
			}
			
			return new UnityEngine.Vector2(0.0f, 0.0f);
		}
		
		public UnityEngine.Vector2 GetScrollClipSoftness( string scrollName, string parentName = null )
		{
			return GetScrollClipSoftness(this.GetScrollInfo( scrollName, parentName ));
		}




		public void SetScrollClipOffset( UnityEngine.Vector2 clipOffset )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollClipOffset(clipOffset, scroll_info);
				}
			}
		}
		
		public void SetScrollClipOffset( UnityEngine.Vector2 clipOffset, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				scrollInfo.uiPanel.clipOffset = clipOffset;
			}
		}
		
		public void SetScrollClipOffset( UnityEngine.Vector2 clipOffset, string scrollName, string parentName = null )
		{
			this.SetScrollClipOffset( clipOffset, this.GetScrollInfo( scrollName, parentName ) );
		}
		
		public UnityEngine.Vector2 GetScrollClipOffset()
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					return GetScrollClipOffset(scroll_info);
				}
			}
			
			return new UnityEngine.Vector2(0.0f, 0.0f);
		}
		
		public UnityEngine.Vector2 GetScrollClipOffset( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiPanel != null )
			{
				return scrollInfo.uiPanel.clipOffset;
			}
			
			return new UnityEngine.Vector2(0.0f, 0.0f);
		}
		
		public UnityEngine.Vector2 GetScrollClipOffset( string scrollName, string parentName = null )
		{
			return GetScrollClipOffset(this.GetScrollInfo( scrollName, parentName ));
		}
		



		public bool IsTouchedScrollItem()
		{
			if( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					if( IsTouchedScrollItem( scroll_info ) ) {
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// True if any listener in uiScrollListenerList reports a press; false while that list is
		/// null.
		/// </summary>
		public bool IsTouchedScrollItem( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollListenerList != null )
			{
				foreach( UIScrollListener list in scrollInfo.uiScrollListenerList )
				{
					if( list.IsPressed() ) {
						return true;
					}
				}
			}
			
			return false;
		}

		public bool IsTouchedScrollItem( string scrollName, string parentName = null )
		{
			return this.IsTouchedScrollItem( this.GetScrollInfo( scrollName, parentName ) );
		}

		public void SetScrollDelta( float delta )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollDelta(delta, scroll_info);
				}
			}
		}

		/// <summary>
		/// Passes delta straight to UIScrollView.Scroll on the view.
		/// </summary>
		public void SetScrollDelta( float delta, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				scrollInfo.uiScrollView.Scroll( delta );
			}
		}

		public void SetScrollDelta( float delta, string scrollName, string parentName = null )
		{
			this.SetScrollDelta( delta, this.GetScrollInfo( scrollName, parentName ) );
		}

		public void RepositionScroll( bool scrollReset = true )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.RepositionScroll(scroll_info, scrollReset);
				}
			}
		}
		
		/// <summary>
		/// Grid and table lay out first, so ResetPosition and UpdateScrollbars work from the new
		/// child positions; scrollReset false keeps the current scroll offset.
		/// </summary>
		public void RepositionScroll( ScrollInfo scrollInfo, bool scrollReset = true )
		{
			if( scrollInfo != null )
			{
				if( scrollInfo.uiGrid != null )
				{
					scrollInfo.uiGrid.Reposition();
				}
				if( scrollInfo.uiTable != null )
				{
					scrollInfo.uiTable.Reposition();
				}
				if( scrollReset && scrollInfo.uiScrollView != null )
				{
					scrollInfo.uiScrollView.ResetPosition();
				}

				if( scrollInfo.uiScrollView != null )
				{
					scrollInfo.uiScrollView.UpdateScrollbars (true);
				}
			}
		}
		
		public void RepositionScroll( string scrollName, bool scrollReset = true )
		{
			this.RepositionScroll( this.GetScrollInfo( scrollName ), scrollReset );
		}




		/// <summary>
		/// Every scroll with a UICenterOnChild centers on the given sprite's transform, so the
		/// sprite must not be null when any scroll has one.
		/// </summary>
		public void SetScrollCenterOnChild( Evlelia.Sprite sprite )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollCenterOnChild(sprite, scroll_info);
				}
			}
		}

		public void SetScrollCenterOnChild( Evlelia.Sprite sprite, ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiCenterOnChild != null )
			{
				scrollInfo.uiCenterOnChild.CenterOn( sprite.transform );
			}
		}
		
		public void SetScrollCenterOnChild( Evlelia.Sprite sprite, string scrollName, string parentName = null )
		{
			this.SetScrollCenterOnChild( sprite, GetScrollInfo( scrollName, parentName ) );
		}

		/// <summary>
		/// First non-null centered object across scrolls, in registration order.
		/// </summary>
		public GameObject GetScrollCenteredObject()
		{
			GameObject centeredObject = null;

			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					centeredObject = GetScrollCenteredObject(scroll_info);
					if ( centeredObject != null ) {
						return centeredObject;
					}
				}
			}
			
			return null;
		}

		public GameObject GetScrollCenteredObject( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiCenterOnChild != null && scrollInfo.uiCenterOnChild.centeredObject != null)
			{
				return scrollInfo.uiCenterOnChild.centeredObject;
			}
			
			return null;
		}
		
		public GameObject GetScrollCenteredObject( string scrollName, string parentName = null )
		{
			return GetScrollCenteredObject(this.GetScrollInfo( scrollName, parentName ));
		}




		public void SetScrollPivot( CenterPoint centerPoint )
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					this.SetScrollPivot(centerPoint, scroll_info);
				}
			}
		}
		
		/// <summary>
		/// CenterPoint is mapped to UIWidget.Pivot by subtracting one from its integer value;
		/// CenterPoint.NONE and scrolls without a grid are skipped.
		/// </summary>
		public void SetScrollPivot( CenterPoint centerPoint, ScrollInfo scrollInfo )
		{
			if( centerPoint != CenterPoint.NONE && scrollInfo != null && scrollInfo.uiGrid != null )
			{
				scrollInfo.uiGrid.pivot = (UIWidget.Pivot)( (int)centerPoint - 1 );
			}
		}
		
		public void SetScrollPivot( CenterPoint centerPoint, string scrollName, string parentName = null )
		{
			this.SetScrollPivot( centerPoint, GetScrollInfo( scrollName, parentName ) );
		}
		



		public void SetScrollNotification( UIScrollView.OnDragNotification onDragStarted, UIScrollView.OnDragNotification onDragFinished, UIScrollView.OnDragNotification onMomentumMove, UIScrollView.OnDragNotification onStoppedMoving )
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					this.SetScrollNotification(onDragStarted, onDragFinished, onMomentumMove, onStoppedMoving, scroll_info);
				}
			}
		}

		public void SetScrollNotification( UIScrollView.OnDragNotification onDragStarted, UIScrollView.OnDragNotification onDragFinished, UIScrollView.OnDragNotification onMomentumMove, UIScrollView.OnDragNotification onStoppedMoving, string scrollName, string parentName = null )
		{
			this.SetScrollNotification( onDragStarted, onDragFinished, onMomentumMove, onStoppedMoving, this.GetScrollInfo( scrollName, parentName ) );
		}

		/// <summary>
		/// Replaces, rather than adds to, the four drag delegates on the scroll view; passing null
		/// clears one.
		/// </summary>
		public void SetScrollNotification( UIScrollView.OnDragNotification onDragStarted, UIScrollView.OnDragNotification onDragFinished, UIScrollView.OnDragNotification onMomentumMove, UIScrollView.OnDragNotification onStoppedMoving, ScrollInfo scrollInfo )
		{
			if ( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				scrollInfo.uiScrollView.onDragStarted = onDragStarted;
				scrollInfo.uiScrollView.onDragFinished = onDragFinished;
				scrollInfo.uiScrollView.onMomentumMove = onMomentumMove;
				scrollInfo.uiScrollView.onStoppedMoving = onStoppedMoving;
			}
		}




		public void SetScrollBarNotification( UIProgressBar.OnPressed onPressed, UIProgressBar.OnDrag onDrag, UIProgressBar.OnDragFinished onDragFinished )
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					this.SetScrollBarNotification(onPressed, onDrag, onDragFinished, scroll_info);
				}
			}
		}
		
		public void SetScrollBarNotification( UIProgressBar.OnPressed onPressed, UIProgressBar.OnDrag onDrag, UIProgressBar.OnDragFinished onDragFinished, string scrollName, string parentName = null )
		{
			this.SetScrollBarNotification( onPressed, onDrag, onDragFinished, this.GetScrollInfo( scrollName, parentName ) );
		}
		
		/// <summary>
		/// The same three delegates go to both scrollbars when present, replacing any earlier ones.
		/// </summary>
		public void SetScrollBarNotification( UIProgressBar.OnPressed onPressed, UIProgressBar.OnDrag onDrag, UIProgressBar.OnDragFinished onDragFinished, ScrollInfo scrollInfo )
		{
			if ( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				if ( scrollInfo.uiScrollView.horizontalScrollBar != null )
				{
					scrollInfo.uiScrollView.horizontalScrollBar.onPressed = onPressed;
					scrollInfo.uiScrollView.horizontalScrollBar.onDrag = onDrag;
					scrollInfo.uiScrollView.horizontalScrollBar.onDragFinished = onDragFinished;
				}
				if ( scrollInfo.uiScrollView.verticalScrollBar != null )
				{
					scrollInfo.uiScrollView.verticalScrollBar.onPressed = onPressed;
					scrollInfo.uiScrollView.verticalScrollBar.onDrag = onDrag;
					scrollInfo.uiScrollView.verticalScrollBar.onDragFinished = onDragFinished;
				}
			}
		}




		
		public void SetCenteringNotification( SpringPanel.OnCentering onCentering, SpringPanel.OnFinished onFinished )
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					this.SetCenteringNotification(onCentering, onFinished, scroll_info);
				}
			}
		}
		
		public void SetCenteringNotification( SpringPanel.OnCentering onCentering, SpringPanel.OnFinished onFinished, string scrollName, string parentName = null )
		{
			this.SetCenteringNotification( onCentering, onFinished, this.GetScrollInfo( scrollName, parentName ) );
		}
		
		/// <summary>
		/// Replaces the centering delegates on the UICenterOnChild.
		/// </summary>
		public void SetCenteringNotification( SpringPanel.OnCentering onCentering, SpringPanel.OnFinished onFinished, ScrollInfo scrollInfo )
		{
			if ( scrollInfo != null && scrollInfo.uiCenterOnChild != null )
			{
				scrollInfo.uiCenterOnChild.onCentering = onCentering;
				scrollInfo.uiCenterOnChild.onFinished = onFinished;
			}
		}

		/// <summary>
		/// Momentum of the first registered scroll only.
		/// </summary>
		public Vector3 GetScrollMomentum()
		{
			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					return GetScrollMomentum(scroll_info);
				}
			}
			
			return Vector3.zero;
		}

		public Vector3 GetScrollMomentum( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView)
			{
				return scrollInfo.uiScrollView.currentMomentum;
			}
			
			return Vector3.zero;
		}

		public Vector3 GetScrollMomentum( string scrollName, string parentName = null )
		{
			return GetScrollMomentum(this.GetScrollInfo( scrollName, parentName ));
		}

		/// <summary>
		/// First non-zero scrollbar value across scrolls; a bar at exactly 0 is skipped, so 0 comes
		/// back when every bar sits at its start or none exists.
		/// </summary>
		public float GetScrollBarValue()
		{
			float val = 0.0f;

			if ( f_scrollInfos != null )
			{
				foreach( ScrollInfo scroll_info in f_scrollInfos )
				{
					val = GetScrollBarValue(scroll_info);
					if ( val != 0.0f ) {
						return val;
					}
				}
			}
			
			return val;
		}

		/// <summary>
		/// The horizontal bar wins when a view has both.
		/// </summary>
		public float GetScrollBarValue( ScrollInfo scrollInfo )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null ) {
				if ( scrollInfo.uiScrollView.horizontalScrollBar != null ) {
					return scrollInfo.uiScrollView.horizontalScrollBar.value;
				} else if ( scrollInfo.uiScrollView.verticalScrollBar != null ) {
					return scrollInfo.uiScrollView.verticalScrollBar.value;
				}
			}
			
			return 0.0f;
		}

		public float GetScrollBarValue( string scrollName, string parentName = null )
		{
			return GetScrollBarValue(this.GetScrollInfo( scrollName, parentName ));
		}

		public void SetScrollBarOfHorizontal( GameObject scrollBarObject )
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					this.SetScrollBarOfHorizontal(scroll_info, scrollBarObject);
				}
			}
		}

		/// <summary>
		/// Assigns the bar and subscribes the view's OnScrollBar to its onChange, so moving the bar
		/// scrolls the view; the bar object must not be null.
		/// </summary>
		public void SetScrollBarOfHorizontal( ScrollInfo scrollInfo, GameObject scrollBarObject )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				UIProgressBar bar = scrollBarObject.GetComponent(typeof(UIProgressBar)) as UIProgressBar;
				if ( bar != null ) {
					scrollInfo.uiScrollView.horizontalScrollBar = bar;
					
					EventDelegate.Add(bar.onChange, scrollInfo.uiScrollView.OnScrollBar);
				}
			}
		}
		
		public void SetScrollBarOfHorizontal( string scrollName, GameObject scrollBarObject )
		{
			this.SetScrollBarOfHorizontal( this.GetScrollInfo( scrollName ), scrollBarObject );
		}
		
		public void SetScrollBarOfVertical( GameObject scrollBarObject )
		{
			if ( f_scrollInfos != null )
			{
				foreach(ScrollInfo scroll_info in this.f_scrollInfos)
				{
					this.SetScrollBarOfVertical(scroll_info, scrollBarObject);
				}
			}
		}
		
		public void SetScrollBarOfVertical( ScrollInfo scrollInfo, GameObject scrollBarObject )
		{
			if( scrollInfo != null && scrollInfo.uiScrollView != null )
			{
				UIProgressBar bar = scrollBarObject.GetComponent(typeof(UIProgressBar)) as UIProgressBar;
				if ( bar != null ) {
					scrollInfo.uiScrollView.verticalScrollBar = bar;
					
					EventDelegate.Add(bar.onChange, scrollInfo.uiScrollView.OnScrollBar);
				}
			}
		}
		
		public void SetScrollBarOfVertical( string scrollName, GameObject scrollBarObject )
		{
			this.SetScrollBarOfVertical( this.GetScrollInfo( scrollName ), scrollBarObject );
		}

		/// <summary>
		/// The int overloads widen to long and route through the OfLong versions.
		/// </summary>
		public void SetNumberValue( int volume, AlignmentType alignmentType, bool numberDigitFixed )
		{
			if ( f_numberInfos != null )
			{
				foreach( NumberInfo number_info in f_numberInfos )
				{
					this.SetNumberValue(volume, alignmentType, numberDigitFixed, number_info);
				}
			}
		}
		
		public void SetNumberValue( int volume, AlignmentType alignmentType, bool numberDigitFixed, string numberName, string parentName = null )
		{
			this.SetNumberValueOfLong( volume, alignmentType, numberDigitFixed, numberName, parentName );
		}
		
		public void SetNumberValue( int volume, AlignmentType alignmentType, bool numberDigitFixed, NumberInfo numberInfo )
		{
			this.SetNumberValueOfLong( volume, alignmentType, numberDigitFixed, numberInfo );
		}

		public void SetNumberValueOfLong( long volume, AlignmentType alignmentType, bool numberDigitFixed )
		{
			if ( f_numberInfos != null )
			{
				foreach( NumberInfo number_info in f_numberInfos )
				{
					this.SetNumberValueOfLong(volume, alignmentType, numberDigitFixed, number_info);
				}
			}
		}

		/// <summary>
		/// Stores value, alignment and digit fixing together and redraws once; the value passes
		/// through Mathf.Clamp with bounds 0 and volumeMax, so on three digit sprites 1234 would
		/// meet the upper bound 999 and negatives the lower bound 0.
		/// </summary>
		public void SetNumberValueOfLong( long volume, AlignmentType alignmentType, bool numberDigitFixed, NumberInfo numberInfo )
		{
			if( numberInfo != null )
			{
				numberInfo.volume = Mathf.Clamp(volume, 0L, numberInfo.volumeMax);
				numberInfo.alignmentType = alignmentType;
				numberInfo.numberDigitFixed = numberDigitFixed;
				
				this.UpdateNumberSprite(numberInfo);
			}
		}
		
		public void SetNumberValueOfLong( long volume, AlignmentType alignmentType, bool numberDigitFixed, string numberName, string parentName = null )
		{
			this.SetNumberValueOfLong( volume, alignmentType, numberDigitFixed, this.GetNumberInfo( numberName, parentName ) );
		}


		public void SetNumberVolume( int volume )
		{
			this.SetNumberVolumeOfLong( (long)volume );
		}
		
		public void SetNumberVolume( int volume, NumberInfo numberInfo )
		{
			this.SetNumberVolumeOfLong( (long)volume, numberInfo );
		}
		
		public void SetNumberVolume( int volume, string numberName, string parentName = null )
		{
			this.SetNumberVolumeOfLong( (long)volume, numberName, parentName );
		}
		
		public void SetNumberVolumeOfLong( long volume )
		{
			if ( f_numberInfos != null )
			{
				foreach( NumberInfo number_info in f_numberInfos )
				{
					this.SetNumberVolumeOfLong( volume, number_info );
				}
			}
		}
		
		/// <summary>
		/// Changes only the value; alignment and digit fixing keep their current settings.
		/// </summary>
		public void SetNumberVolumeOfLong( long volume, NumberInfo numberInfo )
		{
			if( numberInfo != null )
			{
				numberInfo.volume = Mathf.Clamp(volume, 0L, numberInfo.volumeMax);
				
				this.UpdateNumberSprite(numberInfo);
			}
		}
		
		public void SetNumberVolumeOfLong( long volume, string numberName, string parentName = null )
		{
			this.SetNumberVolumeOfLong( volume, this.GetNumberInfo( numberName, parentName ) );
		}


		public void SetNumberAlignment( AlignmentType alignmentType )
		{
			if ( f_numberInfos != null )
			{
				foreach( NumberInfo number_info in f_numberInfos )
				{
					this.SetNumberAlignment(alignmentType, number_info);
				}
			}
		}
		
		/// <summary>
		/// Redraw follows immediately; None leaves digit positions where they are.
		/// </summary>
		public void SetNumberAlignment( AlignmentType alignmentType, NumberInfo numberInfo )
		{
			if( numberInfo != null )
			{
				numberInfo.alignmentType = alignmentType;
				
				this.UpdateNumberSprite(numberInfo);
			}
		}
		
		public void SetNumberAlignment( AlignmentType alignmentType, string numberName, string parentName = null )
		{
			this.SetNumberAlignment( alignmentType, this.GetNumberInfo( numberName, parentName ) );
		}


		public void SetNumberDigitFixed( bool numberDigitFixed )
		{
			if ( f_numberInfos != null )
			{
				foreach( NumberInfo number_info in f_numberInfos )
				{
					this.SetNumberDigitFixed(numberDigitFixed, number_info);
				}
			}
		}

		public void SetNumberDigitFixed( bool numberDigitFixed, NumberInfo numberInfo )
		{
			if( numberInfo != null )
			{
				numberInfo.numberDigitFixed = numberDigitFixed;
				
				this.UpdateNumberSprite(numberInfo);
			}
		}
		
		public void SetNumberDigitFixed( bool numberDigitFixed, string numberName, string parnetName = null )
		{
			this.SetNumberDigitFixed( numberDigitFixed, this.GetNumberInfo( numberName, parnetName ) );
		}

		private void UpdateNumberSprite()
		{
			if ( f_numberInfos != null )
			{
				foreach( NumberInfo number_info in f_numberInfos )
				{
					this.UpdateNumberSprite(number_info);
				}
			}
		}

		private void UpdateNumberSprite( string numberName, string parentName = null )
		{
			if ( string.IsNullOrEmpty (numberName) ) {
				this.UpdateNumberSprite();
			}

			this.UpdateNumberSprite(this.GetNumberInfo( numberName, parentName ));
		}
		
		/// <summary>
		/// Redraws one display: digit slot i shows the digit in place i, leading slots are hidden
		/// unless numberDigitFixed, sprite names are built from the display's name, and when an
		/// alignment is set each shown digit is moved to a computed x.
		/// </summary>
		private void UpdateNumberSprite( NumberInfo numberInfo )
		{
			if( numberInfo != null )
			{
				int index = 0;
				Vector3 localPosition = Vector3.zero;
				int digits = Mathf.GetDigitNumber(numberInfo.volume) - 1;
				long volume = numberInfo.volume;
				// Spacing between digits is the span from leftPoint to rightPoint divided by the
				// number of gaps: four sprites with the ones digit at x 90 and the highest at x 0
				// give 90 / 3 = 30. A single sprite has no gaps and keeps the raw span of 0.
				float width = numberInfo.rightPoint - numberInfo.leftPoint;
				
				int width_div = numberInfo.uiSpriteInfos.Count - 1;
				float local_x = 0.0f;
				
				string name = string.Empty;
				string remove_number = "number_";
				string remove_02 = "00_";
				int remove1 = remove_number.Length;
				int remove2 = remove_02.Length;
				int index2 = 0;
				
				if( width_div != 0 ) {
					width = width / width_div;
				}
				
				// Fixed digits treat the number as filling every sprite, which affects both
				// visibility and the Left and Center offsets.
				if( numberInfo.numberDigitFixed ) {
					digits = numberInfo.uiSpriteInfos.Count - 1;
				}

				// local_x is the x of the ones digit, and slot i goes to local_x - width * i. With
				// spacing 30, leftPoint 0, rightPoint 90 and digits at 1: Left puts ones at 30 and
				// tens at 0, Center puts them at 60 and 30 around the midpoint 45, Right at 90 and
				// 60.
				switch(numberInfo.alignmentType)
				{
				case AlignmentType.Left:
					local_x = numberInfo.leftPoint + ( width * digits );
					break;
				case AlignmentType.Center:
					local_x = numberInfo.leftPoint + ( ( numberInfo.rightPoint - numberInfo.leftPoint ) / 2 );
					local_x += ( digits / 2.0f ) * width;
					break;
				case AlignmentType.Right:
					local_x = numberInfo.rightPoint;
					break;
				case AlignmentType.None:
					break;
				}
				
				for ( index = 0; index < numberInfo.uiSpriteInfos.Count ; index++ )
				{
					// A slot shows if it is the ones place, if higher digits remain, or if digits
					// are fixed. For 305 on four sprites the slots show 5, 0 and 3 and the fourth
					// hides, so inner zeros stay while the leading zero disappears.
					if ( index == 0 || volume > 0 || numberInfo.numberDigitFixed )
					{
						// とりあえず表示をオンにする
						if ( numberInfo.uiSpriteInfos[index].uiSprite.gameObject.activeSelf != true )
						{
							numberInfo.uiSpriteInfos[index].uiSprite.gameObject.SetActive( true );
						}
						
						// The first seven characters are cut whatever they are, so the display's
						// name must begin with number_; then its first segment is dropped and
						// number_ put back. Example: number_score showing 7 builds number_score_7,
						// then score_7, then 7, giving number_7; number_big_gold gives
						// number_gold_7.
						name = numberInfo.numberObject.name + "_" + (volume % 10);
						name = name.Remove( 0, remove1 );
						index2 = name.IndexOf( "_" );
						name = name.Remove( 0, index2 + 1 );
						name = remove_number + name;
						
						// When the atlas lacks that sprite, the same name with _m appended is
						// used, for example number_7_m, without checking the atlas again.
						if( numberInfo.uiSpriteInfos[index].uiSprite.atlas != null &&
						    numberInfo.uiSpriteInfos[index].uiSprite.atlas.GetSprite( name ) == null ) {
							string dif_name = "_m";
							
							index2 = 0;
							name = string.Empty;
							
							name = numberInfo.numberObject.name + "_" + (volume % 10) + dif_name;
							name = name.Remove( 0, remove1 );
							index2 = name.IndexOf( "_" );
							name = name.Remove( 0, index2 + 1 );
							name = remove_number + name;
						}
						
						
						numberInfo.uiSpriteInfos[index].uiSprite.spriteName = name;
						
						// With AlignmentType.None the prefab positions are kept and only sprite
						// names and visibility change.
						if ( numberInfo.alignmentType != AlignmentType.None ) {
							
							localPosition = numberInfo.uiSpriteInfos[index].gameObject.transform.localPosition;
							numberInfo.uiSpriteInfos[index].gameObject.transform.localPosition = new Vector3( local_x - ( width * index ), localPosition.y, localPosition.z );
						}
					}
					else
					{
						numberInfo.uiSpriteInfos[index].uiSprite.gameObject.SetActive( false );
					}
					// Integer division moves to the next place; once the highest non-zero digit is
					// consumed volume reaches 0, which is what hides the leading slots.
					volume = volume / 10;
				}
			}
		}

		public void SetText( string text )
		{
			if ( f_textInfos != null )
			{
				foreach( TextInfo text_info in f_textInfos )
				{
					this.SetText(text, text_info);
				}
			}
		}

		/// <summary>
		/// Text comes from line lineNo of the named text resource; a missing resource writes an
		/// empty string to every text part.
		/// </summary>
		public void SetText( string textName, int lineNo )
		{
			string str = string.Empty;

			if( this.resource.ExistsRsText( textName ) ) {
				str = this.resource.GetRsText( textName ).GetText( lineNo );
			}
			this.SetText( str );
		}

		public void SetText( string textName, int lineNo, string partsName, string parentName = null )
		{
			string str = string.Empty;

			if( this.resource.ExistsRsText( textName ) ) {
				str = this.resource.GetRsText( textName ).GetText( lineNo );
			}
			this.SetText( str, GetTextInfo( partsName, parentName ) );
		}

		/// <summary>
		/// The first write saves the part's own color as defaultColor and turns its tint white;
		/// from then on the saved color travels inside the text as a color tag, and each later
		/// write resets the tint of encoding labels to white again.
		/// </summary>
		public void SetText( string text, TextInfo textInfo )
		{
			if( textInfo != null )
			{
			if( textInfo.uiLabel != null ) {
					if ( textInfo.savedColor == false ) {
						textInfo.savedColor = true;
						textInfo.defaultColor = textInfo.uiLabel.color;
						
						textInfo.uiLabel.color = new Color(1.0f, 1.0f, 1.0f);
					}
					
					this.SetText( text, textInfo, textInfo.defaultColor );
				} else if ( textInfo.sysFontText != null ) {
					if ( textInfo.savedColor == false ) {
						textInfo.savedColor = true;
						textInfo.defaultColor = textInfo.sysFontText.FontColor;
						
						textInfo.sysFontText.FontColor = new Color(1.0f, 1.0f, 1.0f);
					}
					
					this.SetText( text, textInfo, textInfo.defaultColor );
				}
			}
		}

		/// <summary>
		/// The color becomes an [RRGGBB] tag with each channel truncated from 0..1 to 0..255: (1,
		/// 0.5, 0) gives [FF7F00], since 0.5 times 255 is 127.5 and truncates to 127 (7F). The text
		/// is then wrapped as tag, text, [-].
		/// </summary>
		public void SetText( string text, TextInfo textInfo, UnityEngine.Color color )
		{
			if( textInfo != null )
			{
				int r, g, b;
				r = ( int )( color.r * 255 );
				g = ( int )( color.g * 255 );
				b = ( int )( color.b * 255 );
				
				string tag1 = "[" + r.ToString( "X2" ) + g.ToString( "X2" ) + b.ToString( "X2" ) + "]";
				string tag2 = "[-]";
				string converted_str = string.Empty;

				// When systemConfig defines a line-break marker, every occurrence becomes a
				// newline; text must then be non-null, since Replace is called on it.
				if( string.IsNullOrEmpty( this.systemConfig.replaceStringToLineBreak ) ) {
					converted_str = text;
				} else {
					converted_str = text.Replace( this.systemConfig.replaceStringToLineBreak, "\n" );
				}
				
				if ( textInfo.uiLabel != null ){
					// ビットマップのフィルタリングモードをこちらで変更
					if ( textInfo.uiLabel.bitmapFont != null )
					{
						// The filter mode is written onto the bitmap font's texture object itself,
						// so it applies wherever that texture is drawn, not just on this label.
						textInfo.uiLabel.bitmapFont.material.mainTexture.filterMode = (FilterMode)this.f_textFilterMode;
					}
					
					// Labels without encoding support get the color as a plain tint and the raw
					// text; SysFontText parts always get the tag form.
					if ( textInfo.uiLabel.supportEncoding ) {
						textInfo.uiLabel.color = new Color(1.0f, 1.0f, 1.0f);
						textInfo.uiLabel.text = tag1 + converted_str + tag2;
					} else {
						textInfo.uiLabel.color = color;
						textInfo.uiLabel.text = converted_str;
					}
				} else if ( textInfo.sysFontText != null ) {
					textInfo.sysFontText.FontColor = new Color(1.0f, 1.0f, 1.0f);
					textInfo.sysFontText.Text = tag1 + converted_str + tag2;
				}
			}
		}

		public void SetText( string text, string partsName, string parentName = null )
		{
			this.SetText ( text, this.GetTextInfo( partsName, parentName ) );
		}

		public void SetText( string text, string partsName, string parentName, UnityEngine.Color color )
		{
			this.SetText( text, this.GetTextInfo( partsName, parentName ), color );
		}

		/// <summary>
		/// Used from the next SetText call on; text already written is not rewritten.
		/// </summary>
		public void SetTextFilterMode( TextFilterMode filterMode )
		{
			this.f_textFilterMode = filterMode;
		}

		public void SetTextAlignment( AlignmentType alignmentType )
		{
			if ( f_textInfos != null )
			{
				foreach( TextInfo text_info in f_textInfos )
				{
					this.SetTextAlignment(alignmentType, text_info);
				}
			}
		}

		/// <summary>
		/// None leaves the label's alignment unchanged, and SysFontText parts are not affected.
		/// </summary>
		public void SetTextAlignment( AlignmentType alignmentType, TextInfo textInfo )
		{
			if( textInfo != null && textInfo.uiLabel != null )
			{
				switch(alignmentType)
				{
				case AlignmentType.Center:
					textInfo.uiLabel.alignment = NGUIText.Alignment.Center;
					break;
				case AlignmentType.Left:
					textInfo.uiLabel.alignment = NGUIText.Alignment.Left;
					break;
				case AlignmentType.Right:
					textInfo.uiLabel.alignment = NGUIText.Alignment.Right;
					break;
				}
			}
		}

		public void SetTextAlignment( AlignmentType alignmentType, string partsName, string parentName = null )
		{
			this.SetTextAlignment( alignmentType, this.GetTextInfo( partsName, parentName ) );
		}

		public void SetTextColor( UnityEngine.Color color )
		{
			if ( f_textInfos != null )
			{
				foreach( TextInfo text_info in f_textInfos )
				{
					this.SetTextColor(color, text_info);
				}
			}
		}

		/// <summary>
		/// For UILabel parts the color is only saved and the tint made white; it becomes visible on
		/// the next SetText, which embeds it. SysFontText parts get the color at once.
		/// </summary>
		public void SetTextColor( UnityEngine.Color color, TextInfo textInfo )
		{
			if( textInfo != null )
			{
				if( textInfo.uiLabel != null ) {
					textInfo.savedColor = true;
					textInfo.defaultColor = color;
					
					textInfo.uiLabel.color = new Color(1.0f, 1.0f, 1.0f);
				} else if ( textInfo.sysFontText != null ) {
					textInfo.savedColor = true;
					textInfo.defaultColor = color;
					
					textInfo.sysFontText.FontColor = new Color(1.0f, 1.0f, 1.0f);
					
					textInfo.sysFontText.FontColor = color;
				}
			}
		}

		public void SetTextColor( UnityEngine.Color color, string partsName, string parentName = null )
		{
			this.SetTextColor( color, this.GetTextInfo( partsName, parentName ) );
		}

		public void SetTextOverflowType( TextOverflowType overflowType )
		{
			if ( f_textInfos != null )
			{
				foreach( TextInfo text_info in f_textInfos )
				{
					this.SetTextOverflowType(overflowType, text_info);
				}
			}
		}

		/// <summary>
		/// Ordinal cast, see TextOverflowType; labels not yet attached to a panel are skipped.
		/// </summary>
		public void SetTextOverflowType( TextOverflowType overflowType, TextInfo textInfo )
		{
			if( textInfo != null && textInfo.uiLabel != null && textInfo.uiLabel.panel != null )
			{
				textInfo.uiLabel.overflowMethod = (UILabel.Overflow)overflowType;
			}
		}

		public void SetTextOverflowType( TextOverflowType overflowType, string partsName, string parentName = null )
		{
			this.SetTextOverflowType( overflowType, this.GetTextInfo( partsName, parentName ) );
		}

		/// <summary>
		/// Without partsName the root animator is used, otherwise the named part's; an unknown part
		/// does nothing. A name with restart jumps to that state on layer 0 at time 0; a name
		/// without restart fires it as a trigger parameter; no name with restart replays the
		/// current state from the start; no name without restart only enables the animator.
		/// </summary>
		public void PlayAnimation( string animationName = null, bool restart = true, string partsName = null, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) ) {
				f_animationPaused = false;
			}
			
			Animator animator = this.GetAnimator( partsName, parentName );
			AnimationListener animation_listener = this.GetAnimationListener( partsName, parentName );
			
			bool animation_started = false;

			if( animator != null )
			{
				// While a SetData is pending the request is queued for OnUpdate to replay, the
				// animator is enabled now, and OnAnimationStart still fires if a name or restart
				// was requested.
				if( f_dataSetting == false )
				{
					animator.enabled = true;
					
					if( string.IsNullOrEmpty( animationName ) == false )
					{
						AnimatorStateInfo state_infp = animator.GetCurrentAnimatorStateInfo(0);
						
						if( restart )
						{
							// アニメーション名で強制遷移
							int nameHash = Animator.StringToHash(animationName);
							animator.Play( nameHash, 0, 0f );

							state_infp = animator.GetCurrentAnimatorStateInfo(0);
							animation_started = true;
						}
						else
						{
							// アニメーション名を使わないのなら、トリガをセットする
							animator.SetTrigger( animationName );
						}
					}
					else if( restart )
					{
						// 現在のアニメーションを頭から遷移
						AnimatorStateInfo cur_state_info = animator.GetCurrentAnimatorStateInfo(0);
						animator.Play( cur_state_info.nameHash, 0, 0f );

						animation_started = true;
					}
				}
				else
				{
					// ファイルの設定処理のあとにもう一度実行できるように、データを保存しておく。
					// nf = null的なことをして、ファイルを再設定した時に、nfのUnityオブジェクトユニーク性により
					// 再生処理を行うと、まだ表示されていない時に再生したものは再生中の処理が運ばれてしまい
					// ここで処理を止めても、最初から再生されてしまうので、一度遅延させることで解決する
					AnimationSaveInfo anim_save_info = new AnimationSaveInfo();
					anim_save_info.animationName = animationName;
					anim_save_info.restart = restart;
					anim_save_info.partsName = partsName;
					f_animationSaveInfos.Add(anim_save_info);
					
					animator.enabled = true;
					
					if( string.IsNullOrEmpty( animationName ) == false )
					{
						animation_started = true;
					}
					
					if( restart )
					{
						animation_started = true;
					}
				}

				if( animation_started && animation_listener != null )
				{
					// アニメーションが開始する時は、事前に各イベントを初期化する
					animation_listener.OnAnimationStart();
				}
			}
		}

		/// <summary>
		/// Stopping is done by disabling the animator through PauseAnimation.
		/// </summary>
		public void StopAnimation( string partsName = null, string parentName = null )
		{
			this.PauseAnimation( true, partsName, null );
		}

		/// <summary>
		/// An empty partsName also records the root-level paused flag; the animator is only enabled
		/// or disabled, never reset.
		/// </summary>
		public void PauseAnimation( bool paused, string partsName = null, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) ) {
				f_animationPaused = paused;
			}
			
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				Animator.enabled = ( paused ) ? false : true;
			}
		}

		/// <summary>
		/// Applies to every registered part animator; the root's f_animator is covered only when
		/// the root itself was registered as a part with an Animator.
		/// </summary>
		private void PauseAnimationAll( bool paused )
		{
			if( f_animationInfos != null )
			{
				if( paused )
				{
					foreach(AnimationInfo info in this.f_animationInfos)
					{
						if( info != null && info.animator != null )
						{
							info.animator.enabled = false;
						}
					}
				}
				else
				{
					foreach(AnimationInfo info in this.f_animationInfos)
					{
						if( info != null && info.animator != null )
						{
							info.animator.enabled = ( paused ) ? false : true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares the state name currently reported for layer 0.
		/// </summary>
		public bool IsAnimating( string name, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				AnimatorStateInfo state_info = Animator.GetCurrentAnimatorStateInfo(0);
				
				if( state_info.IsName(name) ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// nameHash 0 asks the AnimationListener whether anything is playing; any other hash is
		/// compared with layer 0's current state, and a current hash of 0 never matches.
		/// </summary>
		public bool IsAnimating( int nameHash = 0, string partsName = null, string parentName = null )
		{
			// 再生はじめのアニメーション名で判定
			if ( nameHash != 0 )
			{
				Animator Animator = this.GetAnimator( partsName, parentName );
				if( Animator != null )
				{
					AnimatorStateInfo state_info = Animator.GetCurrentAnimatorStateInfo(0);
					
					if( state_info.nameHash != 0 && state_info.nameHash == nameHash ) {
						return true;
					}
				}

				return false;
			}
			else
			{
				AnimationListener animation_listener = this.GetAnimationListener( partsName, parentName );
				if( animation_listener != null )
				{
					return animation_listener.IsPlaying();
				}
			}
			
			return false;
		}

		// アニメーションコントローラの有無
		public bool ExistsAnimationController( string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				return ( Animator.runtimeAnimatorController != null );
			}
			
			return false;
		}

		/// <summary>
		/// Root speed is also remembered in f_animationSpeed when no part is named; an unknown part
		/// name changes nothing.
		/// </summary>
		public void SetAnimationSpeed( float speed, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				if ( string.IsNullOrEmpty (partsName) )
				{
					f_animationSpeed = speed;
				}
				
				Animator.speed = speed;
			}
		}

		public float GetAnimationSpeed( string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				return Animator.speed;
			}
			
			return 0.0f;
		}

		// アニメーションのフレーム情報を設定
		public void SetAnimationFrame( float frame, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				// Sets normalized time on the current state, so 0.5 is halfway through it.
				Animator.ForceStateNormalizedTime(frame);
			}
		}

		// アニメーションのフレーム情報を取得
		public float GetAnimationFrame( string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				// Normalized time of layer 0's current state; a looping state reports values above
				// 1 after it has wrapped.
				return Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
			}

			return 0.0f;
		}

		/// <summary>
		/// Re-initializes the receive parameter on every registered part listener.
		/// </summary>
		public virtual void ResetAnimationReceiveParam()
		{
			if ( f_partsList != null )
			{
				foreach(AnimationInfo anim_info in this.f_animationInfos)
				{
					this.ResetAnimationReceiveParam(anim_info);
				}
			}
		}

		protected virtual void ResetAnimationReceiveParam( AnimationInfo animationInfo )
		{
			if( animationInfo != null )
			{
				AnimationListener animation_listener = this.GetAnimationListener( animationInfo );
				if( animation_listener != null )
				{
					animation_listener.InitReceiveParam();
				}
			}
		}

		public virtual void ResetAnimationReceiveParam( string partsName, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) )
			{
				this.ResetAnimationReceiveParam();
			}
			else
			{
				AnimationInfo anim_info = this.GetAnimationInfo (partsName, parentName);
				
				if( anim_info != null )
				{
					this.ResetAnimationReceiveParam(anim_info);
				}
			}
		}

		/// <summary>
		/// -1 means no parameter; the first part listener reporting anything else decides the
		/// result.
		/// </summary>
		public virtual int GetAnimationReceiveParam()
		{
			int param = -1;
			
			if ( f_animationInfos != null )
			{
				foreach(AnimationInfo anim_info in this.f_animationInfos)
				{
					param = this.GetAnimationReceiveParam(anim_info);
					if ( param != -1 ) {
						break;
					}
				}
			}

			return param;
		}

		protected virtual int GetAnimationReceiveParam( AnimationInfo animationInfo )
		{
			if( animationInfo != null )
			{
				AnimationListener animation_listener = this.GetAnimationListener(animationInfo);
				if( animation_listener != null )
				{
					return animation_listener.GetReceiveParam();
				}
			}
			
			return -1;
		}

		/// <summary>
		/// An empty partsName searches every part; an unknown name gives -1.
		/// </summary>
		public virtual int GetAnimationReceiveParam( string partsName, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) )
			{
				return this.GetAnimationReceiveParam();
			}
			else
			{
				AnimationInfo anim_info = this.GetAnimationInfo (partsName, parentName);
				
				if( anim_info != null )
				{
					return this.GetAnimationReceiveParam(anim_info);
				}
			}
			
			return -1;
		}

		/// <summary>
		/// The parameter setters and getters below all target the root for an empty partsName and
		/// do nothing, returning -1, 0 or false, when the part is unknown.
		/// </summary>
		public void SetAnimationConditionsOfInteger( string paramName, int value, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				Animator.SetInteger( paramName, value );
			}
		}
		
		public int GetAnimationConditionsOfInteger( string paramName, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				return Animator.GetInteger( paramName );
			}
			
			return -1;
		}

		public void SetAnimationConditionsOfFloat( string paramName, float value, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				Animator.SetFloat( paramName, value );
			}
		}
		
		public float GetAnimationConditionsOfFloat( string paramName, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				return Animator.GetFloat( paramName );
			}
			
			return 0.0f;
		}
		
		public void SetAnimationConditionsOfBool( string paramName, bool value, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				Animator.SetBool( paramName, value );
			}
		}
		
		public bool GetAnimationConditionsOfBool( string paramName, string partsName = null, string parentName = null )
		{
			Animator Animator = this.GetAnimator( partsName, parentName );
			if( Animator != null )
			{
				return Animator.GetBool( paramName );
			}
			
			return false;
		}

		/// <summary>
		/// An empty partsName restarts tweens on the root object only, not on its children;
		/// otherwise the named part's tweens. Each tween is enabled and reset to its beginning.
		/// </summary>
		public void PlayTweenAnimation( string partsName = null, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) && this.nf != null )
			{
				UITweener[] tweens = this.nf.GetComponents<UITweener>();
				foreach( UITweener tween in tweens )
				{
					tween.enabled = true;
					tween.ResetToBeginning();
				}
			}
			else
			{
				GraphicObject.PartsInfo parts_info = this.GetPartsInfo (partsName, parentName);
				if ( parts_info != null )
				{
					this.PlayTweenAnimation( parts_info );
				}
			}
		}

		public void PlayTweenAnimation( GraphicObject.PartsInfo partsInfo )
		{
			if( partsInfo != null && partsInfo.gameObject != null )
			{
				UITweener[] tweens = partsInfo.gameObject.GetComponents<UITweener>();
				foreach( UITweener tween in tweens )
				{
					tween.enabled = true;
					tween.ResetToBeginning();
				}
			}
		}

		/// <summary>
		/// Tweens are only disabled here, not reset to their beginning.
		/// </summary>
		public void StopTweenAnimation( string partsName = null, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) && this.nf != null )
			{
				UITweener[] tweens = this.nf.GetComponents<UITweener>();
				foreach( UITweener tween in tweens )
				{
					tween.enabled = false;
				}
			}
			else
			{
				GraphicObject.PartsInfo parts_info = this.GetPartsInfo (partsName, parentName);
				if ( parts_info != null )
				{
					this.StopTweenAnimation( parts_info );
				}
			}
		}
		
		public void StopTweenAnimation( GraphicObject.PartsInfo partsInfo )
		{
			if( partsInfo != null && partsInfo.gameObject != null )
			{
				UITweener[] tweens = partsInfo.gameObject.GetComponents<UITweener>();
				foreach( UITweener tween in tweens )
				{
					tween.enabled = false;
				}
			}
		}

		public void PauseTweenAnimation( bool paused, string partsName = null, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) && this.nf != null )
			{
				UITweener[] tweens = this.nf.GetComponents<UITweener>();
				foreach( UITweener tween in tweens )
				{
					tween.enabled = ( paused ) ? false : true;
				}
			}
			else
			{
				GraphicObject.PartsInfo parts_info = this.GetPartsInfo (partsName, parentName);
				if ( parts_info != null )
				{
					PauseTweenAnimation( paused, parts_info );
				}
			}
		}

		public void PauseTweenAnimation( bool paused, GraphicObject.PartsInfo partsInfo )
		{
			if( partsInfo != null && partsInfo.gameObject != null )
			{
				UITweener[] tweens = partsInfo.gameObject.GetComponents<UITweener>();
				foreach( UITweener tween in tweens )
				{
					tween.enabled = ( paused ) ? false : true;
				}
			}
		}

		/// <summary>
		/// Dimensions are truncated to int: 120.7 by 64.2 becomes 120 by 64. The size is stored
		/// even when the root has no UISprite, and GetSize() returns the stored value.
		/// </summary>
		public override void SetSize( float width, float height )
		{
			f_size.x = width;
			f_size.y = height;

			if( f_sprite != null )
			{
				f_sprite.SetDimensions( (int)width, (int)height );
			}
		}

		/// <summary>
		/// The part must have a UISprite; a null part resizes the root instead.
		/// </summary>
		public override void SetSize( float width, float height, GraphicObject.PartsInfo partsInfo )
		{
			if( partsInfo != null )
			{
				UISprite ui_sprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;

				ui_sprite.SetDimensions( (int)width, (int)height );
			}
			else
			{
				// ボタンでない時は普通のスプライトなのでこちら
				SetSize( width, height );
			}
		}

		public UnityEngine.Vector2 GetSize()
		{
			return f_size;
		}

		public UnityEngine.Vector2 GetSize( string partsName, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) )
			{
				return this.GetSize ();
			}

			GraphicObject.PartsInfo parts_info = this.GetPartsInfo (partsName, parentName);
			
			if( parts_info != null )
			{
				return this.GetSize (parts_info);
			}
			
			return Vector2.zero;
		}

		/// <summary>
		/// Reads the part's UISprite size, so the part must have one.
		/// </summary>
		public UnityEngine.Vector2 GetSize( GraphicObject.PartsInfo partsInfo )
		{
			if ( partsInfo != null )
			{
				UISprite ui_sprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				return new UnityEngine.Vector2(ui_sprite.width, ui_sprite.height);
			}

			return Vector2.zero;
		}


		/// <summary>
		/// Remembered so SetData can reapply it to a later copy. The root panel, if registered,
		/// takes the depth; with inChild the descendant panels are rebased, otherwise the root
		/// widget's depth is set instead.
		/// </summary>
		public void SetDepth( int depth, bool inChild = false )
		{
			f_depth = depth;
			f_depthChanged = true;
			f_depthSetInChild = inChild;

			if ( nf != null ) {
				// パネルがあればパネルを移動する
				PanelInfo panel_info = this.GetPanelInfo(nf);
				if (panel_info != null) {
					panel_info.uiPanel.depth = depth;
				}


				if ( inChild ) {
					// Passing null when the root has no panel selects the panels that have no
					// panel above them, which then form the first level.
					SetDepthInChild (depth, panel_info == null ? null : nf);
				} else {
					// ウィジェットとして設定する
					GraphicObject.PartsInfo parts_info = GetPartsInfo (nf);
					if (parts_info != null && parts_info.uiWidget != null) {
						parts_info.uiWidget.depth = depth;
					}
				}
			}
		}

		public void SetDepth( int depth, string partsName, string parentName = null, bool inChild = false )
		{
			if ( string.IsNullOrEmpty (partsName) ) {
				SetDepth (depth, inChild);
				return;
			}

			GraphicObject.PartsInfo parts_info = GetPartsInfo (partsName, parentName);
			if ( parts_info != null ) {
				SetDepth (depth, parts_info, inChild);
			}
		}

		/// <summary>
		/// Sets the part's own widget depth unless inChild, then its panel depth; with inChild the
		/// panels under that panel are rebased too. A null part goes to the root form.
		/// </summary>
		public void SetDepth( int depth, GraphicObject.PartsInfo partsInfo, bool inChild = false )
		{
			if ( partsInfo != null ) {
				// ウィジェットとして設定する
				if ( inChild == false && partsInfo.uiWidget != null) {
					partsInfo.uiWidget.depth = depth;
				}

				PanelInfo panel_info = this.GetPanelInfo(partsInfo.gameObject);
				if (panel_info != null) {
					panel_info.uiPanel.depth = depth;

					if ( inChild ) {
						SetDepthInChild (depth, panel_info.panelObject);
					}
				}
			} else {
				SetDepth (depth, inChild);
			}
		}

		public void SetDepthAll( int depth, bool inChild = false )
		{
			foreach (GraphicObject.PartsInfo parts_info in f_partsList) {
				SetDepth(depth, parts_info, inChild);
			}
		}

		/// <summary>
		/// Each child panel gets its registration depth plus the new base, recursively: a child
		/// stored with 2 and a grandchild with 1 under SetDepthInChild(10, root) end at 12 and 11.
		/// The offset is always taken from the original depth, so repeated calls do not accumulate.
		/// </summary>
		private void SetDepthInChild( int depth, GameObject parentPanelObject )
		{
			List<PanelInfo> panel_children = f_panelInfos.FindAll(x => x.parentPanelObject == parentPanelObject);
			for (int i = 0; i < panel_children.Count; i++) {
				panel_children [i].uiPanel.depth = panel_children [i].differenceDepth + depth;

				SetDepthInChild (depth, panel_children [i].panelObject);
			}
		}

		/// <summary>
		/// Adds depth to each depth-bearing component present on the root (panel, sprite, label,
		/// texture) and needs the copy to exist; unlike SetDepth, the change is not remembered for
		/// a later SetData.
		/// </summary>
		public void IncrementDepth( int depth )
		{
			UIPanel uipanel = nf.GetComponent( typeof( UIPanel ) ) as UIPanel;
			if ( uipanel != null ) {
				uipanel.depth = uipanel.depth + depth;
			}
			
			UISprite uisprite = nf.GetComponent( typeof( UISprite ) ) as UISprite;
			if ( uisprite != null ) {
				uisprite.depth = uisprite.depth + depth;
			}
			
			UILabel uilabel = nf.GetComponent( typeof( UILabel ) ) as UILabel;
			if ( uilabel != null ) {
				uilabel.depth = uilabel.depth + depth;
			}

			UITexture uitexture = nf.GetComponent( typeof( UITexture ) ) as UITexture;
			if( uitexture != null )
			{
				uitexture.depth = uitexture.depth + depth;
			}
		}

		public void IncrementDepth( int depth, string partsName, string parentName = null )
		{
			if ( string.IsNullOrEmpty (partsName) ) {
				IncrementDepth(depth);
				return;
			}
			
			GraphicObject.PartsInfo parts_info = GetPartsInfo (partsName, parentName);
			if ( parts_info != null ) {
				IncrementDepth(depth, parts_info);
			}
		}
		
		public void IncrementDepth( int depth, GraphicObject.PartsInfo partsInfo )
		{
			if ( partsInfo != null ) {
				UIPanel uipanel = partsInfo.gameObject.GetComponent( typeof( UIPanel ) ) as UIPanel;
				if ( uipanel != null ) {
					uipanel.depth = uipanel.depth + depth;
				}
				
				UISprite uisprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if ( uisprite != null ) {
					uisprite.depth = uisprite.depth + depth;
				}
				
				UILabel uilabel = partsInfo.gameObject.GetComponent( typeof( UILabel ) ) as UILabel;
				if ( uilabel != null ) {
					uilabel.depth = uilabel.depth + depth;
				}
				
				UITexture uitexture = partsInfo.gameObject.GetComponent( typeof( UITexture ) ) as UITexture;
				if( uitexture != null )
				{
					uitexture.depth = uitexture.depth + depth;
				}
			} else {
				IncrementDepth(depth);
			}
		}
		
		public void IncrementDepthAll( int depth )
		{
			foreach (GraphicObject.PartsInfo parts_info in f_partsList) {
				IncrementDepth(depth, parts_info);
			}
		}

		/// <summary>
		/// Priority is panel, then sprite, label, texture; 0 when the copy is missing or has none
		/// of them.
		/// </summary>
		public int GetDepth() {
			if ( nf != null ) {
				UIPanel uipanel = nf.GetComponent( typeof( UIPanel ) ) as UIPanel;
				if ( uipanel != null ) {
					return uipanel.depth;
				}
				
				UISprite uisprite = nf.GetComponent( typeof( UISprite ) ) as UISprite;
				if ( uisprite != null ) {
					return uisprite.depth;
				}
				
				UILabel uilabel = nf.GetComponent( typeof( UILabel ) ) as UILabel;
				if ( uilabel != null ) {
					return uilabel.depth;
				}
				
				UITexture uitexture = nf.GetComponent( typeof( UITexture ) ) as UITexture;
				if( uitexture != null )
				{
					return uitexture.depth;
				}
			}

			return 0;
		}

		public int GetDepth( string partsName, string parentName = null ) {
			if ( string.IsNullOrEmpty (partsName) ) {
				return GetDepth();
			}

			GraphicObject.PartsInfo parts_info = GetPartsInfo (partsName, parentName);
			if (parts_info != null) {
				return GetDepth (parts_info);
			}
			
			return 0;
		}
		
		public int GetDepth( GraphicObject.PartsInfo partsInfo ) {
			if ( partsInfo != null ) {
				UIPanel uipanel = partsInfo.gameObject.GetComponent( typeof( UIPanel ) ) as UIPanel;
				if ( uipanel != null ) {
					return uipanel.depth;
				}
				
				UISprite uisprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if ( uisprite != null ) {
					return uisprite.depth;
				}
				
				UILabel uilabel = partsInfo.gameObject.GetComponent( typeof( UILabel ) ) as UILabel;
				if ( uilabel != null ) {
					return uilabel.depth;
				}
				
				UITexture uitexture = partsInfo.gameObject.GetComponent( typeof( UITexture ) ) as UITexture;
				if( uitexture != null )
				{
					return uitexture.depth;
				}
				
				return 0;
			} else {
				return GetDepth();
			}
		}

		/// <summary>
		/// Only null, not an empty string, checks all parts and returns true if any widget is
		/// visible; an empty string goes through the name lookup.
		/// </summary>
		public bool IsWidgetShown( string partsName = null, string parentName = null)
		{
			if (partsName == null) {
				foreach (GraphicObject.PartsInfo info in f_partsList) {
					if (info != null && info.uiWidget != null && info.uiWidget.isVisible) {
						return true;
					}
				}
			} else {
				GraphicObject.PartsInfo info = this.GetPartsInfo (partsName, parentName);

				if (info != null && info.uiWidget != null) {
					return info.uiWidget.isVisible;
				}
			}

			return false;
		}


		// 標準ではnjmのマテリアルが重なっている部分を描画できないのでマテリアル変更を行う
		public override void SetMaterial(Material material)
		{
			// Copies the given material's properties into the root sprite's atlas material, so
			// every sprite drawing with that same material changes along with it; the sprite must
			// have an atlas.
			if ( nf != null && nf.gameObject != null ) {
				UISprite sprite = nf.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( sprite != null ) {
					sprite.atlas.spriteMaterial.CopyPropertiesFromMaterial(material);
				}
			}
		}
		
		public override void SetMaterial(Material material, GraphicObject.PartsInfo partsInfo)
		{
			if ( partsInfo == null ) {
				this.SetMaterial (material);
			} else if ( partsInfo.gameObject != null ) {
				UISprite sprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( sprite != null ) {
					sprite.atlas.spriteMaterial.CopyPropertiesFromMaterial(material);
				}
			}
		}

		/// <summary>
		/// Returns the root UISprite's material; null without a copy or a sprite.
		/// </summary>
		protected override Material GetMaterial() {
			if ( nf != null && nf.gameObject != null ) {
				UISprite sprite = nf.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( sprite != null ) {
					return sprite.material;
				}
			}

			return null;
		}

		protected override Material GetMaterial(GraphicObject.PartsInfo partsInfo) {
			if ( partsInfo == null ) {
				return this.GetMaterial ();
			} else if ( partsInfo != null && partsInfo.gameObject != null ) {
				UISprite sprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( sprite != null ) {
					return sprite.material;
				}
			}
			
			return null;
		}

		/// <summary>
		/// UISprite first, then UITexture; null when the part has neither.
		/// </summary>
		protected UIBasicSprite GetComponentOfUIBasicSprite(GraphicObject.PartsInfo partsInfo) {
			if( partsInfo != null && partsInfo.gameObject != null ) {
				UIBasicSprite uisprite = partsInfo.gameObject.GetComponent( typeof( UISprite ) ) as UISprite;
				if( uisprite == null ) {
					uisprite = partsInfo.gameObject.GetComponent( typeof( UITexture ) ) as UITexture;
				}
				
				return uisprite;
			}
			
			return null;
		}

		/// <summary>
		/// Logs a warning naming ResetAnimationReceiveParam, then forwards to it.
		/// </summary>
		public void InitAnimationReceiveParam( string partsName = null, string parentName = null )
		{
			DebugWarning ("InitAnimationReceiveParam => ResetAnimationReceiveParam");
			ResetAnimationReceiveParam (partsName, parentName);
		}
	}
}
