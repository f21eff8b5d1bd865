/*
 * Static holder for the latest hit-card array and count; Update replaces both, so every reader
 * sees the last pair passed.
 */
using UnityEngine;

namespace CaldeLix
{
    public class Enviroment
    {
        public static HitCard[] listHitCard;
        public static int countHit;

        public Enviroment() { }

        public static void Update(HitCard[] hits, int count)
        {
            listHitCard = hits;
            countHit = count;
        }
    }
}
