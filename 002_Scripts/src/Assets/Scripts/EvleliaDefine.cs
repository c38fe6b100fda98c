/*
 * Gathers the game's shared numeric vocabulary into one holder of constants: integer codes for
 * script commands, ids for script parameter slots, the option values those commands take, and
 * enums and constants for skills, currencies, missions, rarity, weapons, tutorials and render
 * layers. No member runs code, so there is no call order or shared mutable state; callers only
 * compare against these values. The integers fall into three bands: commands start at 1000000100,
 * parameter slots at 1100000000 and option values at 1200000000. The band alone therefore tells
 * which kind a value is. Many enums give one number several names, so the number identifies a
 * case, not the name.
 */
using UnityEngine;

namespace Evlelia{
	/// <summary>
	/// Carries no instance state, only const fields, nested enums and one nested class. C# copies
	/// each const value into the compiled code that reads it, so a changed value takes effect in a
	/// reader only after that reader is recompiled.
	/// </summary>
	public class Define{

		/// <summary>
		/// Command codes step by 100, and each subsystem has its own block. General commands run
		/// from 1000000100 to 1000002300 (23 codes), character commands start at 1000010000,
		/// message at 1000020000, effect at 1000030000 and background at 1000040000. A new command
		/// fits into the unused tail of its block, for example 1000002400 after FADE_WAIT, without
		/// colliding with another code.
		/// </summary>
		public const		int		SCRIPT_COMMAND_QUIT						=1000000100;
		public const		int		SCRIPT_COMMAND_RAND						=1000000200;
		public const		int		SCRIPT_COMMAND_WAIT_TIME				=1000000300;
		public const		int		SCRIPT_COMMAND_WAIT_TOUCH				=1000000400;
		/// <summary>
		/// BGM codes run from 1000000500 to 1000001100 and SE codes from 1000001200 to 1000001500.
		/// Both lists keep PLAY, STOP, WAIT and VOLUME_SET in the same relative order.
		/// </summary>
		public const		int		SCRIPT_COMMAND_BGM_LOAD					=1000000500;
		public const		int		SCRIPT_COMMAND_BGM_LOAD_WAIT			=1000000600;
		public const		int		SCRIPT_COMMAND_BGM_UNLOAD				=1000000700;
		public const		int		SCRIPT_COMMAND_BGM_PLAY					=1000000800;
		public const		int		SCRIPT_COMMAND_BGM_STOP					=1000000900;
		public const		int		SCRIPT_COMMAND_BGM_WAIT					=1000001000;
		public const		int		SCRIPT_COMMAND_BGM_VOLUME_SET			=1000001100;
		public const		int		SCRIPT_COMMAND_SE_PLAY					=1000001200;
		public const		int		SCRIPT_COMMAND_SE_STOP					=1000001300;
		public const		int		SCRIPT_COMMAND_SE_WAIT					=1000001400;
		public const		int		SCRIPT_COMMAND_SE_VOLUME_SET			=1000001500;
		public const		int		SCRIPT_COMMAND_PARAM_SET				=1000001600;
		public const		int		SCRIPT_COMMAND_PARAM_ADD				=1000001700;
		public const		int		SCRIPT_COMMAND_PARAM_MUL				=1000001800;
		public const		int		SCRIPT_COMMAND_PARAM_DIV				=1000001900;
		public const		int		SCRIPT_COMMAND_DEBUG_PRINT				=1000002000;
		public const		int		SCRIPT_COMMAND_FADE_IN					=1000002100;
		public const		int		SCRIPT_COMMAND_FADE_OUT					=1000002200;
		public const		int		SCRIPT_COMMAND_FADE_WAIT				=1000002300;
		/// <summary>
		/// The character block holds 42 codes, from 1000010000 to 1000014100, with no gaps. The
		/// next free character code is 1000014200, and the block has room up to 1000019900 before
		/// it meets the message block at 1000020000.
		/// </summary>
		public const		int		SCRIPT_COMMAND_CHARACTER_LOAD			=1000010000;
		public const		int		SCRIPT_COMMAND_CHARACTER_LOAD_WAIT		=1000010100;
		public const		int		SCRIPT_COMMAND_CHARACTER_UNLOAD			=1000010200;
		public const		int		SCRIPT_COMMAND_CHARACTER_ENTRY			=1000010300;
		public const		int		SCRIPT_COMMAND_CHARACTER_EXIT			=1000010400;
		public const		int		SCRIPT_COMMAND_CHARACTER_POSITION_SET	=1000010500;
		public const		int		SCRIPT_COMMAND_CHARACTER_GRID_POSITION_SET	=1000010600;
		public const		int		SCRIPT_COMMAND_CHARACTER_IN				=1000010700;
		public const		int		SCRIPT_COMMAND_CHARACTER_GRID_IN		=1000010800;
		public const		int		SCRIPT_COMMAND_CHARACTER_OUT			=1000010900;
		public const		int		SCRIPT_COMMAND_CHARACTER_MOVE			=1000011000;
		public const		int		SCRIPT_COMMAND_CHARACTER_GRID_MOVE		=1000011100;
		public const		int		SCRIPT_COMMAND_CHARACTER_MOVE_WAIT		=1000011200;
		public const		int		SCRIPT_COMMAND_CHARACTER_MOVE_WAIT_ALL	=1000011300;
		public const		int		SCRIPT_COMMAND_CHARACTER_MOVE_STOP		=1000011400;
		public const		int		SCRIPT_COMMAND_CHARACTER_LAYER_SET		=1000011500;
		public const		int		SCRIPT_COMMAND_CHARACTER_POSE_SET		=1000011600;
		public const		int		SCRIPT_COMMAND_CHARACTER_EFFECT_PLAY	=1000011700;
		public const		int		SCRIPT_COMMAND_CHARACTER_EFFECT_WAIT	=1000011800;
		public const		int		SCRIPT_COMMAND_CHARACTER_EFFECT_STOP	=1000011900;
		/// <summary>
		/// Several character actions come as a start code followed by _WAIT and _STOP codes 100
		/// apart: JUMP is 1000012000, JUMP_WAIT 1000012100 and JUMP_STOP 1000012200. SHAKE and
		/// EFFECT follow this pattern, and ROTATION and SCALE follow it after a leading _SET code.
		/// </summary>
		public const		int		SCRIPT_COMMAND_CHARACTER_JUMP			=1000012000;
		public const		int		SCRIPT_COMMAND_CHARACTER_JUMP_WAIT		=1000012100;
		public const		int		SCRIPT_COMMAND_CHARACTER_JUMP_STOP		=1000012200;
		public const		int		SCRIPT_COMMAND_CHARACTER_SHAKE			=1000012300;
		public const		int		SCRIPT_COMMAND_CHARACTER_SHAKE_WAIT		=1000012400;
		public const		int		SCRIPT_COMMAND_CHARACTER_SHAKE_STOP		=1000012500;
		public const		int		SCRIPT_COMMAND_CHARACTER_ROTATION_SET	=1000012600;
		public const		int		SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE	=1000012700;
		public const		int		SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE_WAIT	=1000012800;
		public const		int		SCRIPT_COMMAND_CHARACTER_ROTATION_MOVE_STOP	=1000012900;
		public const		int		SCRIPT_COMMAND_CHARACTER_SCALE_SET		=1000013000;
		public const		int		SCRIPT_COMMAND_CHARACTER_SCALE_MOVE		=1000013100;
		public const		int		SCRIPT_COMMAND_CHARACTER_SCALE_MOVE_WAIT=1000013200;
		public const		int		SCRIPT_COMMAND_CHARACTER_SCALE_MOVE_STOP=1000013300;
		public const		int		SCRIPT_COMMAND_CHARACTER_SHOW			=1000013400;
		public const		int		SCRIPT_COMMAND_CHARACTER_HIDE			=1000013500;
		public const		int		SCRIPT_COMMAND_CHARACTER_NAME_SHOW		=1000013600;
		public const		int		SCRIPT_COMMAND_CHARACTER_NAME_HIDE		=1000013700;
		public const		int		SCRIPT_COMMAND_CHARACTER_VOICE_PLAY		=1000013800;
		public const		int		SCRIPT_COMMAND_CHARACTER_VOICE_STOP		=1000013900;
		public const		int		SCRIPT_COMMAND_CHARACTER_VOICE_WAIT		=1000014000;
		public const		int		SCRIPT_COMMAND_CHARACTER_VOICE_VOLUME_SET=1000014100;
		/// <summary>
		/// The message block uses four codes of its range, 1000020000 to 1000020300. The effect
		/// block below uses three, 1000030000 to 1000030200.
		/// </summary>
		public const		int		SCRIPT_COMMAND_MESSAGE_OPEN				=1000020000;
		public const		int		SCRIPT_COMMAND_MESSAGE_SET				=1000020100;
		public const		int		SCRIPT_COMMAND_MESSAGE_WAIT				=1000020200;
		public const		int		SCRIPT_COMMAND_MESSAGE_CLOSE			=1000020300;
		public const		int		SCRIPT_COMMAND_EFFECT_PLAY				=1000030000;
		public const		int		SCRIPT_COMMAND_EFFECT_WAIT				=1000030100;
		public const		int		SCRIPT_COMMAND_EFFECT_STOP				=1000030200;
		/// <summary>
		/// The background block holds 11 codes, from 1000040000 to 1000041000. It is the highest
		/// command block, so codes from 1000041100 up to 1099999900 stay free before the parameter
		/// band begins at 1100000000.
		/// </summary>
		public const		int		SCRIPT_COMMAND_BG_LOAD					=1000040000;
		public const		int		SCRIPT_COMMAND_BG_LOAD_WAIT				=1000040100;
		public const		int		SCRIPT_COMMAND_BG_UNLOAD				=1000040200;
		public const		int		SCRIPT_COMMAND_BG_ENTRY					=1000040300;
		public const		int		SCRIPT_COMMAND_BG_EXIT					=1000040400;
		public const		int		SCRIPT_COMMAND_BG_POSITION_SET			=1000040500;
		public const		int		SCRIPT_COMMAND_BG_POSITION_MOVE			=1000040600;
		public const		int		SCRIPT_COMMAND_BG_POSITION_MOVE_WAIT	=1000040700;
		public const		int		SCRIPT_COMMAND_BG_SHAKE					=1000040800;
		public const		int		SCRIPT_COMMAND_BG_SHAKE_WAIT			=1000040900;
		public const		int		SCRIPT_COMMAND_BG_SHAKE_STOP			=1000041000;
		
		/// <summary>
		/// Parameter slot ids are consecutive from SCRIPT_PARAM_A. Subtracting 1100000000 gives 0
		/// for A through 15 for P, so one subtraction turns any of the sixteen ids into an index
		/// from 0 to 15.
		/// </summary>
		public const		int		SCRIPT_PARAM_A							=1100000000;
		public const		int		SCRIPT_PARAM_B							=1100000001;
		public const		int		SCRIPT_PARAM_C							=1100000002;
		public const		int		SCRIPT_PARAM_D							=1100000003;
		public const		int		SCRIPT_PARAM_E							=1100000004;
		public const		int		SCRIPT_PARAM_F							=1100000005;
		public const		int		SCRIPT_PARAM_G							=1100000006;
		public const		int		SCRIPT_PARAM_H							=1100000007;
		public const		int		SCRIPT_PARAM_I							=1100000008;
		public const		int		SCRIPT_PARAM_J							=1100000009;
		public const		int		SCRIPT_PARAM_K							=1100000010;
		public const		int		SCRIPT_PARAM_L							=1100000011;
		public const		int		SCRIPT_PARAM_M							=1100000012;
		public const		int		SCRIPT_PARAM_N							=1100000013;
		public const		int		SCRIPT_PARAM_O							=1100000014;
		public const		int		SCRIPT_PARAM_P							=1100000015;
		
		/// <summary>
		/// Every option group from here on restarts at 1200000000 and counts up by one, so one
		/// integer stands for different choices in different groups. For example, 1200000000 is
		/// SCRIPT_BOOL_TYPE_FALSE, SCRIPT_WAIT_TIME_SHORT, SCRIPT_FADE_TYPE_WHITE and
		/// SCRIPT_SE_DECISION1 at once. A value means something only together with the command
		/// argument it fills. A single switch cannot use constants from two groups as case labels,
		/// because C# rejects duplicate case values.
		/// </summary>
		public const		int		SCRIPT_BOOL_TYPE_FALSE					=1200000000;
		/// <summary>
		/// TRUE is FALSE plus one, so subtracting SCRIPT_BOOL_TYPE_FALSE yields 0 for false and 1
		/// for true.
		/// </summary>
		public const		int		SCRIPT_BOOL_TYPE_TRUE					=1200000001;
		
		/// <summary>
		/// WAIT_TIME, FADE_TIME, MOVE_SPEED, SHAKE_POWER, SHAKE_TIME and JUMP each have three
		/// levels at offsets 0, 1 and 2 from the band base. Within each group the levels are
		/// ordered by name from least to most (SHORT, NORMAL, LONG; SLOW, NORMAL, FAST; WEAK,
		/// NORMAL, STRONG; LOW, NORMAL, HIGH).
		/// </summary>
		public const		int		SCRIPT_WAIT_TIME_SHORT					=1200000000;
		public const		int		SCRIPT_WAIT_TIME_NORMAL					=1200000001;
		public const		int		SCRIPT_WAIT_TIME_LONG					=1200000002;
		
		public const		int		SCRIPT_FADE_TYPE_WHITE					=1200000000;
		public const		int		SCRIPT_FADE_TYPE_BLACK					=1200000001;
		
		public const		int		SCRIPT_FADE_TIME_SHORT					=1200000000;
		public const		int		SCRIPT_FADE_TIME_NORMAL					=1200000001;
		public const		int		SCRIPT_FADE_TIME_LONG					=1200000002;
		
		/// <summary>
		/// Window types come in pairs: each _100 sits at an even offset and its _050 at the next
		/// odd offset. So offset / 2 picks the style, from 0 for NORMAL to 4 for NARRATION, and
		/// offset % 2 picks the variant. For example, SURPRISE_050 is 1200000003: offset 3, style
		/// 1, variant 1.
		/// </summary>
		public const		int		SCRIPT_WINDOW_TYPE_NORMAL_100			=1200000000;
		public const		int		SCRIPT_WINDOW_TYPE_NORMAL_050			=1200000001;
		public const		int		SCRIPT_WINDOW_TYPE_SURPRISE_100			=1200000002;
		public const		int		SCRIPT_WINDOW_TYPE_SURPRISE_050			=1200000003;
		public const		int		SCRIPT_WINDOW_TYPE_MUSING_100			=1200000004;
		public const		int		SCRIPT_WINDOW_TYPE_MUSING_050			=1200000005;
		public const		int		SCRIPT_WINDOW_TYPE_FEEL_SAD_100			=1200000006;
		public const		int		SCRIPT_WINDOW_TYPE_FEEL_SAD_050			=1200000007;
		public const		int		SCRIPT_WINDOW_TYPE_NARRATION_100		=1200000008;
		public const		int		SCRIPT_WINDOW_TYPE_NARRATION_050		=1200000009;
		
		public const		int		SCRIPT_FONT_SIZE_NORMAL					=1200000000;
		public const		int		SCRIPT_FONT_SIZE_LARGE					=1200000001;
		
		/// <summary>
		/// The nine positions are offsets 0 to 8 on a 3 by 3 grid read row by row from the top.
		/// Offset % 3 gives the column (0 left, 1 middle, 2 right) and offset / 3 gives the row (0
		/// top, 1 middle, 2 bottom). For example, RIGHT_BOTTOM is offset 8 (column 2, row 2) and
		/// CENTER is offset 4 (column 1, row 1).
		/// </summary>
		public const		int		SCRIPT_WINDOW_POSITION_LEFT_TOP			=1200000000;
		public const		int		SCRIPT_WINDOW_POSITION_TOP				=1200000001;
		public const		int		SCRIPT_WINDOW_POSITION_RIGHT_TOP		=1200000002;
		public const		int		SCRIPT_WINDOW_POSITION_LEFT				=1200000003;
		public const		int		SCRIPT_WINDOW_POSITION_CENTER			=1200000004;
		public const		int		SCRIPT_WINDOW_POSITION_RIGHT			=1200000005;
		public const		int		SCRIPT_WINDOW_POSITION_LEFT_BOTTOM		=1200000006;
		public const		int		SCRIPT_WINDOW_POSITION_BOTTOM			=1200000007;
		public const		int		SCRIPT_WINDOW_POSITION_RIGHT_BOTTOM		=1200000008;
		
		public const		int		SCRIPT_MOVE_SPEED_SLOW					=1200000000;
		public const		int		SCRIPT_MOVE_SPEED_NORMAL				=1200000001;
		public const		int		SCRIPT_MOVE_SPEED_FAST					=1200000002;
		
		public const		int		SCRIPT_MOVE_MODE_LINEAR					=1200000000;
		public const		int		SCRIPT_MOVE_MODE_ADD					=1200000001;
		public const		int		SCRIPT_MOVE_MODE_SUB					=1200000002;
		
		/// <summary>
		/// The two directions restart at offset 0, so SCRIPT_MOVE_DIRECTION_LEFT equals
		/// SCRIPT_MOVE_MODE_LINEAR and SCRIPT_MOVE_SPEED_SLOW.
		/// </summary>
		public const		int		SCRIPT_MOVE_DIRECTION_LEFT				=1200000000;
		public const		int		SCRIPT_MOVE_DIRECTION_RIGHT				=1200000001;
		
		public const		int		SCRIPT_SHAKE_POWER_WEAK					=1200000000;
		public const		int		SCRIPT_SHAKE_POWER_NORMAL				=1200000001;
		public const		int		SCRIPT_SHAKE_POWER_STRONG				=1200000002;

		public const		int		SCRIPT_SHAKE_TIME_SHORT					=1200000000;
		public const		int		SCRIPT_SHAKE_TIME_NORMAL				=1200000001;
		public const		int		SCRIPT_SHAKE_TIME_LONG					=1200000002;

		public const		int		SCRIPT_JUMP_LOW							=1200000000;
		public const		int		SCRIPT_JUMP_NORMAL						=1200000001;
		public const		int		SCRIPT_JUMP_HIGH						=1200000002;
		
		/// <summary>
		/// The ten BGM ids run without gaps from offset 0 (THEME) to offset 9 (GACHA).
		/// </summary>
		public const		int		SCRIPT_BGM_THEME							=1200000000;
		public const		int		SCRIPT_BGM_GAME1							=1200000001;
		public const		int		SCRIPT_BGM_GAME2							=1200000002;
		public const		int		SCRIPT_BGM_BOSS1							=1200000003;
		public const		int		SCRIPT_BGM_STORY							=1200000004;
		public const		int		SCRIPT_BGM_UNREST							=1200000005;
		public const		int		SCRIPT_BGM_FUNNY							=1200000006;
		public const		int		SCRIPT_BGM_TITLE							=1200000007;
		public const		int		SCRIPT_BGM_RESULT							=1200000008;
		public const		int		SCRIPT_BGM_GACHA							=1200000009;

		/// <summary>
		/// The sound effect ids form one unbroken run of 71 ids, from offset 0 to offset 70. The
		/// later entries without the SCRIPT_ prefix, SE_DAMAGE_CRITICAL at offset 63 through
		/// SE_KIHADA at offset 70, continue the same count. A new sound effect should take offset
		/// 71 (1200000071) to stay unique within this group.
		/// </summary>
		public const		int		SCRIPT_SE_DECISION1							=1200000000;
		public const		int		SCRIPT_SE_DECISION2							=1200000001;
		public const		int		SCRIPT_SE_CANCEL							=1200000002;
		public const		int		SCRIPT_SE_ERROR								=1200000003;
		public const		int		SCRIPT_SE_BUY								=1200000004;
		public const		int		SCRIPT_SE_PAGE								=1200000005;
		public const		int		SCRIPT_SE_HOLD								=1200000006;
		public const		int		SCRIPT_SE_SET								=1200000007;
		public const		int		SCRIPT_SE_RELEASE							=1200000008;
		public const		int		SCRIPT_SE_DRAG								=1200000009;
		public const		int		SCRIPT_SE_JUMP								=1200000010;
		public const		int		SCRIPT_SE_THROW								=1200000011;
		public const		int		SCRIPT_SE_CUTIN								=1200000012;
		public const		int		SCRIPT_SE_ITEMDROP							=1200000013;
		public const		int		SCRIPT_SE_DAMAGE							=1200000014;
		public const		int		SCRIPT_SE_IMPATIENCE						=1200000015;
		public const		int		SCRIPT_SE_STAMINA							=1200000016;
		public const		int		SCRIPT_SE_ALARM								=1200000017;
		public const		int		SCRIPT_SE_FINISH							=1200000018;
		public const		int		SCRIPT_SE_RUN								=1200000019;
		public const		int		SCRIPT_SE_BREAK								=1200000020;
		public const		int		SCRIPT_SE_CUT								=1200000021;
		public const		int		SCRIPT_SE_SHURIKEN							=1200000022;
		public const		int		SCRIPT_SE_GUN								=1200000023;
		public const		int		SCRIPT_SE_HEAL								=1200000024;
		public const		int		SCRIPT_SE_CHARGE							=1200000025;
		public const		int		SCRIPT_SE_BLOW								=1200000026;
		public const		int		SCRIPT_SE_PECK								=1200000027;
		public const		int		SCRIPT_SE_BITE								=1200000028;
		public const		int		SCRIPT_SE_EXPLOSION							=1200000029;
		public const		int		SCRIPT_SE_OSCILLATION						=1200000030;
		public const		int		SCRIPT_SE_ARROW								=1200000031;
		public const		int		SCRIPT_SE_ROLL								=1200000032;
		public const		int		SCRIPT_SE_BRIDGE							=1200000033;
		public const		int		SCRIPT_SE_RESULT							=1200000034;
		public const		int		SCRIPT_SE_GAUGE								=1200000035;
		public const		int		SCRIPT_SE_ITEMOPEN							=1200000036;
		public const		int		SCRIPT_SE_CLEVELUP							=1200000037;
		public const		int		SCRIPT_SE_HAPPY								=1200000038;
		public const		int		SCRIPT_SE_SAD								=1200000039;
		public const		int		SCRIPT_SE_SUPRISE							=1200000040;
		public const		int		SCRIPT_SE_NOTICE							=1200000041;
		public const		int		SCRIPT_SE_QUESTION							=1200000042;
		public const		int		SCRIPT_SE_WORRY								=1200000043;
		public const		int		SCRIPT_SE_DASH								=1200000044;
		public const		int		SCRIPT_SE_FALL								=1200000045;
		public const		int		SCRIPT_SE_BRUSH								=1200000046;
		public const		int		SCRIPT_SE_BEE								=1200000047;
		public const		int		SCRIPT_SE_SPLASH_WATER						=1200000048;
		public const		int		SCRIPT_SE_SWITCH							=1200000049;
		public const		int		SCRIPT_SE_TRAP_OPEN							=1200000050;
		public const		int		SCRIPT_SE_FALLOUT							=1200000051;
		
		/// <summary>
		/// The five combo hits are consecutive, at offsets 52 to 56. SCRIPT_SE_HIT_COMBO_1 + (n -
		/// 1) gives the id for step n from 1 to 5; for n = 3 that is 1200000054.
		/// </summary>
		public const		int		SCRIPT_SE_HIT_COMBO_1						=1200000052;
		public const		int		SCRIPT_SE_HIT_COMBO_2						=1200000053;
		public const		int		SCRIPT_SE_HIT_COMBO_3						=1200000054;
		public const		int		SCRIPT_SE_HIT_COMBO_4						=1200000055;
		public const		int		SCRIPT_SE_HIT_COMBO_5						=1200000056;
		
		public const		int		SCRIPT_SE_GUARD								=1200000057;
		
		public const		int		SCRIPT_SE_AGAIN								=1200000058;
		public const		int		SCRIPT_SE_EFFECT							=1200000059;
		public const		int		SCRIPT_SE_RESTART							=1200000060;
		
		public const		int		SCRIPT_SE_MISS_BIG							=1200000061;
		public const		int		SCRIPT_SE_MISS_SMALL						=1200000062;
		
		public const		int		SE_DAMAGE_CRITICAL							=1200000063;
		public const		int		SE_DAMAGE2									=1200000064;
		public const		int		SE_DAMAGE2_CRITICAL							=1200000065;
		public const		int		SE_LANDING									=1200000066;
		public const		int		SE_PLAYER_SHOT								=1200000067;
		public const		int		SE_EFFECT2									=1200000068;
		public const		int		SE_GET_BONUS								=1200000069;
		public const		int		SE_KIHADA									=1200000070;


		/// <summary>
		/// SCRIPT_VOICE_NONE has the same value as the first member of every other option group, so
		/// only the argument position separates it from them.
		/// </summary>
		public const		int		SCRIPT_VOICE_NONE						=1200000000;

		/// <summary>
		/// The nine poses use offsets 0 to 8, with SMILE at offset 0 and NORMAL at offset 1.
		/// </summary>
		public const		int		SCRIPT_CHARACTER_POSE_SMILE				=1200000000;
		public const		int		SCRIPT_CHARACTER_POSE_NORMAL			=1200000001;
		public const		int		SCRIPT_CHARACTER_POSE_ANGER				=1200000002;
		public const		int		SCRIPT_CHARACTER_POSE_HAPPY				=1200000003;
		public const		int		SCRIPT_CHARACTER_POSE_SAD				=1200000004;
		public const		int		SCRIPT_CHARACTER_POSE_SURPRISE			=1200000005;
		public const		int		SCRIPT_CHARACTER_POSE_WORRY				=1200000006;
		public const		int		SCRIPT_CHARACTER_POSE_EX_1				=1200000007;
		public const		int		SCRIPT_CHARACTER_POSE_EX_2				=1200000008;
		
		/// <summary>
		/// The six effect kinds use offsets 0 to 5, and the two effect positions restart at 0. So
		/// POSITION_LEFT equals EXCLAMATION and POSITION_RIGHT equals QUESTION, and one integer
		/// cannot carry both a kind and a side.
		/// </summary>
		public const		int		SCRIPT_CHARACTER_EFFECT_EXCLAMATION		=1200000000;
		public const		int		SCRIPT_CHARACTER_EFFECT_QUESTION		=1200000001;
		public const		int		SCRIPT_CHARACTER_EFFECT_SURPRISE		=1200000002;
		public const		int		SCRIPT_CHARACTER_EFFECT_SWEAT			=1200000003;
		public const		int		SCRIPT_CHARACTER_EFFECT_FUNNY			=1200000004;
		public const		int		SCRIPT_CHARACTER_EFFECT_CONFUSE			=1200000005;
		public const		int		SCRIPT_CHARACTER_EFFECT_POSITION_LEFT	=1200000000;
		public const		int		SCRIPT_CHARACTER_EFFECT_POSITION_RIGHT	=1200000001;

		/// <summary>
		/// AUTO takes offset 0, which moves LEFT to offset 1 and RIGHT to offset 2. This differs
		/// from the effect positions above, where LEFT is offset 0.
		/// </summary>
		public const		int		SCRIPT_CHARACTER_NAME_POSITION_AUTO		=1200000000;
		public const		int		SCRIPT_CHARACTER_NAME_POSITION_LEFT		=1200000001;
		public const		int		SCRIPT_CHARACTER_NAME_POSITION_RIGHT	=1200000002;

		/// <summary>
		/// Apart from aliases, the skill values are unique from 0 to 91. Aliases reuse an earlier
		/// value: Heal, HealHp, HealAll, HitPointRecovery and AllRecovery all equal StaminaRecovery
		/// (1), Kunai equals ContinuousKunai (8) and TwinKunai equals PluralKunai (9). Because of
		/// this, a switch cannot list both Heal and StaminaRecovery as cases. Turning the value 1
		/// into text may give any of its six names.
		/// </summary>
		public enum ActiveSkill
		{
			None = 0,
			StaminaRecovery = 1,
			Revival = 2,
			ThrowingKnifeContinuous = 3,
			ThrowingKnifePlural = 4,
			SwordDrawing = 5,
			SwordContinuous = 6,
			SwordRightUnder = 7,
			ContinuousKunai = 8,
			PluralKunai = 9,
			FirelockWideRange = 10,
			FirelockDPIgnore = 11,
			BurningArrowWhole = 12,
			TargetSammons = 13,
			StageQuake = 14,
			Artillery = 15,
			DeadlyBlow = 16,
			SatAttackFumisuki = 17,
			ForwardAndBackwardAttackSuntetsu = 18,
			JumpAttackTessousekkon = 19,
			BigRockBreakAttack = 20,
			NONE = None,
			HitPointRecovery = StaminaRecovery,
			AllRecovery = StaminaRecovery,
			Kunai = ContinuousKunai,
			TwinKunai = PluralKunai,
			REVIVE = Revival,
			Heal = StaminaRecovery,
			HealHp = StaminaRecovery,
			HealAll = StaminaRecovery,
			MoonBreak = 21,
			WeakPointCover = 22,
			/// <summary>
			/// Names that differ only in letter case are separate members with separate numbers:
			/// RANDOM is 23 but Random is 30, and GRENADE is 29 but Grenade is 32. The exact
			/// spelling decides the value, and a lookup that ignores case cannot tell these pairs
			/// apart.
			/// </summary>
			RANDOM = 23,
			SMITE = 24,
			UPPER = 25,
			MONSTER_X = 26,
			ARROW_BOW = 27,
			GUN_5 = 28,
			GRENADE = 29,
			Random = 30,
			Siphon = 31,
			Grenade = 32,
			Smash = 33,
			Hammer = 34,
			BlackDeath = 35,
			BlueDeath = 36,
			ThunderBlast = 37,
			BackAttack = 38,
			Berserk = 39,
			Item = 40,
			EnemyCountDown = 41,
			LoadPlayerRecover = 42,
			EnemyConfuse = 43,
			yukkuri_ouhurei = 44,
			dm4m_simple = 45,
			hoshi_no_ame = 46,
			danmaku_kekkai = 47,
			hale = 48,
			kaidou_kiyouko = 49,
			mottyatattcha = 50,
			gin_neko_slider = 51,
			mike_q = 52,
			jotou_no_zuzaki = 53,
			mahou_tsukai = 54,
			sarori = 55,
			gin_gosan_chen = 56,
			kitsune_bi = 57,
			tsunaide = 58,
			yuki_onna = 59,
			kaze_kiri = 60,
			boost = 61,
			materia_sokushi = 62,
			famicom_pulldown = 63,
			majikakaru = 64,
			kasou_no_sisin = 65,
			gonzales_lightwing = 66,
			kokoro_sansui = 67,
			ABSORPTION_OF_HITPOINT = 68,
			CAUSE_CONFUSION = 69,
			ASSIST_DYING_ESCAPE_RESURRECTION = 70,
			ASSIST_GUARD_AND_MOVE_EFFECT = 71,
			ASSIST_GUARD_AND_MOVE_EFFECT_SPOT = 72,
			ASSIST_RANDOM_FOLLOWING_EFFECT = 73,
			ATTACK_CONFUSE = 74,
			HIT_STOP = 75,
			ZTORM = 76,
			DEFENSE_DOWN = 77,
			PIERCE = 78,
			ULTIMATE_BULLET1 = 79,
			BULLET_RAIN = 80,
			MILITARY = 81,
			TORNADO = 82,
			IMPACT = 83,
			SONIC_REAVER1 = 84,
			SONIC_REAVER2 = 85,
			GREASE = 86,
			CLONE = 87,
			WIND_BLADE = 88,
			Defeat = 89,
			AllPhysicalUp = 90,
			/// <summary>
			/// HpDamage (91) is the highest skill value, so a new skill takes 92 to stay unique.
			/// </summary>
			HpDamage = 91,
		}

		/// <summary>
		/// AdvertiseType and MovieAdvertiseType hold the same two values, 0 and 1. They are
		/// distinct types, so comparing one with the other needs an explicit cast.
		/// </summary>
		public enum AdvertiseType
		{
			None = 0,
			Adfurikun = 1,
		}

		/// <summary>
		/// Default(AreaType) is MainScenario (0), so an unset field reads as the main scenario.
		/// </summary>
		public enum AreaType
		{
			MainScenario = 0,
			SubScenario = 1,
			Event = 2,
			TrainingPlace = 3,
		}

		public enum AreaViewPeriodType
		{
			Normal = 0,
			DayOfTheWeek = 1,
			Period = 2
		}

		/// <summary>
		/// Only three values exist. Forward is Single (0), and both Near and LINE are Multiple (1).
		/// </summary>
		public enum AttackRange
		{
			Single = 0,
			Multiple = 1,
			All = 2,
			Forward = Single,
			Near = Multiple,
			LINE = Multiple,
		}

		/// <summary>
		/// Only four distinct values exist: Body (0) has nine names, Throw (1) has five, and WAIT
		/// (2) and Direct (3) have one each. Here Melee and MELEE are the same value, unlike the
		/// case-only pairs in ActiveSkill.
		/// </summary>
		public enum AttackType
		{
			Body = 0,
			Throw = 1,
			FRIEND = Body,
			Near = Body,
			APART = Throw,
			Melee = Body,
			Range = Throw,
			Attack = Body,
			StraightMove = Body,
			Long = Throw,
			Short = Body,
			SHOT_MOTION = Throw,
			MELEE = Body,
			NORMAL = Body,
			WAIT = 2,
			Direct = 3,
		}

		/// <summary>
		/// None and UNSET are -1, and the four real values are Type1 to Type4 (0 to 3), each
		/// reached through several naming schemes. Water and Wind are both Type2 (1), and Leaf and
		/// Darkness are both Type3 (2), so these pairs cannot be told apart at run time.
		/// Default(Attribute) is Type1, not None, so a zero-initialized field reads as Earth, STONE
		/// or A unless it is set to None explicitly.
		/// </summary>
		public enum Attribute
		{
			None = -1,
			Type1 = 0,
			Type2 = 1,
			Type3 = 2,
			Type4 = 3,
			UNSET = None,
			Fire = Type4,
			Water = Type2,
			Leaf = Type3,
			Earth = Type1,
			Wind = Type2,
			Darkness = Type3,
			A = Type1,
			D = Type2,
			P = Type3,
			A__D__P = Type4,
			Janken = Type1,
			Scissors = Type2,
			Paper = Type3,
			All = Type4,
			STONE = Type1,
			SCISSORS = Type2,
			PAPER = Type3,
			ALL = Type4,
		}

		/// <summary>
		/// TypeN equals N - 1, from Type1 (0) to Type10 (9). Normal, AA, nyagari, Small and A all
		/// equal Type1.
		/// </summary>
		public enum BodyType
		{
			Type1 = 0,
			Type2 = 1,
			Type3 = 2,
			Type4 = 3,
			Type5 = 4,
			Type6 = 5,
			Type7 = 6,
			Type8 = 7,
			Type9 = 8,
			Type10 = 9,
			Normal = Type1,
			AA = Type1,
			nyagari = Type1,
			Small = Type1,
			A = Type1,
		}

		/// <summary>
		/// NONE is -1 and the categories are 1 to 7, so a zero-initialized int matches neither NONE
		/// nor any category. SMALL_CATEGORY below uses the same layout.
		/// </summary>
		public const int LARGE_CATEGORY_NONE = -1;
		public const int LARGE_CATEGORY_1 = 1;
		public const int LARGE_CATEGORY_2 = 2;
		public const int LARGE_CATEGORY_3 = 3;
		public const int LARGE_CATEGORY_4 = 4;
		public const int LARGE_CATEGORY_5 = 5;
		public const int LARGE_CATEGORY_6 = 6;
		public const int LARGE_CATEGORY_7 = 7;

		public enum CharaDropDownType
		{
			ItFellNot = 0,
			DropDown = 1,
		}

		/// <summary>
		/// UNSET (-1) is declared last, but default(ClothesType) is Uniform (0), not UNSET.
		/// </summary>
		public enum ClothesType
		{
			Uniform = 0,
			Plain = 1,
			UNSET = -1,
		}

		public enum Committee
		{
			None = 0,
			Accounting = 1,
			Etiquette = 2,
			Books = 3,
			PhysicalEducation = 4,
			Health = 5,
			Tool = 6,
			Gunpowder = 7,
			Creature = 8,
			ClassPresident = 9,
		}

		/// <summary>
		/// Values start at 1, so default(ConsumptionType), which is 0, has no name. The upper-case
		/// names are aliases of the same three values.
		/// </summary>
		public enum ConsumptionType
		{
			Gold = 1,
			Coin = 2,
			Item = 3,
			GOLD = Gold,
			COIN = Coin,
			ITEM = Item,
		}

		/// <summary>
		/// Values run from 1 to 9, so 0 has no name. The second naming maps onto the first; for
		/// example, ThrowCnt equals StageChallengeCount (6), NoFaint equals NoDamage (8) and
		/// ActiveSkill equals TechniqueUsedCount (3). StaminaPresent (9) has no alias.
		/// </summary>
		public enum DailyMissionParamType
		{
			Kills = 1,
			BossKills = 2,
			TechniqueUsedCount = 3,
			CombinationUsedCount = 4,
			CheerCount = 5,
			StageChallengeCount = 6,
			StageClearCount = 7,
			NoDamage = 8,
			StaminaPresent = 9,
			TargetKill = Kills,
			TargetKillBoss = BossKills,
			ActiveSkill = TechniqueUsedCount,
			MultiAttack = CombinationUsedCount,
			LimitPower = CheerCount,
			ThrowCnt = StageChallengeCount,
			GameClear = StageClearCount,
			NoFaint = NoDamage,
		}

		/// <summary>
		/// Monday is 1 through Sunday 7, and None is -1, so 0 has no name. System.DayOfWeek numbers
		/// Sunday 0 to Saturday 6: Monday through Saturday match by cast, but Sunday must be mapped
		/// from 0 to 7 explicitly.
		/// </summary>
		public enum DayOfTheWeekType
		{
			None = -1,
			Monday = 1,
			Tuesday = 2,
			Wednesday = 3,
			Thursday = 4,
			Friday = 5,
			Saturday = 6,
			Sunday = 7,
		}

		public enum Direction
		{
			Up = 0,
			Left = 1,
			Right = 2,
			Down = 3,
		}

		public enum EffectiveRange
		{
			NONE = 0,
			When_Challenge = 1,
			FIRST_ONLY = When_Challenge,
		}

		/// <summary>
		/// APUpTarget (1) and DropUpTicket (2) have longer aliases, and APUpArea (3) has none.
		/// JointBattleEvent (4) and AddTicket (5) are new values, not aliases.
		/// </summary>
		public enum EventPassiveSkill
		{
			None = 0,
			APUpTarget = 1,
			DropUpTicket = 2,
			APUpArea = 3,
			AttackPointMagnification_StatusEvent = APUpTarget,
			DropRate = DropUpTicket,
			AttackPointMagnification_JointBattleEvent = 4,
			AttackPointMagnification_AddTicket = 5,
		}

		public enum FieldDataType
		{
			Int = 0,
			Long = 1,
			Float = 2,
			String = 3,
			Bool = 4,
			Date = 5,
		}

		/// <summary>
		/// The only member is 1, so default(GachaType), which is 0, has no name.
		/// </summary>
		public enum GachaType
		{
			TYPE_MULTI_USE = 1,
		}

		/// <summary>
		/// Coin is 0, so default(GachaMoneyType) is Coin, not None. RareCoin and RareGold refer to
		/// TYPE_PURCHASE_1 and TYPE_PURCHASE_2, which are declared after them. C# allows this
		/// within one enum, so RareCoin is 3 and RareGold is 4.
		/// </summary>
		public enum GachaMoneyType
		{
			None = -1,
			Coin = 0,
			Gold = 1,
			Ticket = 2,
			TYPE_GOLD = Gold,
			TYPE_COIN = Coin,
			TYPE_TICKET = Ticket,
			RareCoin = TYPE_PURCHASE_1,
			RareGold = TYPE_PURCHASE_2,
			TYPE_PURCHASE_1 = 3,
			TYPE_PURCHASE_2 = 4,
		}

		/// <summary>
		/// Default(GachaSoundType) is Normal (0), and TYPE_RARE is the same value as Premium (1).
		/// </summary>
		public enum GachaSoundType
		{
			None = -1,
			Normal = 0,
			Premium = 1,
			TYPE_NORMAL = Normal,
			TYPE_RARE = Premium,
		}

		/// <summary>
		/// Clear, DefeatEnemy and DefeatNumber are all TURN_LIMIT (7), and Endless equals SURVIVAL
		/// (1). A switch can therefore list only one name for each of these values.
		/// </summary>
		public enum GameClearType
		{
			WaveClear = 0,
			SURVIVAL = 1,
			Endless = SURVIVAL,
			Score1 = 2,
			Special = 3,
			EXPLORE = 4,
			QualityScore = 5,
			Score = 6,
			TURN_LIMIT = 7,
			Clear = TURN_LIMIT,
			DefeatEnemy = TURN_LIMIT,
			DefeatNumber = TURN_LIMIT,
			ATTACK_COUNT_DOWN = 8,
			Boss = 9,
			Mission = 10,
			STANDBY = 11,
			POINT_AND_LEVEL = 12,
		}

		/// <summary>
		/// Values run from 0 to 12. The first eight (0 to 7) also have upper-case aliases; the last
		/// five (8 to 12) exist only in upper case.
		/// </summary>
		public enum GameConstantType
		{
			StaminaRecoveryTime = 0,
			NumOfPresentStaminas = 1,
			PresentStaminaResetTime = 2,
			LoginBonusResetTime = 3,
			NumOfFriends = 4,
			NumOfGoldsRecoveryGuts = 5,
			DailyMissionResetTime = 6,
			NumOfCoinsRecoveryGuts = 7,
			NUM_OF_LOWEST_USE_GUTS = 8,
			ENEMY_DAMAGE_DECAY_RATE = 9,
			STAGE_FAILURE_CHARACTER_EXP_MAGNIFICATION = 10,
			STAGE_FAILURE_PLAYER_EXP_MAGNIFICATION = 11,
			EVENT_STAGE_FAILURE_PLAYER_EXP_MAGNIFICATION = 12,
			STAMINA_RECOVERY_TIME = StaminaRecoveryTime,
			NUM_OF_PRESENT_STAMINAS = NumOfPresentStaminas,
			PRESENT_STAMINA_RESET_TIME = PresentStaminaResetTime,
			LOGIN_BONUS_RESET_TIME = LoginBonusResetTime,
			NUM_OF_FRIENDS = NumOfFriends,
			NUM_OF_GOLDS_RECOVERY_GUTS = NumOfGoldsRecoveryGuts,
			DAILY_MISSION_RESET_TIME = DailyMissionResetTime,
			NUM_OF_COINS_RECOVERY_GUTS = NumOfCoinsRecoveryGuts,
		}

		/// <summary>
		/// GroupN equals N - 1, so Group13 is 12. None, UNSET, NULL and NONE are all -1.
		/// Default(Group) is Group1, not None.
		/// </summary>
		public enum Group
		{
			None = -1,
			Group1 = 0,
			Group2 = 1,
			Group3 = 2,
			Group4 = 3,
			Group5 = 4,
			Group6 = 5,
			Group7 = 6,
			Group8 = 7,
			Group9 = 8,
			Group10 = 9,
			Group11 = 10,
			Group12 = 11,
			Group13 = 12,
			UNSET = None,
			NULL = None,
			NONE = None,
		}

		/// <summary>
		/// Each value is rarity tier * 3 + speed, where speed is 0 for Early, 1 for Normal and 2
		/// for Slow, and the tier runs from Common (0) to URare (4). For example, NormalRare = 2 *
		/// 3 + 1 = 7, and value / 3 gives 2, the same number as Rarity.Rare.
		/// </summary>
		public enum GrowthType
		{
			EarlyCommon = 0,
			NormalCommon = 1,
			SlowCommon = 2,
			EarlyUncommon = 3,
			NormalUncommon = 4,
			SlowUncommon = 5,
			EarlyRare = 6,
			NormalRare = 7,
			SlowRare = 8,
			EarlySRare = 9,
			NormalSRare = 10,
			SlowSRare = 11,
			EarlyURare = 12,
			NormalURare = 13,
			SlowURare = 14,
		}

		/// <summary>
		/// Values run from 0 to 11. HitPointRecovery, Invalid, Attack and AttackRange are aliases
		/// of earlier members, not new values.
		/// </summary>
		public enum ItemAbility
		{
			TurnReset = 0,
			ImmediatelyReturn = 1,
			AttackPointUp = 2,
			AttackRangeUp = 3,
			DamageInvalid = 4,
			StaminaRecovery = 5,
			GachaTicket = 6,
			HitPointRecovery = StaminaRecovery,
			Invalid = DamageInvalid,
			Attack = AttackPointUp,
			AttackRange = AttackRangeUp,
			ScoreMagnification = 7,
			RECORD_TICKET = 8,
			RightPassion = 9,
			HelperAtkUp = 10,
			Coin = 11,
		}

		/// <summary>
		/// Values start at 1, so 0 has no name. POINT_CLOSE equals InGame (1) and SCORE_CLOSE
		/// equals GutsRecovery (2).
		/// </summary>
		public enum ItemType
		{
			InGame = 1,
			GutsRecovery = 2,
			GachaTicket = 3,
			POINT_CLOSE = InGame,
			SCORE_CLOSE = GutsRecovery,
		}

		/// <summary>
		/// Values run from 0 to 5, while MissionAcceptance runs from 1 to 6. A direct cast keeps
		/// the number, not the name: Match (0) becomes an unnamed MissionAcceptance 0, and Equal
		/// (1) becomes NotMatch.
		/// </summary>
		public enum LimitStageAcceptance
		{
			Match = 0,
			NotMatch = 1,
			LowerLimitOrExceeding = 2,
			LowerLimit = 3,
			UpperLimitOrLess = 4,
			UpperLimit = 5,
		}

		/// <summary>
		/// UNSET (-1) and None (0) are distinct values, and the default is None. Upper-case aliases
		/// cover 0 to 7. TotalPartyLevel (8), IndividualLevel (9) and NumberOfMembers (10) have no
		/// alias.
		/// </summary>
		public enum LimitStageType
		{
			UNSET = -1,
			None = 0,
			Character = 1,
			CategoryIndex = 2,
			Group = 3,
			Attribute = 4,
			WeaponType = 5,
			ClothesType = 6,
			Rarity = 7,
			TotalPartyLevel = 8,
			IndividualLevel = 9,
			NumberOfMembers = 10,
			NONE = None,
			CHARACTER_ID = Character,
			CATEGORY = CategoryIndex,
			GROUP_TYPE = Group,
			ATTRIBUTE = Attribute,
			WEAPON_TYPE = WeaponType,
			CLOTHES_TYPE = ClothesType,
			RARITY = Rarity,
		}

		/// <summary>
		/// Values run from 1 to 6, so 0 has no name. EqualAndThan is 3, Than is 4, EqualAndLess is
		/// 5 and Less is 6.
		/// </summary>
		public enum MissionAcceptance
		{
			Equal = 1,
			NotEqual = 2,
			GreaterThanOrEqual = 3,
			GreaterThan = 4,
			LessThanOrEqual = 5,
			LessThan = 6,
			EqualAndLess = LessThanOrEqual,
			Less = LessThan,
			EqualAndThan = GreaterThanOrEqual,
			Than = GreaterThan,
		}

		/// <summary>
		/// Values run from 1 to 24, and many members have a second name; for example,
		/// SPECIFIC_CHARACTER equals CharaType (4) and LimitPower equals Cheers (17). Score (24) is
		/// the highest value.
		/// </summary>
		public enum MissionParamType
		{
			Turns = 1,
			Damages = 2,
			ClearStages = 3,
			CharaType = 4,
			WeponType = 5,
			GradeType = 6,
			Clothes = 7,
			TargetsAllClear = 8,
			NumberOfPeople = 9,
			NoneStamina = 10,
			Skills = 11,
			ComboNumber = 12,
			ComboCount = 13,
			CombinationUsed = 14,
			Continue = 15,
			Gimmicks = 16,
			Cheers = 17,
			FinishedByCheer = 18,
			SPECIFIC_CATEGORY = 19,
			NUM_QUEST_REWARD_COIN = 20,
			NUM_QUEST_REWARD_EXP = 21,
			NUM_RECOVER_POINT = 22,
			SPECIFIC_CHARACTER = CharaType,
			SPECIFIC_WEAPON_TYPE = WeponType,
			SPECIFIC_GROUP = GradeType,
			SPECIFIC_CLOTHES_TYPE = Clothes,
			AttackNum = Turns,
			TotalDamage = Damages,
			StageClear = ClearStages,
			ActiveSkill = Skills,
			OverPower = ComboNumber,
			CombinationAttack = CombinationUsed,
			GimmickAttack = Gimmicks,
			LimitPower = Cheers,
			RecoverCount = FinishedByCheer,
			CharacterDeath = 23,
			Score = 24,
		}

		public enum MissionResetTiming
		{
		}

		public enum MovieAdvertiseType
		{
			None = 0,
			Adfurikun = 1,
			ADFURIKUN_MOVIE = Adfurikun,
		}

		/// <summary>
		/// Values 0 to 51 are unique. The long AttackPointMagnification_ and similar names declared
		/// before EnemyCountDown are aliases of values 1 to 17; for example, _Self equals
		/// APUpCharacter (3), and CriticalProbability_Attack_Boss equals CriticalUp (1).
		/// EmoteRecover (51) is the highest value.
		/// </summary>
		public enum PassiveSkill
		{
			None = 0,
			CriticalUp = 1,
			APUpAttribute = 2,
			APUpCharacter = 3,
			APUpStage = 4,
			APUpTarget = 5,
			APUpGroup = 6,
			APUpAllCharacter = 7,
			DamageInvalid = 8,
			ExpUp = 9,
			CoinUp = 10,
			AttributeReduce = 11,
			HoldOutAgainst = 12,
			CriticalUpPinch = 13,
			ChaseProbability = 14,
			Chase = 15,
			DamageUpgimmick = 16,
			APUpCommittee = 17,
			AttackPointMagnification_Self = APUpCharacter,
			AttackPointMagnification_OneAttribute = APUpAttribute,
			AttackPointMagnification_SameCommitteeEvent = APUpCommittee,
			AttackPointMagnification_SameTypeMapEvent = APUpStage,
			AttackPointMagnification_SameClassEvent = APUpGroup,
			AttackPointMagnification_Anything = APUpAllCharacter,
			DamageInvalidCount = DamageInvalid,
			EarnedExpMagnification = ExpUp,
			CoinMagnification = CoinUp,
			HoldOutCount = HoldOutAgainst,
			CriticalProbability_Attack_Boss = CriticalUp,
			ChaseProbability_Boss = ChaseProbability,
			GimmickDamageMagnification = DamageUpgimmick,
			EnemyCountDown = 18,
			AttributeUp = 19,
			Revenge = 20,
			AttackPointMagnification_WaveMatchHitProbability = 21,
			AttributeRevisePoint = 22,
			ChaseProbability_BossAI = 23,
			AttackPointMagnification_LoadCommittee = 24,
			DamageInvalidProbability = 25,
			CounterProbability = 26,
			AttackPointMagnification_EnemyKindNumber = 27,
			DrainHitPointProbability_UseEnemy = 28,
			ConfuseProbability_UseEnemy = 29,
			DamageCutProbability_GimmickEffect = 30,
			ClearCountDown = 31,
			AttackPointMagnification_WeaponType = 32,
			AttackPointMagnification_OneSelectTypeEvent = 33,
			ChaseProbability_Boss2 = 34,
			ExpMagnification_LoadItems = 35,
			ClearEnemy = 36,
			HighEnemyFainting = 37,
			EnemyAilmentRecover = 38,
			mini_koumori = 39,
			kyouron_siteitai = 40,
			ATTACK_ENHANCEMENT_IF_IN_SAME_WAVE = 41,
			COUNTER_ATTACK = 42,
			ABSORPTION_OF_HITPOINT = 43,
			CONFUSION_ATTACK = 44,
			ATK_AP_UEP_CHANGE_BY_OD = 45,
			Berserk = 46,
			BoatHpRecover = 47,
			HpRecover = 48,
			AilmentRecover = 49,
			HpCritical = 50,
			EmoteRecover = 51,
		}

		/// <summary>
		/// Values start at 1, so default(PlatformType), which is 0, is none of iOS, Android or
		/// Windows.
		/// </summary>
		public enum PlatformType
		{
			iOS = 1,
			Android = 2,
			Windows = 3,
			ANDROID = Android,
			I_PHONE = iOS,
		}

		/// <summary>
		/// Eight names share two values, and default(PossibleDecision) is Impossible (0). Here
		/// possible and Possible are the same value, 1.
		/// </summary>
		public enum PossibleDecision
		{
			Impossible = 0,
			possible = 1,
			POSSIBLE = possible,
			IMPOSSIBLE = Impossible,
			OK = possible,
			NG = Impossible,
			Possible = possible,
			Forbid = Impossible,
		}

		/// <summary>
		/// Presence is 0 and Absence is 1. This runs opposite to the usual convention of 1 meaning
		/// true, and the default is Presence.
		/// </summary>
		public enum PresenceOrAbsence
		{
			Presence = 0,
			Absence = 1,
			PRESENCE = Presence,
			ABSENCE = Absence,
		}

		/// <summary>
		/// None and UNSET are -1, and the tiers run from Common (0) to URare (4). Each tier has
		/// several aliases; for example, EPIC, SR and TypeSR all equal SRare (3).
		/// </summary>
		public enum Rarity
		{
			None = -1,
			Common = 0,
			Uncommon = 1,
			Rare = 2,
			SRare = 3,
			URare = 4,
			UNSET = None,
			SR = SRare,
			D = Common,
			TypeN = Common,
			TypeR = Uncommon,
			TypeRA = Rare,
			TypeSR = SRare,
			TypeSP = URare,
			COMMON = Common,
			UNCOMMON = Uncommon,
			RARE = Rare,
			EPIC = SRare,
			LEGENDARY = URare,
		}

		/// <summary>
		/// Values run from 1 to 12, so 0 has no name. Fish equals Character (1), TreasureBox equals
		/// Item (2), and MANI equals Coin (3).
		/// </summary>
		public enum RewardType
		{
			Character = 1,
			Item = 2,
			Coin = 3,
			Gold = 4,
			Stamina = 5,
			Gacha = 6,
			ITEM = Item,
			COIN = Coin,
			TreasureBox = Item,
			GOLD = Gold,
			Fish = Character,
			STAMINA = Stamina,
			Fart = 7,
			RB = 8,
			BRAVE = 9,
			GDO = 10,
			SICK_ROOM = 11,
			EXPERIENCE_COUNT = 12,
			MANI = Coin,
		}

		public const int SMALL_CATEGORY_NONE = -1;
		public const int SMALL_CATEGORY_1 = 1;
		public const int SMALL_CATEGORY_2 = 2;
		public const int SMALL_CATEGORY_3 = 3;
		public const int SMALL_CATEGORY_4 = 4;
		public const int SMALL_CATEGORY_5 = 5;
		public const int SMALL_CATEGORY_6 = 6;
		public const int SMALL_CATEGORY_7 = 7;

		/// <summary>
		/// The seventeen score kinds run from 0 to 16 with no aliases.
		/// </summary>
		public enum ScoreType
		{
			DelEnemyNum = 0,
			ChangeWave = 1,
			ChangeAllWave = 2,
			DelBossNum = 3,
			DelAllEnemy = 4,
			NoJoin = 5,
			RemainTurn = 6,
			BundPower = 7,
			OneShotDelNum = 8,
			ChainAnktNum = 9,
			CombNum = 10,
			NoDamageAllWave = 11,
			NoDamageWave = 12,
			ResurveAllWave = 13,
			GimmickUse = 14,
			DelAllDamage = 15,
			WaveCancelNum = 16,
		}

		/// <summary>
		/// Default(StageType) is Waterside (0), not None.
		/// </summary>
		public enum StageType
		{
			None = -1,
			Waterside = 0,
			Sea = 1,
		}

		public enum TargetAttackPattern
		{
			Probability = 0,
			StaminaLow = 1,
			PROBABILITY = Probability,
			HP_RATE = StaminaLow,
		}

		public enum TargetHabitation
		{
			Land = 0,
			Water = 1,
			Sky = 2,
			SKY = Sky,
			GROUND = Land,
		}

		/// <summary>
		/// Default(TargetType) is Animal (0), not None.
		/// </summary>
		public enum TargetType
		{
			None = -1,
			Animal = 0,
			Bird = 1,
			Ninja = 2,
			CHASE = 3,
		}


		/// <summary>
		/// SINE refers to Homing, which is declared after it, so SINE is 2. LINE and Horizontal
		/// equal Straight (0), and Thrown, Spline and PARABOLA equal Curve (1).
		/// </summary>
		public enum TrajectoryType
		{
			Straight = 0,
			Curve = 1,
			Thrown = Curve,
			Spline = Curve,
			LINE = Straight,
			PARABOLA = Curve,
			SINE = Homing,
			Horizontal = Straight,
			Homing = 2,
		}

		/// <summary>
		/// Silver equals Default (0), not a value of its own. Heavy and GoldMouth equal Gold (1).
		/// None (-1) is declared last, and the default is Default.
		/// </summary>
		public enum TreasureBoxType
		{
			Default = 0,
			Gold = 1,
			Heavy = Gold,
			Simple = Default,
			Normal = Default,
			NORMAL = Default,
			Silver = Default,
			GoldMouth = Gold,
			None = -1,
		}

		public enum TutorialType
		{
			None = -1,
			Dialog = 0,
			Script = 1,
			WindowDoiNormal = 2,
		}
		
		/// <summary>
		/// Each id's number in its name equals its value. The ids run from 1 to 100 without gaps,
		/// and 500 stands alone.
		/// </summary>
		public const int TUTORIAL_ID_001 = 1;
		public const int TUTORIAL_ID_002 = 2;
		public const int TUTORIAL_ID_003 = 3;
		public const int TUTORIAL_ID_004 = 4;
		public const int TUTORIAL_ID_005 = 5;
		public const int TUTORIAL_ID_006 = 6;
		public const int TUTORIAL_ID_007 = 7;
		public const int TUTORIAL_ID_008 = 8;
		public const int TUTORIAL_ID_009 = 9;
		public const int TUTORIAL_ID_010 = 10;
		public const int TUTORIAL_ID_011 = 11;
		public const int TUTORIAL_ID_012 = 12;
		public const int TUTORIAL_ID_013 = 13;
		public const int TUTORIAL_ID_014 = 14;
		public const int TUTORIAL_ID_015 = 15;
		public const int TUTORIAL_ID_016 = 16;
		public const int TUTORIAL_ID_017 = 17;
		public const int TUTORIAL_ID_018 = 18;
		public const int TUTORIAL_ID_019 = 19;
		public const int TUTORIAL_ID_020 = 20;
		public const int TUTORIAL_ID_021 = 21;
		public const int TUTORIAL_ID_022 = 22;
		public const int TUTORIAL_ID_023 = 23;
		public const int TUTORIAL_ID_024 = 24;
		public const int TUTORIAL_ID_025 = 25;
		public const int TUTORIAL_ID_026 = 26;
		public const int TUTORIAL_ID_027 = 27;
		public const int TUTORIAL_ID_028 = 28;
		public const int TUTORIAL_ID_029 = 29;
		public const int TUTORIAL_ID_030 = 30;
		public const int TUTORIAL_ID_031 = 31;
		public const int TUTORIAL_ID_032 = 32;
		public const int TUTORIAL_ID_033 = 33;
		public const int TUTORIAL_ID_034 = 34;
		public const int TUTORIAL_ID_035 = 35;
		public const int TUTORIAL_ID_036 = 36;
		public const int TUTORIAL_ID_037 = 37;
		public const int TUTORIAL_ID_038 = 38;
		public const int TUTORIAL_ID_039 = 39;
		public const int TUTORIAL_ID_040 = 40;
		public const int TUTORIAL_ID_041 = 41;
		public const int TUTORIAL_ID_042 = 42;
		public const int TUTORIAL_ID_043 = 43;
		public const int TUTORIAL_ID_044 = 44;
		public const int TUTORIAL_ID_045 = 45;
		public const int TUTORIAL_ID_046 = 46;
		public const int TUTORIAL_ID_047 = 47;
		public const int TUTORIAL_ID_048 = 48;
		public const int TUTORIAL_ID_049 = 49;
		public const int TUTORIAL_ID_050 = 50;
		public const int TUTORIAL_ID_051 = 51;
		public const int TUTORIAL_ID_052 = 52;
		public const int TUTORIAL_ID_053 = 53;
		public const int TUTORIAL_ID_054 = 54;
		public const int TUTORIAL_ID_055 = 55;
		public const int TUTORIAL_ID_056 = 56;
		public const int TUTORIAL_ID_057 = 57;
		public const int TUTORIAL_ID_058 = 58;
		public const int TUTORIAL_ID_059 = 59;
		public const int TUTORIAL_ID_060 = 60;
		public const int TUTORIAL_ID_061 = 61;
		public const int TUTORIAL_ID_062 = 62;
		public const int TUTORIAL_ID_063 = 63;
		public const int TUTORIAL_ID_064 = 64;
		public const int TUTORIAL_ID_065 = 65;
		public const int TUTORIAL_ID_066 = 66;
		public const int TUTORIAL_ID_067 = 67;
		public const int TUTORIAL_ID_068 = 68;
		public const int TUTORIAL_ID_069 = 69;
		public const int TUTORIAL_ID_070 = 70;
		public const int TUTORIAL_ID_071 = 71;
		public const int TUTORIAL_ID_072 = 72;
		public const int TUTORIAL_ID_073 = 73;
		public const int TUTORIAL_ID_074 = 74;
		public const int TUTORIAL_ID_075 = 75;
		public const int TUTORIAL_ID_076 = 76;
		public const int TUTORIAL_ID_077 = 77;
		public const int TUTORIAL_ID_078 = 78;
		public const int TUTORIAL_ID_079 = 79;
		public const int TUTORIAL_ID_080 = 80;
		public const int TUTORIAL_ID_081 = 81;
		public const int TUTORIAL_ID_082 = 82;
		public const int TUTORIAL_ID_083 = 83;
		public const int TUTORIAL_ID_084 = 84;
		public const int TUTORIAL_ID_085 = 85;
		public const int TUTORIAL_ID_086 = 86;
		public const int TUTORIAL_ID_087 = 87;
		public const int TUTORIAL_ID_088 = 88;
		public const int TUTORIAL_ID_089 = 89;
		public const int TUTORIAL_ID_090 = 90;
		public const int TUTORIAL_ID_091 = 91;
		public const int TUTORIAL_ID_092 = 92;
		public const int TUTORIAL_ID_093 = 93;
		public const int TUTORIAL_ID_094 = 94;
		public const int TUTORIAL_ID_095 = 95;
		public const int TUTORIAL_ID_096 = 96;
		public const int TUTORIAL_ID_097 = 97;
		public const int TUTORIAL_ID_098 = 98;
		public const int TUTORIAL_ID_099 = 99;
		public const int TUTORIAL_ID_100 = 100;
		public const int TUTORIAL_ID_500 = 500;

		/// <summary>
		/// Values run from 1 to 4, so 0 has no name. NORMAL, BELOW and RANGED equal Jump (1), BACK
		/// and ADJUSTED_SPOT equal Horizontal (2), and UP equals Still (3).
		/// </summary>
		public enum WeaponAttackType
		{
			Jump = 1,
			Horizontal = 2,
			Still = 3,
			NORMAL = Jump,
			BELOW = Jump,
			BACK = Horizontal,
			UP = Still,
			RANGED = Jump,
			ADJUSTED_SPOT = Horizontal,
			FRONT = 4,
		}

		/// <summary>
		/// Only two values exist: Odd equals Lodge (1), and every other alias equals Penetrate (0).
		/// </summary>
		public enum WeaponProperty
		{
			Penetrate = 0,
			Lodge = 1,
			Normal = Penetrate,
			Physics = Penetrate,
			Odd = Lodge,
			atari = Penetrate,
			Physical = Penetrate,
			SHOT = Penetrate,
			ATTACK = Penetrate,
			RESPENCT = Penetrate,
			Upward = Penetrate,
		}

		/// <summary>
		/// Values run from -1 to 30. HANDGUN, SHOTGUN and SNIPER_RIFLE all equal Firelock (4), and
		/// Shuriken and THROW equal ThrowingKnife (0). Default(WeaponType) is ThrowingKnife, not
		/// None, and Invalid, invalid, UNKNOWN and Undefined all equal None (-1).
		/// </summary>
		public enum WeaponType
		{
			None = -1,
			ThrowingKnife = 0,
			ThrowingKnifeLineCircle = 1,
			Sword = 2,
			Kunai = 3,
			Firelock = 4,
			BurningArrow = 5,
			Jump = 6,
			Bite = 7,
			Peck = 8,
			Scratch = 9,
			Tackle = 10,
			Bow = 11,
			Fumisuki = 12,
			Suntetsu = 13,
			TetsusoSetsuKon = 14,
			UNSET = None,
			UNKNOWN = None,
			HANDGUN = Firelock,
			SHOTGUN = Firelock,
			BOW = Bow,
			SNIPER_RIFLE = Firelock,
			Invalid = None,
			invalid = None,
			Yumi = Bow,
			Shuriken = ThrowingKnife,
			THROW = ThrowingKnife,
			NONE = None,
			SWORD = Sword,
			TACKLE = Tackle,
			PECK = Peck,
			Undefined = None,
			FLYING = 15,
			EXPLOSION = 16,
			Gimmick = 17,
			beam_ufo_1 = 18,
			beam_ufo_2 = 19,
			cfbullet_shei_get = 20,
			MAGIC = 21,
			BOMB = 22,
			ROCK = 23,
			PROMINENCE = 24,
			KICK = 25,
			PUNCH = 26,
			Special = 27,
			Martial = 28,
			Science = 29,
			Unexplained = 30,
		}

		/// <summary>
		/// Both constants are 6 but are declared separately, so changing one leaves the other at 6.
		/// </summary>
		public const int TEAM_NUM = 6;
		public const int OPERATIONAL_TEAM_MEMBER_NUM = 6;
		/// <summary>
		/// These casts take their numbers from RewardType (1, 2 and 3), so a change there reaches
		/// these constants on the next compile.
		/// </summary>
		public const int REWARD_TYPE_CHARACTER = (int)RewardType.Character;
		public const int REWARD_TYPE_ITEM = (int)RewardType.Item;
		public const int REWARD_TYPE_COIN = (int)RewardType.Coin;

		public enum DropItemType
		{
			Ticket = RewardType.Item,
		}

		/// <summary>
		/// Holds two integer constants, 8 and 15, which UnityLayer below reuses.
		/// </summary>
		public class RenderTarget
		{
			public const int GAME_OBJECT_ATTACK = 8;
			public const int GAME_OBJECT_FRONT = 15;
		}

		/// <summary>
		/// The values come from RenderTarget: Game is 8 and GameForeground is 15. Changing a
		/// RenderTarget constant therefore changes these too. Used as Unity layer indices, which
		/// must lie in 0 to 31, their mask bits are 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 15 = 32768.
		/// </summary>
		public enum UnityLayer
		{
			Game = RenderTarget.GAME_OBJECT_ATTACK,
			GameForeground = RenderTarget.GAME_OBJECT_FRONT,
		}
	}
}
