/*
 * Pairs an action type with a short target code; Emotion switches on both to choose sprite
 * candidates.
 */
using UnityEngine;

namespace CaldeLix
{
    public class EventHit
    {
        public short target;
        public ActionType type;
        public EventHit(ActionType typ, short t)
        {
            target = t;
            type = typ;
        }
    }
}
