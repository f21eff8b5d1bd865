/*
 * Ties one seat to its emotion sprites and voice clips. The constructor reads a gender from the
 * static table by avatar id, builds an Emotion and a Voice for that gender, and keeps the RealPlay
 * context. Action and PlayVoice then look up media and pass whatever is non-null to that context,
 * together with the seat index and delay.
 */
using UnityEngine;

namespace CaldeLix
{
    public class Analyze
    {
        private HitCard[] listHitCard;
        private int numHit;
        /// <summary>
        /// Seat index sent with every ShowEmotion and PlayVoice call, so the context knows which
        /// player reacts.
        /// </summary>
        private int index;
        private Emotion myEmotion;
        private Voice myVoice;
        private RealPlay context;
        private bool[] hadWin = new bool[4];
        private GenderAI gender;

        public Analyze(RealPlay real, int id, int idAvt)
        {
            index = id;
            myEmotion = new Emotion();
            // idAvt must be a valid index into _genders or this throws; any entry other than "Nam"
            // yields Nu.
            if (_genders[idAvt] == "Nam")
            {
                gender = GenderAI.Nam;
            }
            else
            {
                gender = GenderAI.Nu;
            }
            myVoice = new Voice(gender);
            context = real;
        }

        /// <summary>
        /// Sprite and voice are looked up separately, so an event may show a sprite, play a voice,
        /// do both, or do neither; time is forwarded unchanged.
        /// </summary>
        public void Action(EventHit action, float time = 0)
        {
            Sprite s = myEmotion.GetEmotionSprite(action);
            AudioClip[] voiceAudio = myVoice.GetVoiceAudio(action);
            if (s != null)
            {
                context.ShowEmotion(index, s, time);
            }
            if (voiceAudio != null)
            {
                context.PlayVoice(index, voiceAudio, time);
            }
        }

        public void PlayVoice(HitCard h, float time = 0)
        {
            AudioClip[] voiceAudio = myVoice.GetVoiceAudio(h);
            if (voiceAudio != null)
            {
                context.PlayVoice(index, voiceAudio, time);
            }
        }

        private static string[] _genders =
        {
            "Nam",  "Nam",  "Nu",   "Nu",   "Nu",   "Nam",  "Nam",  "Nam",  "Nu",   "Nam",  "Nu",   "Nam",  "Nam",  "Nu",   "Nu",   "Nam",
            "Nu",   "Nam",  "Nu",   "Nu",   "Nu",   "Nu",   "Nu",   "Nam",  "Nam",  "Nu",   "Nam",  "Nam",  "Nu",   "Nu",   "Nu",   "Nam",  "Nam",  "Nam",  "Nu",   "Nu",   "Nam",  "Nu",   "Nam",  "Nam",  "Nu",  "Nam",  "Nam",  "Nam",  "Nu",   "Nam",  "Nu",   "Nu",   "Nu",   "Nu",   "Nam",  "Nam",  "Nu",   "Nam",  "Nam",  "Nam",  "Nu",   "Nam",  "Nam",  "Nam",
            "Nam",  "Nam",  "Nam",  "Nu",   "Nam",  "Nam",  "Nam",  "Nam",  "Nam",  "Nu",   "Nam",  "Nam",  "Nam",  "Nam",  "Nam",  "Nam",  "Nam",  "Nu",   "Nam",  "Nam",  "Nam"
        };
    }
}
