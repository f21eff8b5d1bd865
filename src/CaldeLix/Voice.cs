/*
 * Maps game events and played card combinations to voice clips loaded from Unity Resources. The
 * constructor reads the saved language setting and fills listUrlAudio with key-to-path entries.
 * Gender folders and a set of reaction keys are added only for Vietnamese, and the reaction keys
 * only when the gender is not Nu. The two GetVoiceAudio overloads turn an EventHit or a HitCard
 * into candidate keys. GetAudio then speaks one key picked at random, while Merge2, MergeDay and
 * MergeDoiThong build an ordered clip sequence through Combine by indexing the dictionary's values
 * by position.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace CaldeLix
{
    public class Voice
    {
        /// <summary>
        /// Voice gender. Its enum name becomes a folder segment in Vietnamese paths. Nu limits both
        /// which keys the constructor adds and what the GetVoiceAudio overloads return.
        /// </summary>
        GenderAI gender;
        /// <summary>
        /// Language name, compared as an exact string everywhere in this class. The constructor
        /// always overwrites this initial value.
        /// </summary>
        string Language = "English";

        /// <summary>
        /// Maps each key to a Resources path. Merge2, MergeDay and MergeDoiThong read the values by
        /// position, so the first thirteen entries added must stay the rank keys in this order: 3
        /// to 10, j, q, k, a, 2.
        /// </summary>
        Dictionary<string, string> listUrlAudio = new Dictionary<string, string>();
        public Voice(GenderAI g)
        {
            gender = g;
            // Only the stored value "english" selects English. "vietnamese" and every other value
            // select Vietnamese.
            switch (ZPlayerPrefs.GetString("language"))
            {
                case "vietnamese":
                    {
                        Language = "Vietnamese";
                        break;
                    }
                case "english":
                    {
                        Language = "English";
                        break;
                    }
                default:
                    {
                        Language = "Vietnamese";
                        break;
                    }
            }

            if (Language == "English")
            {

                // English paths have no gender segment, so both genders share one set of clips;
                // for example, key "7" maps to Voice/KeuLoaiBai/English/2-A/7. English gets no
                // "heo" and none of the reaction keys.
                listUrlAudio.Add("3", "Voice/KeuLoaiBai/" + Language + "/2-A/3");
                listUrlAudio.Add("4", "Voice/KeuLoaiBai/" + Language + "/2-A/4");
                listUrlAudio.Add("5", "Voice/KeuLoaiBai/" + Language + "/2-A/5");
                listUrlAudio.Add("6", "Voice/KeuLoaiBai/" + Language + "/2-A/6");
                listUrlAudio.Add("7", "Voice/KeuLoaiBai/" + Language + "/2-A/7");
                listUrlAudio.Add("8", "Voice/KeuLoaiBai/" + Language + "/2-A/8");
                listUrlAudio.Add("9", "Voice/KeuLoaiBai/" + Language + "/2-A/9");
                listUrlAudio.Add("10", "Voice/KeuLoaiBai/" + Language + "/2-A/10");

                listUrlAudio.Add("j", "Voice/KeuLoaiBai/" + Language + "/2-A/j");
                listUrlAudio.Add("q", "Voice/KeuLoaiBai/" + Language + "/2-A/q");
                listUrlAudio.Add("k", "Voice/KeuLoaiBai/" + Language + "/2-A/k");
                listUrlAudio.Add("a", "Voice/KeuLoaiBai/" + Language + "/2-A/a");
                listUrlAudio.Add("2", "Voice/KeuLoaiBai/" + Language + "/2-A/2");

                listUrlAudio.Add("at", "Voice/KeuLoaiBai/" + Language + "/2-A/at");
                listUrlAudio.Add("ka", "Voice/KeuLoaiBai/" + Language + "/2-A/ka");
                listUrlAudio.Add("qi", "Voice/KeuLoaiBai/" + Language + "/2-A/qi");

                // Prefix clips that Merge2 and MergeDoiThong place before a rank clip.
                listUrlAudio.Add("3_thang", "Voice/KeuLoaiBai/" + Language + "/prefix/triple");
                listUrlAudio.Add("doi", "Voice/KeuLoaiBai/" + Language + "/prefix/double");
                listUrlAudio.Add("tu_quy", "Voice/KeuLoaiBai/" + Language + "/prefix/four");

                // This is the only event key English has, which is why GetVoiceAudio(EventHit)
                // returns null for every other event when the language is not Vietnamese.
                listUrlAudio.Add("cho_qua", "Voice/ChoQua/" + Language);
            }
            else if (Language == "Vietnamese")
            {
                // Same rank and prefix keys as English, with the gender's enum name inserted after
                // the language folder.
                listUrlAudio.Add("3", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/3");
                listUrlAudio.Add("4", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/4");
                listUrlAudio.Add("5", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/5");
                listUrlAudio.Add("6", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/6");
                listUrlAudio.Add("7", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/7");
                listUrlAudio.Add("8", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/8");
                listUrlAudio.Add("9", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/9");
                listUrlAudio.Add("10", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/10");

                listUrlAudio.Add("j", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/j");
                listUrlAudio.Add("q", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/q");
                listUrlAudio.Add("k", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/k");
                listUrlAudio.Add("a", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/a");
                listUrlAudio.Add("2", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/2");

                listUrlAudio.Add("at", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/at");
                listUrlAudio.Add("ka", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/ka");
                listUrlAudio.Add("qi", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/qi");

                listUrlAudio.Add("3_thang", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/prefix/triple");
                listUrlAudio.Add("doi", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/prefix/double");
                listUrlAudio.Add("tu_quy", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/prefix/four");

                listUrlAudio.Add("cho_qua", "Voice/ChoQua/" + Language + "/" + gender);


                listUrlAudio.Add("heo", "Voice/KeuLoaiBai/" + Language + "/" + gender + "/2-A/heo");
                // Nu voices stop here, so every key added below exists only for other genders.
                // Both GetVoiceAudio overloads avoid asking for these keys when the gender is Nu.
                if (gender == GenderAI.Nu)
                    return;

                // The reaction and combination keys below use paths without language or gender
                // segments.
                listUrlAudio.Add("cuoi", "Voice/Cuoi");

                listUrlAudio.Add("bai_manh", "Voice/BaiManh");

                listUrlAudio.Add("bi_chat", "Voice/BiChat");
                listUrlAudio.Add("chat_bai", "Voice/ChatBai");
                listUrlAudio.Add("thang", "Voice/Thang");

                listUrlAudio.Add("keu_loai_bai", "Voice/KeuLoaiBai");
                listUrlAudio.Add("an_trang", "Voice/AnTrang");
                listUrlAudio.Add("ngu_nguoi", "Voice/NguNguoi");

                listUrlAudio.Add("345", "Voice/KeuLoaiBai/345");
                listUrlAudio.Add("3456", "Voice/KeuLoaiBai/3456");

                listUrlAudio.Add("qka", "Voice/KeuLoaiBai/qka");
                listUrlAudio.Add("jqka", "Voice/KeuLoaiBai/jqka");
                listUrlAudio.Add("jqkat", "Voice/KeuLoaiBai/jqkat");

                listUrlAudio.Add("doi_xi", "Voice/KeuLoaiBai/doi_xi");
                listUrlAudio.Add("3_con_j", "Voice/KeuLoaiBai/3_con_j");
                listUrlAudio.Add("3_thang_2", "Voice/KeuLoaiBai/3_thang_2");
                listUrlAudio.Add("tu_quy_j", "Voice/KeuLoaiBai/tu_quy_j");
                listUrlAudio.Add("hai_ne", "Voice/KeuLoaiBai/hai_ne");

                listUrlAudio.Add("3_bich_danh_truoc", "Voice/KeuLoaiBai/3_bich_danh_truoc");
                listUrlAudio.Add("1_danh_truoc", "Voice/KeuLoaiBai/1_danh_truoc");



                listUrlAudio.Add("tu_quy_2", "Voice/KeuLoaiBai/tu_quy_2");
                listUrlAudio.Add("3_den_a", "Voice/KeuLoaiBai/3_den_a");
                listUrlAudio.Add("6_doi", "Voice/KeuLoaiBai/6_doi");
                listUrlAudio.Add("5_doi_thong", "Voice/KeuLoaiBai/5_doi_thong");
            }
        }

        /// <summary>
        /// Chooses a spoken reaction to a game event. For English or Nu voices only ChoQua gets a
        /// clip, because the other keys were not added for them. Each case collects candidate keys,
        /// and GetAudio speaks one of them picked at random. An unmatched event type or target
        /// leaves the list empty, which yields null.
        /// </summary>
        public AudioClip[] GetVoiceAudio(EventHit e)
        {
            if (e == null) return null;
            if (Language != "Vietnamese" || gender == GenderAI.Nu)
            {
                if (e.type != ActionType.ChoQua) return null;
            }
            List<string> ls = new List<string>();
            ls.Clear();
            switch (e.type)
            {
                case ActionType.KinhNgac:
                    {
                        ls.Add("bi_chat");
                        break;
                    }
                case ActionType.BaBichDanhTruoc:
                    {
                        ls.Add("3_bich_danh_truoc");
                        break;
                    }
                case ActionType.NhatDanhTruoc:
                    {
                        ls.Add("1_danh_truoc");
                        break;
                    }
                case ActionType.ChoQua:
                    {
                        ls.Add("cho_qua");
                        break;
                    }
                // When several keys are listed, one of them is spoken, chosen at random; they are
                // not played in sequence.
                case ActionType.AnTrang:
                    {
                        ls.Add("an_trang");
                        ls.Add("cuoi");
                        break;
                    }
                // NanQua gets no clip: the empty list makes GetAudio return null.
                case ActionType.NanQua:
                    {
                        break;
                    }
                case ActionType.ChatBaiDe:
                    {
                        // Target values other than 1, 2 and 3 add nothing, so the event stays
                        // silent.
                        switch (e.target)
                        {
                            case 1:
                                {

                                    ls.Add("chat_bai");
                                    ls.Add("ngu_nguoi");
                                    ls.Add("cuoi");
                                    break;
                                }
                            case 2:
                                {
                                    ls.Add("bi_chat");
                                    break;
                                }
                            case 3:
                                {
                                    ls.Add("ngu_nguoi");
                                    break;
                                }
                        }

                        break;
                    }
                case ActionType.ThoiHang:
                    {
                        switch (e.target)
                        {
                            case 1:
                                {
                                    ls.Add("bi_chat");
                                    break;
                                }
                            case 2:
                                {
                                    ls.Add("ngu_nguoi");
                                    ls.Add("an_trang");
                                    ls.Add("cuoi");
                                    break;
                                }
                            case 3:
                                {
                                    ls.Add("ngu_nguoi");
                                    break;
                                }
                        }
                        break;
                    }
                case ActionType.ChatHang:
                    {
                        switch (e.target)
                        {
                            case 1:
                                {
                                    ls.Add("ngu_nguoi");
                                    ls.Add("an_trang");
                                    ls.Add("cuoi");
                                    break;
                                }
                            case 2:
                                {
                                    ls.Add("bi_chat");
                                    break;
                                }
                            case 3:
                                {
                                    ls.Add("ngu_nguoi");
                                    break;
                                }
                        }
                        break;
                    }
                // ChatHangDe and DotCong share the same reactions.
                case ActionType.ChatHangDe:
                case ActionType.DotCong:
                    {
                        switch (e.target)
                        {
                            case 1:
                                {
                                    ls.Add("an_trang");
                                    ls.Add("ngu_nguoi");
                                    ls.Add("cuoi");
                                    break;
                                }
                            case 2:
                                {
                                    ls.Add("bi_chat");
                                    break;
                                }
                            case 3:
                                {
                                    ls.Add("ngu_nguoi");
                                    break;
                                }
                        }
                        break;
                    }
                case ActionType.TaoCoHang:
                    {
                        ls.Add("bai_manh");
                        break;
                    }
                case ActionType.VoDoi:
                    {
                        ls.Add("an_trang");
                        ls.Add("ngu_nguoi");
                        ls.Add("thang");
                        break;
                    }
                default:
                    break;
            }
            return GetAudio(ls);

        }

        /// <summary>
        /// Picks voice clips for a played combination in up to three stages. First comes a fixed
        /// reaction for some Type values, then a reaction behind a coin flip, and last the
        /// combination read out by rank. Both reaction stages apply only to Vietnamese Nam voices.
        /// The result is either one random clip from GetAudio or an ordered sequence from a merge
        /// method.
        /// </summary>
        public AudioClip[] GetVoiceAudio(HitCard hitCard)
        {
            List<string> ls = new List<string>();
            ls.Clear();
            // Stage one: these Type values always produce a reaction for Vietnamese Nam voices.
            // For Type 4, a MaxCard of 48 to 51 (the range the final readout maps to key "2") also
            // adds "tu_quy_2" as a candidate beside "cuoi".
            switch (hitCard.Type)
            {
                case 4:
                    {
                        if (hitCard.MaxCard >= 48 && hitCard.MaxCard <= 51)
                        {
                            ls.Add("tu_quy_2");
                        }
                        ls.Add("cuoi");
                        break;
                    }
                case 14:
                    {
                        ls.Add("3_den_a");
                        ls.Add("cuoi");
                        break;
                    }
                case 17:
                    {
                        ls.Add("5_doi_thong");
                        ls.Add("cuoi");
                        break;
                    }
                case -1:
                    {
                        ls.Add("6_doi");
                        ls.Add("cuoi");
                        break;
                    }
                default: break;
            }
            // For any other voice, the stage-one keys are discarded by the Clear below and the
            // method continues.
            if (ls.Count > 0 && Language == "Vietnamese" && gender == GenderAI.Nam)
            {
                return GetAudio(ls);
            }

            ls.Clear();

            // Stage two: reactions chosen by Type and by the MaxCard range of the top card. These
            // ranges match the rank buckets of the final readout, e.g. 32 to 35 for "j" and 44 to
            // 47 for "a".
            switch (hitCard.Type)
            {
                case 1:
                    {
                        if (hitCard.MaxCard >= 48 && hitCard.MaxCard <= 51)
                        {
                            ls.Add("hai_ne");
                            ls.Add("chat_bai");
                            ls.Add("ngu_nguoi");
                            ls.Add("2");
                        }
                        break;
                    }
                case 2:
                    {
                        if (hitCard.MaxCard >= 44 && hitCard.MaxCard <= 47)
                        {
                            ls.Add("doi_xi");
                            ls.Add("chat_bai");
                            ls.Add("ngu_nguoi");
                        }
                        if (hitCard.MaxCard >= 48 && hitCard.MaxCard <= 51)
                        {

                            ls.Add("chat_bai");
                            ls.Add("ngu_nguoi");
                        }
                        break;
                    }
                case 3:
                    {
                        if (hitCard.MaxCard >= 32 && hitCard.MaxCard <= 35)
                        {
                            ls.Add("3_con_j");
                        }
                        if (hitCard.MaxCard >= 48 && hitCard.MaxCard <= 51)
                        {
                            ls.Add("3_thang_2");
                            ls.Add("ngu_nguoi");
                            ls.Add("chat_bai");
                        }
                        break;
                    }
                case 5:
                    {
                        if (hitCard.MaxCard >= 8 && hitCard.MaxCard <= 11)
                        {
                            ls.Add("345");
                        }
                        if (hitCard.MaxCard >= 44 && hitCard.MaxCard <= 47)
                        {
                            ls.Add("qka");
                        }
                        break;
                    }
                case 6:
                    {
                        if (hitCard.MaxCard >= 12 && hitCard.MaxCard <= 15)
                        {
                            ls.Add("3456");
                        }
                        if (hitCard.MaxCard >= 44 && hitCard.MaxCard <= 47)
                        {
                            ls.Add("jqka");
                            ls.Add("jqkat");
                        }
                        break;
                    }
                case 4:
                    {
                        if (hitCard.MaxCard >= 32 && hitCard.MaxCard <= 35)
                        {
                            ls.Add("tu_quy_j");
                            ls.Add("ngu_nguoi");
                            ls.Add("chat_bai");
                        }
                        if (hitCard.MaxCard >= 48 && hitCard.MaxCard <= 51)
                        {
                            ls.Add("tu_quy_2");
                            ls.Add("chat_bai");
                        }
                        break;
                    }
                case 15:
                case 16:
                case 17:
                case 18:
                    {
                        ls.Add("chat_bai");
                        ls.Add("ngu_nguoi");
                        ls.Add("an_trang");
                        break;
                    }
                default:
                    break;
            }

            // Random.Range with int bounds excludes the upper bound, so value is 0 or 1 and the
            // reaction is returned about half the time.
            if (ls.Count > 0 && Language == "Vietnamese" && gender == GenderAI.Nam)
            {
                int value = UnityEngine.Random.Range(0, 2);
                if (value < 1)
                {
                    return GetAudio(ls);
                }

            }
            // For Vietnamese Nam voices, a lost coin flip keeps the stage-two keys, so for Type 1
            // they compete at random with the rank key added next. Other voices drop those keys
            // because they do not exist for them.
            if (Language != "Vietnamese" || gender == GenderAI.Nu)
            {
                ls.Clear();
            }
            // Stage three for Type 1 adds one rank key. Below 32 the key is computed, e.g. MaxCard
            // 17 gives 17 / 4 + 3 = 7, so key "7"; MaxCard 0 gives "3".
            if (hitCard.Type == 1)
            {
                if (hitCard.MaxCard >= 32 && hitCard.MaxCard <= 35)
                    ls.Add("j");
                else
                if (hitCard.MaxCard >= 36 && hitCard.MaxCard <= 39)
                    ls.Add("q");
                else
                if (hitCard.MaxCard >= 40 && hitCard.MaxCard <= 43)
                    ls.Add("k");
                else if (hitCard.MaxCard >= 44 && hitCard.MaxCard <= 47)
                    ls.Add("a");
                else
                if (hitCard.MaxCard >= 48 && hitCard.MaxCard <= 51)
                    ls.Add("2");
                else
                    ls.Add(((hitCard.MaxCard / 4) + 3).ToString());
            }
            else if (hitCard.Type == 2)
            {
                // Types 2 to 4 return a prefix clip followed by a rank clip, ignoring any keys
                // still in ls.
                return Merge2(hitCard);
            }
            else if (hitCard.Type == 3)
            {
                return Merge2(hitCard);
            }
            else if (hitCard.Type == 4)
            {
                return Merge2(hitCard);
            }
            else if (hitCard.Type >= 5 && hitCard.Type <= 14)
            {
                // Types 5 to 14 read each rank of the run, and types 15 to 18 read each pair.
                return MergeDay(hitCard);
            }
            else if (hitCard.Type >= 15 && hitCard.Type <= 18)
            {
                return MergeDoiThong(hitCard);
            }
            // Reached for Type 1 and for types outside 2 to 18. For the latter, ls holds only
            // leftover stage-two keys, or nothing, which gives null.
            return GetAudio(ls);
        }
        /// <summary>
        /// Speaks one candidate. It picks a key uniformly, loads every AudioClip under that key's
        /// Resources folder and returns a one-element array with a random clip. It returns null for
        /// an empty list or for a key missing from listUrlAudio, such as a reaction key requested
        /// for an English voice.
        /// </summary>
        public AudioClip[] GetAudio(List<string> types)
        {
            int size = types.Count;
            if (size == 0)
                return null;

            string key = types[UnityEngine.Random.Range(0, size)];
            if (!listUrlAudio.ContainsKey(key))
                return null;

            AudioClip[] clips = Resources.LoadAll<AudioClip>(listUrlAudio[key]);
            int count = clips.Length;
            int randomIndex = UnityEngine.Random.Range(0, count);
            return new AudioClip[] { clips[randomIndex] };
        }

        /// <summary>
        /// Builds a prefix path followed by a rank path. The rank is MaxCard / 4 used as a position
        /// among the dictionary values; e.g. MaxCard 45 gives index 11, the "a" path. Types other
        /// than 2, 3 and 4 leave ls empty and return an empty array.
        /// </summary>
        public AudioClip[] Merge2(HitCard hit)
        {
            List<string> ls = new List<string>();
            int index = hit.MaxCard / 4;
            // The values are copied into an array so a rank can be addressed by position, which
            // depends on the rank keys being the first thirteen added.
            string[] listUrl = new string[listUrlAudio.Values.Count];
            listUrlAudio.Values.CopyTo(listUrl, 0);
            switch (hit.Type)
            {
                case 2:
                    {
                        ls.Add(listUrlAudio["doi"]);
                        ls.Add(listUrl[index]);
                        break;
                    }
                case 3:
                    {
                        ls.Add(listUrlAudio["3_thang"]);
                        ls.Add(listUrl[index]);
                        break;
                    }
                case 4:
                    {
                        ls.Add(listUrlAudio["tu_quy"]);
                        // For English, Type 4 speaks only the prefix clip.
                        if (Language == "Vietnamese")
                        {
                            ls.Add(listUrl[index]);
                        }
                        break;
                    }
            }
            return Combine(ls);
        }

        /// <summary>
        /// Reads a run as consecutive rank clips ending at the top card's rank. The run length is
        /// ListCard.Count, so the run starts at last - size + 1. Example: three cards with MaxCard
        /// 11 give last 2 and indices 0 to 2, the paths for 3, 4 and 5.
        /// </summary>
        public AudioClip[] MergeDay(HitCard hit)
        {
            List<string> ls = new List<string>();
            int last = hit.MaxCard / 4;
            int size = hit.ListCard.Count;

            string[] listUrl = new string[listUrlAudio.Values.Count];
            listUrlAudio.Values.CopyTo(listUrl, 0);
            for (int i = ((last - size) + 1); i <= last; i++)
            {
                ls.Add(listUrl[i]);
            }
            return Combine(ls);
        }

        /// <summary>
        /// Reads consecutive pairs as "doi" plus a rank for each pair. size is the pair count, half
        /// of ListCard. Example: six cards with MaxCard 23 give last 5, size 3 and indices 3 to 5,
        /// so doi 6, doi 7, doi 8.
        /// </summary>
        public AudioClip[] MergeDoiThong(HitCard hit)
        {
            List<string> ls = new List<string>();
            int last = hit.MaxCard / 4;
            int size = hit.ListCard.Count / 2;
            string[] listUrl = new string[listUrlAudio.Values.Count];
            listUrlAudio.Values.CopyTo(listUrl, 0);
            for (int i = ((last - size) + 1); i <= last; i++)
            {
                ls.Add(listUrlAudio["doi"]);
                ls.Add(listUrl[i]);
            }
            return Combine(ls);
        }
        /// <summary>
        /// Loads each path as a single clip, keeping the order of ls; the result has exactly
        /// ls.Count entries.
        /// </summary>
        public AudioClip[] Combine(List<string> ls)
        {
            AudioClip[] clips = new AudioClip[ls.Count];
            for (int i = 0; i < clips.Length; i++)
            {
                clips[i] = Resources.Load<AudioClip>(ls[i]);
            }
            return clips;
        }
    }
}
