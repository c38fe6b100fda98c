/*
 * Shared sentinel constants, all -1, so comparisons cannot tell them apart.
 */
using UnityEngine;
using Evlelia;

namespace Evlelia
{
public class Types
{
	//定数宣言
	public const		int			UNSET				= -1;	 												// 無値を表す定数
	public const		int			UNUSE				= -1;													// 未使用を表す定数
	public const		int			ERROR				= -1;
}
}
