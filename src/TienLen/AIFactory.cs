/*
 * Picks AI personalities by name. _xepHangAi lists five names, and AIGenerateFromLevel and
 * AIGenerateFromIndex map a number to one of them. SinhAI turns a name into the matching
 * AITheHeMoi subclass, falling back to the base AITheHeMoi for "default" or any unknown name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TienLen
{
    public class AIFactory
    {
        private static string[] _xepHangAi =
        { "default", "yen", "dollar", "dong", "franc" };
        /// <summary>
        /// Each value is an index into _xepHangAi, so entries 2, 3 and 4 mean "dollar", "dong" and
        /// "franc".
        /// </summary>
        private static int[] _aiIndex =
            {
                2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,
                3,2,2,2,2,3,3,3,3,
                4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,
                4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,
                4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,
                4,4,4,4,4,4,4
            };
        public static AITheHeMoi SinhAI(int indexPlayer, string name, float thoiGianMax, Enviroment context, List<int> dsHienTai)
        {
            switch (name)
            {
                case "dollar":
                    return new AITheHeMoi_Dollar(indexPlayer, thoiGianMax, context, dsHienTai);
                case "yen":
                    return new AITheHeMoi_Yen(indexPlayer, thoiGianMax, context, dsHienTai);
                case "dong":
                    return new AITheHeMoi_Dong(indexPlayer, thoiGianMax, context, dsHienTai);
                case "franc":
                    return new AITheHeMoi_Franc(indexPlayer, thoiGianMax, context, dsHienTai);
                default:
                    break;
            }
            return new AITheHeMoi(indexPlayer, thoiGianMax, context, dsHienTai);
        }

        public static string AIGenerateFromLevel(int level)
        {
            if (level < 0)
            {
                return _xepHangAi[0];
            }
            // The int Random.Range excludes its maximum, so index is level or level + 1. Level 3
            // gives "dong" or "franc", and level 4 gives "franc" either way after clamping.
            int index = Random.Range(level, level + 2);
            if (index >= _xepHangAi.Length)
            {
                return _xepHangAi[_xepHangAi.Length - 1];
            }
            return _xepHangAi[index];
        }

        public static string AIGenerateFromIndex(int index)
        {
            // index must lie within _aiIndex or this throws IndexOutOfRangeException.
            return _xepHangAi[_aiIndex[index]];
        }
    }
}
