/*
 * Holds the achievement id constants and the threshold tables that the unlock checks read. The
 * grouped arrays come in pairs: the check loops over an id array and reads the same index in its
 * matching "Required" array, so both arrays in a pair must stay the same length and order.
 * ListRequire is read by achievement id minus one, so its position 0 belongs to id 1.
 */
using UnityEngine;

namespace TienLen
{
	public static class GameIds
	{
		public class Achievements
		{
			public const int DanhBaiViDamMe = 14;
			public const int DenNhuQua = 15;
			public const int DenNhuChoMuc = 16;
			public const int VuaHeoToc = 17;
			public const int ThanhNienCanMan = 18;
			public const int NhaKinhDoanhTaiBa = 19;
			public const int LamGiauKhongKho = 20;
			public const int TyPhuDoLa = 21;
			public const int TienNhieuNhuRac = 22;
			
			/// <summary>
			/// Contains every achievement id from 1 to 33 exactly once, in a fixed order instead of
			/// numeric order.
			/// </summary>
			public static readonly int[] ListSorting = new int[] {
	            6,
	            5,
	            4,
	            3,
	            2,
	            1,
	            32,
	            30,
	            33,
	            28,
	            31,
	            29,
	            27,
	            19,
	            21,
	            22,
	            20,
	            13,
	            12,
	            11,
	            10,
	            9,
	            8,
	            7,
	            26,
	            25,
	            24,
	            23,
	            18,
	            17,
	            16,
	            15,
	            14
	        };
			/// <summary>
			/// Indexed by id minus one and read by UnlockAchievementWithoutNoti. For example, id 14
			/// reads position 13, which is 500, the same value as DanhBaiViDamMeRequired; id 1
			/// reads position 0, which is 3.
			/// </summary>
			public static readonly int[] ListRequire = new int[] {
	            3,
	            5,
	            10,
	            20,
	            30,
	            50,
	            10,
	            20,
	            50,
				77,
	            100,
	            200,
	            500,
				500,
	            2,
	            5,
	            10,
				200,
				20000,
				100,
     			22000,
				1000,
	            3,
	            5,
	            10,
	            20,
				10,
				100,
				20,
				1000,
				50,
				10000,
				200
	        };

			/// <summary>
			/// Single thresholds for the one-off achievements, compared with &gt;= in
			/// UnlockProgressBasedAchievements.
			/// </summary>
			public static readonly int DanhBaiViDamMeRequired = 500;
			public static readonly int DenNhuQuaRequired = 2;
			public static readonly int DenNhuChoMucRequired = 5;
			public static readonly int VuaHeoTocRequired = 10;
			public static readonly int ThanhNienCanManRequired = 200;
			public static readonly int NhaKinhDoanhRequired = 20000;
			public static readonly int LamGiauKhongKhoRequired = 100;
			public static readonly int TyPhuDoLaRequired = 22000;
			public static readonly int TienNhieuNhuRacRequired = 1000;
			
			/// <summary>
			/// Paired with DocCoCauBai by index: a win streak of 10 meets the first three entries
			/// (3, 5, 10) and so unlocks ids 1, 2 and 3.
			/// </summary>
			public static readonly int[] DocCoCauBaiRequired = new int[] {3,5,10,20,30,50};
			public static readonly int[] DocCoCauBai = new int[] {1,2,3,4,5,6};
			
			/// <summary>
			/// Paired with SoVanThang by index. With 50 first places, the first three thresholds
			/// (10, 20, 50) are met, which unlocks ids 27, 29 and 31.
			/// </summary>
			public static readonly int[] SoVanThangRequired = new int[] {10,20,50,100,200,1000,10000};
			public static readonly int[] SoVanThang = new int[] {27,29,31,28,33,30,32};
			
			/// <summary>
			/// Paired with DocCoCauThang by index and compared against the losing streak, not the
			/// win streak.
			/// </summary>
			public static readonly int[] DocCoCauThangRequired = new int[] {3,5,10,20};
			public static readonly int[] DocCoCauThang = new int[] {23,24,25,26};
			
			/// <summary>
			/// Paired with ThanhChatHeo by index. Each id in ThanhChatHeo also receives every
			/// chặt-heo increment from GameProgress.
			/// </summary>
			public static readonly int[] ThanhChatHeoRequired = new int[] {10,20,50,77,100,200,500};
			public static readonly int[] ThanhChatHeo = new int[] {7,8,9,10,11,12,13};
		}
	}
}
