/*
 * Chooses a random emotion sprite for a game event. A static table, filled by the first
 * constructor, maps emotion keys to Resources folder paths. GetEmotionSprite turns the event's
 * action type and target into a list of candidate keys. GetSprite then picks one key at random,
 * loads every sprite under its path and returns one of them at random. Events with no mapped
 * candidates give an empty list and so a null sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CaldeLix
{
    public class Emotion
    {
        /// <summary>
        /// Shared by every instance and filled once. GetSprite reads it, so each key used in
        /// GetEmotionSprite must be registered here or the lookup throws KeyNotFoundException.
        /// </summary>
        static Dictionary<string, string> listUrlSprite = new Dictionary<string, string>();
        private GenderAI gender;

        public Emotion()
        {
            // Later instances see a non-empty table and return at once, since adding the same keys
            // again would throw ArgumentException.
            if (listUrlSprite.Count > 0) { return; }
            listUrlSprite.Add("cuoi_mim", "Emotion/Vui/cuoi_mim");
            listUrlSprite.Add("girl_smile", "Emotion/Vui/girl_smile");
            listUrlSprite.Add("nham_hiem", "Emotion/Vui/nham_hiem");
            listUrlSprite.Add("nhe_rang", "Emotion/Vui/nhe_rang");
            listUrlSprite.Add("troll", "Emotion/Vui/troll");
            listUrlSprite.Add("ye", "Emotion/Vui/ye");

            listUrlSprite.Add("clgv", "Emotion/Tuc/clgv");
            listUrlSprite.Add("dkm", "Emotion/Tuc/dkm");
            listUrlSprite.Add("fuck", "Emotion/Tuc/fuck");
            listUrlSprite.Add("hay_doi_day", "Emotion/Tuc/hay_doi_day");

            listUrlSprite.Add("o_o", "Emotion/NgacNhien/o_o");
            listUrlSprite.Add("what_the_fuck", "Emotion/NgacNhien/what_the_fuck");

            listUrlSprite.Add("ngu", "Emotion/CamLang/ngu");
            listUrlSprite.Add("nhin", "Emotion/CamLang/nhin");

            listUrlSprite.Add("meu", "Emotion/Buon/meu");
            listUrlSprite.Add("nan", "Emotion/Buon/nan");
        }

        public Sprite GetEmotionSprite(EventHit e)
        {
            // A null event yields null, the same result as an event with no mapped emotions.
            if (e == null) { return null; }
            List<string> emotionTypes = new List<string>();
            emotionTypes.Clear();
            // Any action type not matched below, and each type whose case only breaks, leaves the
            // list empty, so no sprite is shown.
            switch (e.type)
            {
                case ActionType.KinhNgac:
                    emotionTypes.Add("o_o");
                    emotionTypes.Add("what_the_fuck");
                    break;

                case ActionType.BaBichDanhTruoc:
                    break;

                case ActionType.NhatDanhTruoc:
                    break;

                case ActionType.ChoQua:
                    break;

                case ActionType.AnTrang:
                    // The target code picks the candidate set: 1 draws from the Vui keys, 2 draws
                    // from the Tuc keys plus what_the_fuck, and 3 or any other value adds none.
                    switch (e.target)
                    {
                        case 1:
                            emotionTypes.Clear();
                            emotionTypes.Add("ye");
                            emotionTypes.Add("troll");
                            emotionTypes.Add("nhe_rang");
                            emotionTypes.Add("nham_hiem");
                            break;

                        case 2:
                            emotionTypes.Clear();
                            emotionTypes.Add("what_the_fuck");
                            emotionTypes.Add("fuck");
                            emotionTypes.Add("hay_doi_day");
                            emotionTypes.Add("clgv");
                            break;

                        case 3:
                            break;
                    }
                    break;

                case ActionType.NanQua:
                    // Only target 1 adds candidates here; every other target leaves the list
                    // empty.
                    switch (e.target)
                    {
                        case 1:
                            emotionTypes.Clear();
                            emotionTypes.Add("nan");
                            emotionTypes.Add("meu");
                            emotionTypes.Add("nhin");
                            break;

                        case 2:
                            break;

                        case 3:
                            break;
                    }
                    break;

                case ActionType.ChatBaiDe:
                    // Target 2 mixes keys from four folders, so one such event can show any of six
                    // different reactions.
                    switch (e.target)
                    {
                        case 1:
                            emotionTypes.Clear();
                            emotionTypes.Add("troll");
                            emotionTypes.Add("nham_hiem");
                            break;

                        case 2:
                            emotionTypes.Clear();
                            emotionTypes.Add("clgv");
                            emotionTypes.Add("fuck");
                            emotionTypes.Add("hay_doi_day");
                            emotionTypes.Add("meu");
                            emotionTypes.Add("nhin");
                            emotionTypes.Add("what_the_fuck");
                            break;

                        case 3:
                            break;
                    }
                    break;

                case ActionType.ThoiHang:
                    // Target 1 uses the same keys as target 2 of the ChatHang group below, and
                    // target 2 uses target 1's keys from that group with nhe_rang added.
                    switch (e.target)
                    {
                        case 1:
                            emotionTypes.Clear();
                            emotionTypes.Add("what_the_fuck");
                            emotionTypes.Add("clgv");
                            emotionTypes.Add("meu");
                            break;

                        case 2:
                            emotionTypes.Clear();
                            emotionTypes.Add("ye");
                            emotionTypes.Add("troll");
                            emotionTypes.Add("nham_hiem");
                            emotionTypes.Add("nhe_rang");
                            break;

                        case 3:
                            break;
                    }
                    break;

                case ActionType.ChatHang:
                case ActionType.ChatHangDe:
                case ActionType.DotCong:
                    // These three action types share one table, the only one here where target 3
                    // also yields candidates.
                    switch (e.target)
                    {
                        case 1:
                            emotionTypes.Clear();
                            emotionTypes.Add("ye");
                            emotionTypes.Add("troll");
                            emotionTypes.Add("nham_hiem");
                            break;

                        case 2:
                            emotionTypes.Clear();
                            emotionTypes.Add("what_the_fuck");
                            emotionTypes.Add("clgv");
                            emotionTypes.Add("meu");
                            break;

                        case 3:
                            emotionTypes.Clear();
                            emotionTypes.Add("nhe_rang");
                            emotionTypes.Add("o_o");
                            break;
                    }
                    break;

                // TaoCoHang and VoDoi ignore target, so each such event always has candidates.
                case ActionType.TaoCoHang:
                    emotionTypes.Clear();
                    emotionTypes.Add("nham_hiem");
                    break;

                case ActionType.VoDoi:
                    emotionTypes.Clear();
                    emotionTypes.Add("ye");
                    emotionTypes.Add("nhe_rang");
                    break;
            }
            return GetSprite(emotionTypes);
        }

        public Sprite GetSprite(List<string> types)
        {
            // Two random draws: first a key from the candidates, then a sprite from everything
            // loaded at that key's path.
            int n = types.Count;
            if (n == 0) { return null; }
            // The int overload of Random.Range excludes the maximum, so with 3 candidates the
            // index is 0, 1 or 2.
            int typeIndex = Random.Range(0, n);
            var type = types[typeIndex];

            // LoadAll returns every sprite at the path. The path needs at least one sprite,
            // because with an empty result Random.Range(0, 0) returns 0 and sp[0] throws.
            Sprite[] sp = Resources.LoadAll<Sprite>(listUrlSprite[type]);
            n = sp.Length;
            var spriteIndex = Random.Range(0, n);
            return sp[spriteIndex];
        }
    }
}
